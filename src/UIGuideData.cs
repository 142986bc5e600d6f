/*
 * Holds, for each guide overlay, how many steps it runs and the scene objects its steps use. Each
 * constructor sets CountStep; two of them derive extra state from game state at the moment the
 * object is built. SetValue overrides copy objects out of the five typed arrays by fixed index, so
 * each class's index layout must match the arrays it is given. Classes that do not override
 * SetValue inherit the base version, which does nothing, and UIGuideGetLaser reuses
 * UIGuideGetExplodeGun as it stands.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The objects of one guide overlay that its Layout_ steps use. SetValue takes them from the arrays of the
/// overlay's UIGuide component, each array in the order its fields are declared; CountStep is the number of
/// steps the guide runs.
/// </summary>
public class BaseUIGuideData
{
    /// <summary>
    /// Each class below gets this value from its own constructor or an inherited one; a class that
    /// set none would keep the default 0.
    /// </summary>
    public int CountStep;

    /// <summary>
    /// Does nothing here. Overrides read fixed indexes, so an array shorter than the highest index
    /// read throws IndexOutOfRangeException, and a null array throws NullReferenceException once it
    /// is read. Every override below takes obj_arrow from _objs[0], so the object array needs at
    /// least one entry for any of them. An array an override never reads may be empty.
    /// </summary>
    public virtual void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
    }
}

/// <summary>
/// A one-step guide with no objects of its own; the inherited empty SetValue is all it has.
/// </summary>
public class UIGuideFirstEnterBattle : BaseUIGuideData
{
    public UIGuideFirstEnterBattle()
    {
        CountStep = 1;
    }
}

/// <summary>
/// Two steps, using two dialog buttons, three images, four panels and an arrow.
/// </summary>
public class UIGuidePlaneHurtIntroduce : BaseUIGuideData
{
    public Button button_dialog_01;
    public Button button_dialog_02;
    public Image image_guide_bg;
    public Image image_hurt_circle;
    public Image image_kuang;
    public Transform panel_introduce;
    public Transform panel_move_limit;
    public Transform panel_dialog_01;
    public Transform panel_dialog_02;
    public GameObject obj_arrow;

    public UIGuidePlaneHurtIntroduce()
    {
        CountStep = 2;
    }

    /// <summary>
    /// Needs at least 2 buttons, 3 images, 4 transforms and 1 object. image_kuang is _images[2]
    /// because it is the third image field declared, and panel_dialog_02 is _transforms[3] as the
    /// fourth transform.
    /// </summary>
    public override void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
        button_dialog_01 = _buttons[0];
        button_dialog_02 = _buttons[1];
        image_guide_bg = _images[0];
        image_hurt_circle = _images[1];
        image_kuang = _images[2];
        panel_introduce = _transforms[0];
        panel_move_limit = _transforms[1];
        panel_dialog_01 = _transforms[2];
        panel_dialog_02 = _transforms[3];
        obj_arrow = _objs[0];
    }
}

/// <summary>
/// One step. Neither panel_01 nor the arr_panel_introduce array is assigned by the inherited
/// SetValue.
/// </summary>
public class UIGuideBattleSceneIntroduce : BaseUIGuideData
{
    public Transform panel_01;
    public Transform[] arr_panel_introduce;

    public UIGuideBattleSceneIntroduce()
    {
        CountStep = 1;
    }
}

/// <summary>
/// Two steps, using one dialog button, one background image, two panels, two dialogs, a click node
/// and an arrow.
/// </summary>
public class UIGuideSheild : BaseUIGuideData
{
    public Button button_dialog_01;
    public Image image_guide_bg;
    public Transform panel_01;
    public Transform panel_02;
    public Transform panel_dialog_01;
    public Transform panel_dialog_02;
    public Transform node_btn_click;
    public GameObject obj_arrow;

    public UIGuideSheild()
    {
        CountStep = 2;
    }

    /// <summary>
    /// Needs 1 button, 1 image, 5 transforms and 1 object. The transforms run panels 0-1, dialogs
    /// 2-3, then node_btn_click at 4.
    /// </summary>
    public override void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
        button_dialog_01 = _buttons[0];
        image_guide_bg = _images[0];
        panel_01 = _transforms[0];
        panel_02 = _transforms[1];
        panel_dialog_01 = _transforms[2];
        panel_dialog_02 = _transforms[3];
        node_btn_click = _transforms[4];
        obj_arrow = _objs[0];
    }
}

/// <summary>
/// Two steps, built from transforms and the arrow only; the laser guide below shares this layout.
/// </summary>
public class UIGuideGetExplodeGun : BaseUIGuideData
{
    public Transform panel_new_weapon;
    public Transform panel_exit_battle;
    public Transform panel_dialog_01;
    public Transform node_bt_confirm;
    public Transform node_bt_exit;
    public GameObject obj_arrow;

    public UIGuideGetExplodeGun()
    {
        CountStep = 2;
    }

    /// <summary>
    /// Reads only transforms 0-4 and object 0, so the button and image arrays may be empty. The
    /// new-weapon panel comes first and the exit node last.
    /// </summary>
    public override void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
        panel_new_weapon = _transforms[0];
        panel_exit_battle = _transforms[1];
        panel_dialog_01 = _transforms[2];
        node_bt_confirm = _transforms[3];
        node_bt_exit = _transforms[4];
        obj_arrow = _objs[0];
    }
}

/// <summary>
/// The laser guide shows the same objects as the explode gun guide.
/// </summary>
public class UIGuideGetLaser : UIGuideGetExplodeGun
{
}

/// <summary>
/// The explode gun guide's objects plus a second dialog. That extra dialog moves node_bt_confirm to
/// index 4 and node_bt_exit to index 5.
/// </summary>
public class UIGuideGetGem : BaseUIGuideData
{
    public Transform panel_new_weapon;
    public Transform panel_exit_battle;
    public Transform panel_dialog_01;
    public Transform panel_dialog_02;
    public Transform node_bt_confirm;
    public Transform node_bt_exit;
    public GameObject obj_arrow;
    /// <summary>
    /// Fixed when the object is built; a popup opened or closed afterwards changes neither this nor
    /// CountStep.
    /// </summary>
    public bool is_one_step;

    public UIGuideGetGem()
    {
        // With no new-item popup open there is nothing to introduce, so the gem tip stands beside the
        // exit button in a single step.
        is_one_step = SingletonUI<UINewItemIntroduce>.Instance == null;
        // Example: with no UINewItemIntroduce instance, is_one_step is true and CountStep is 1;
        // with one open, CountStep is 2.
        CountStep = is_one_step ? 1 : 2;
    }

    /// <summary>
    /// Needs 6 transforms and 1 object whatever is_one_step is, since all of them are read in both
    /// cases.
    /// </summary>
    public override void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
        panel_new_weapon = _transforms[0];
        panel_exit_battle = _transforms[1];
        panel_dialog_01 = _transforms[2];
        panel_dialog_02 = _transforms[3];
        node_bt_confirm = _transforms[4];
        node_bt_exit = _transforms[5];
        obj_arrow = _objs[0];
    }
}

/// <summary>
/// Ten steps, with the largest image set here (seven images) and twenty-five transforms read.
/// </summary>
public class UIGuideWatchArsenal : BaseUIGuideData
{
    public Button button_dialog_01;
    public Button button_dialog_02;
    public Button button_dialog_03;
    public Button button_dialog_04;
    public Image image_guide_bg;
    public Image image_install_weapon_kuang;
    public Image image_install_weapon_slot;
    public Image image_rotate_weapon_arrow;
    public Image image_rotate_weapon_range;
    public Image image_rotate_autoGun_arrow;
    public Image image_rotate_autoGun_range;
    public Transform panel_01;
    public Transform panel_02;
    public Transform panel_03;
    public Transform panel_04;
    public Transform panel_05;
    public Transform panel_06;
    public Transform panel_07;
    public Transform panel_08;
    public Transform panel_09;
    public Transform panel_10;
    public Transform panel_dialog_01;
    public Transform panel_dialog_02;
    public Transform panel_dialog_03;
    public Transform panel_dialog_04;
    public Transform panel_dialog_05;
    public Transform panel_dialog_06;
    public Transform panel_dialog_07;
    public Transform panel_dialog_08;
    public Transform panel_dialog_09;
    public Transform panel_instal_weapon_normal;
    public Transform panel_select_ag_screw_mask;
    public Transform trans_install_weapon_arrow;
    public Transform node_btn_weapon;
    public Transform node_btn_closeEquip;
    public Transform node_btn_battle;
    public GameObject obj_arrow;
    public Transform tr_finger_motion;

    public UIGuideWatchArsenal()
    {
        CountStep = 10;
    }

    /// <summary>
    /// Needs 4 buttons, 7 images, 25 transforms and 1 object. Transforms run ten panels (0-9), nine
    /// dialogs (10-18), then the install panel, the mask, the install arrow and three button nodes
    /// (19-24). So panel_dialog_01 is 10, not 0, and adding a field in the middle shifts every
    /// later index.
    /// </summary>
    public override void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
        button_dialog_01 = _buttons[0];
        button_dialog_02 = _buttons[1];
        button_dialog_03 = _buttons[2];
        button_dialog_04 = _buttons[3];
        image_guide_bg = _images[0];
        image_install_weapon_kuang = _images[1];
        image_install_weapon_slot = _images[2];
        image_rotate_weapon_arrow = _images[3];
        image_rotate_weapon_range = _images[4];
        image_rotate_autoGun_arrow = _images[5];
        image_rotate_autoGun_range = _images[6];
        panel_01 = _transforms[0];
        panel_02 = _transforms[1];
        panel_03 = _transforms[2];
        panel_04 = _transforms[3];
        panel_05 = _transforms[4];
        panel_06 = _transforms[5];
        panel_07 = _transforms[6];
        panel_08 = _transforms[7];
        panel_09 = _transforms[8];
        panel_10 = _transforms[9];
        panel_dialog_01 = _transforms[10];
        panel_dialog_02 = _transforms[11];
        panel_dialog_03 = _transforms[12];
        panel_dialog_04 = _transforms[13];
        panel_dialog_05 = _transforms[14];
        panel_dialog_06 = _transforms[15];
        panel_dialog_07 = _transforms[16];
        panel_dialog_08 = _transforms[17];
        panel_dialog_09 = _transforms[18];
        panel_instal_weapon_normal = _transforms[19];
        panel_select_ag_screw_mask = _transforms[20];
        trans_install_weapon_arrow = _transforms[21];
        node_btn_weapon = _transforms[22];
        node_btn_closeEquip = _transforms[23];
        node_btn_battle = _transforms[24];
        obj_arrow = _objs[0];
    }
}

/// <summary>
/// Thirteen steps; its SetValue reads more buttons and transforms than any other class here.
/// </summary>
public class UIGuideInlayGem : BaseUIGuideData
{
    public Button button_dialog_01;
    public Button button_dialog_02;
    public Button button_dialog_03;
    public Button button_dialog_04;
    public Button button_select_weapon_kuang;
    public Button button_open_unflod;
    public Button button_close_unflod;
    public Button button_gem_kuang;
    public Image image_guide_bg;
    public Image image_first_select_weapon_kuang;
    public Image image_panel_4_kuang;
    public Image image_rotate_arrow;
    public Transform panel_01;
    public Transform panel_02;
    public Transform panel_03;
    public Transform panel_04;
    public Transform panel_05;
    public Transform panel_06;
    public Transform panel_07;
    public Transform panel_08;
    public Transform panel_09;
    public Transform panel_10;
    public Transform panel_11;
    public Transform panel_12;
    public Transform panel_13;
    public Transform panel_dialog_01;
    public Transform panel_dialog_02;
    public Transform panel_dialog_03;
    public Transform panel_dialog_04;
    public Transform panel_dialog_05;
    public Transform panel_dialog_06;
    public Transform panel_dialog_07;
    public Transform panel_dialog_10;
    public Transform panel_3_normal;
    public Transform panel_4_property;
    public Transform node_panel_preview;
    public Transform node_btn_weapon;
    public Transform node_btn_open_unflod;
    public Transform node_btn_close_unflod;
    public Transform node_btn_gem;
    public Transform node_btn_inlayGem_confirm;
    public Transform node_btn_closeEquip;
    public Transform node_btn_rotate_allWeapon;
    public Transform node_btn_battle;
    public GameObject obj_arrow;
    public Transform tr_weaponPro;
    public Transform tr_weaponPro_introText;
    public Transform tr_weaponPro_parent;
    public Transform tr_weaponPro_introText_parent;
    public Vector3 vct_weaponPro;
    public Vector3 vct_weaponPro_introText;

    public UIGuideInlayGem()
    {
        CountStep = 13;
    }

    /// <summary>
    /// Needs 8 buttons, 4 images, 32 transforms and 1 object. Panels 01-13 take 0-12 and the
    /// dialogs take 13-20. panel_dialog_10 sits at 20, straight after panel_dialog_07 at 19,
    /// because no dialogs 08 or 09 are declared. The two named panels, the preview node and the
    /// button nodes then run 21-31 in the order declared.
    /// </summary>
    public override void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
        button_dialog_01 = _buttons[0];
        button_dialog_02 = _buttons[1];
        button_dialog_03 = _buttons[2];
        button_dialog_04 = _buttons[3];
        button_select_weapon_kuang = _buttons[4];
        button_open_unflod = _buttons[5];
        button_close_unflod = _buttons[6];
        button_gem_kuang = _buttons[7];
        image_guide_bg = _images[0];
        image_first_select_weapon_kuang = _images[1];
        image_panel_4_kuang = _images[2];
        image_rotate_arrow = _images[3];
        panel_01 = _transforms[0];
        panel_02 = _transforms[1];
        panel_03 = _transforms[2];
        panel_04 = _transforms[3];
        panel_05 = _transforms[4];
        panel_06 = _transforms[5];
        panel_07 = _transforms[6];
        panel_08 = _transforms[7];
        panel_09 = _transforms[8];
        panel_10 = _transforms[9];
        panel_11 = _transforms[10];
        panel_12 = _transforms[11];
        panel_13 = _transforms[12];
        panel_dialog_01 = _transforms[13];
        panel_dialog_02 = _transforms[14];
        panel_dialog_03 = _transforms[15];
        panel_dialog_04 = _transforms[16];
        panel_dialog_05 = _transforms[17];
        panel_dialog_06 = _transforms[18];
        panel_dialog_07 = _transforms[19];
        panel_dialog_10 = _transforms[20];
        panel_3_normal = _transforms[21];
        panel_4_property = _transforms[22];
        node_panel_preview = _transforms[23];
        node_btn_weapon = _transforms[24];
        node_btn_open_unflod = _transforms[25];
        node_btn_close_unflod = _transforms[26];
        node_btn_gem = _transforms[27];
        node_btn_inlayGem_confirm = _transforms[28];
        node_btn_closeEquip = _transforms[29];
        node_btn_rotate_allWeapon = _transforms[30];
        node_btn_battle = _transforms[31];
        obj_arrow = _objs[0];
    }
}

/// <summary>
/// Eleven steps. It declares fields much like the gem inlay guide but inherits the empty SetValue,
/// so SetValue assigns none of them.
/// </summary>
public class UIGuideInlaySecondWeaponGem : BaseUIGuideData
{
    public Button button_dialog_01;
    public Button button_dialog_02;
    public Button button_select_weapon_kuang;
    public Button button_open_unflod;
    public Button button_close_unflod;
    public Button button_gem_kuang;
    public Image image_guide_bg;
    public Image image_select_weapon_kuang;
    public Image image_panel_4_kuang;
    public Image image_rotate_weapon_arrow;
    public Image image_rotate_weapon_range;
    public Transform panel_01;
    public Transform panel_02;
    public Transform panel_03;
    public Transform panel_04;
    public Transform panel_05;
    public Transform panel_06;
    public Transform panel_07;
    public Transform panel_08;
    public Transform panel_09;
    public Transform panel_10;
    public Transform panel_11;
    public Transform panel_dialog_01;
    public Transform panel_dialog_02;
    public Transform panel_dialog_03;
    public Transform panel_dialog_04;
    public Transform panel_dialog_05;
    public Transform panel_dialog_06;
    public Transform panel_dialog_07;
    public Transform panel_3_normal;
    public Transform panel_4_property;
    public Transform panel_select_weapon_screw_mask;
    public Transform node_panel_preview;
    public Transform node_btn_weapon;
    public Transform node_btn_open_unflod;
    public Transform node_btn_close_unflod;
    public Transform node_btn_gem;
    public Transform node_btn_inlayGem_confirm;
    public Transform node_btn_closeEquip;
    public Transform node_btn_battle;
    public GameObject obj_arrow;
    public Transform tr_weaponPro;
    public Transform tr_weaponPro_introText;
    public Transform tr_weaponPro_parent;
    public Transform tr_weaponPro_introText_parent;
    public Vector3 vct_weaponPro;
    public Vector3 vct_weaponPro_introText;

    public UIGuideInlaySecondWeaponGem()
    {
        CountStep = 11;
    }
}

/// <summary>
/// One step whether or not the dialog is needed; is_need_dialog leaves CountStep alone.
/// </summary>
public class UIGuideBattleResultExit : BaseUIGuideData
{
    public Transform panel_dialog_01;
    public Transform node_bt_exit;
    public GameObject obj_arrow;
    public bool is_need_dialog;

    public UIGuideBattleResultExit()
    {
        // The desert boss talk is shown when the next level is a boss level.
        Level _next_level = Singleton<LevelDataManager>.Instance.GetNextLevel(Singleton<LevelDataManager>.Instance.TempBattleLevel);
        // A null next level counts as not a boss. The lookup uses TempBattleLevel as it stands
        // when the object is built.
        is_need_dialog = _next_level != null && _next_level.IsBoss;
        CountStep = 1;
    }

    /// <summary>
    /// Needs 2 transforms (dialog 0, exit node 1) and 1 object. panel_dialog_01 is read even when
    /// is_need_dialog is false.
    /// </summary>
    public override void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
        panel_dialog_01 = _transforms[0];
        node_bt_exit = _transforms[1];
        obj_arrow = _objs[0];
    }
}

/// <summary>
/// One step that only points at the exit button.
/// </summary>
public class UIGuideBattleResultBack : BaseUIGuideData
{
    public Transform node_bt_exit;
    public GameObject obj_arrow;

    public UIGuideBattleResultBack()
    {
        CountStep = 1;
    }

    /// <summary>
    /// Needs 1 transform and 1 object.
    /// </summary>
    public override void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
        node_bt_exit = _transforms[0];
        obj_arrow = _objs[0];
    }
}

/// <summary>
/// Nine steps, using three buttons, four images, nine panels and six dialogs.
/// </summary>
public class UIGuideIntensifyWeapon : BaseUIGuideData
{
    public Button button_dialog_01;
    public Button button_dialog_02;
    public Button button_select_weapon_kuang;
    public Image image_guide_bg;
    public Image image_equip_kuang;
    public Image image_rotate_autoGun_arrow;
    public Image image_rotate_autoGun_range;
    public Transform panel_01;
    public Transform panel_02;
    public Transform panel_03;
    public Transform panel_04;
    public Transform panel_05;
    public Transform panel_06;
    public Transform panel_07;
    public Transform panel_08;
    public Transform panel_09;
    public Transform panel_dialog_01;
    public Transform panel_dialog_02;
    public Transform panel_dialog_03;
    public Transform panel_dialog_04;
    public Transform panel_dialog_05;
    public Transform panel_dialog_06;
    public Transform panel_select_ag_screw_mask;
    public Transform node_btn_weapon;
    public Transform node_btn_click_intensify;
    public Transform node_btn_intensify;
    public Transform node_btn_close;
    public GameObject obj_arrow;

    public UIGuideIntensifyWeapon()
    {
        CountStep = 9;
    }

    /// <summary>
    /// Needs 3 buttons, 4 images, 20 transforms and 1 object. Panels take 0-8, dialogs 9-14 and the
    /// mask 15. The weapon, click-intensify, intensify and close nodes follow at 16-19.
    /// </summary>
    public override void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
        button_dialog_01 = _buttons[0];
        button_dialog_02 = _buttons[1];
        button_select_weapon_kuang = _buttons[2];
        image_guide_bg = _images[0];
        image_equip_kuang = _images[1];
        image_rotate_autoGun_arrow = _images[2];
        image_rotate_autoGun_range = _images[3];
        panel_01 = _transforms[0];
        panel_02 = _transforms[1];
        panel_03 = _transforms[2];
        panel_04 = _transforms[3];
        panel_05 = _transforms[4];
        panel_06 = _transforms[5];
        panel_07 = _transforms[6];
        panel_08 = _transforms[7];
        panel_09 = _transforms[8];
        panel_dialog_01 = _transforms[9];
        panel_dialog_02 = _transforms[10];
        panel_dialog_03 = _transforms[11];
        panel_dialog_04 = _transforms[12];
        panel_dialog_05 = _transforms[13];
        panel_dialog_06 = _transforms[14];
        panel_select_ag_screw_mask = _transforms[15];
        node_btn_weapon = _transforms[16];
        node_btn_click_intensify = _transforms[17];
        node_btn_intensify = _transforms[18];
        node_btn_close = _transforms[19];
        obj_arrow = _objs[0];
    }
}

/// <summary>
/// Three steps, using a dialog button, two range buttons, three panels and three dialogs.
/// </summary>
public class UIGuideBattleRotateWeapon : BaseUIGuideData
{
    public Button button_dialog_01;
    public Button button_range_01;
    public Button button_range_02;
    public Image image_guide_bg;
    public Transform panel_01;
    public Transform panel_02;
    public Transform panel_03;
    public Transform panel_dialog_01;
    public Transform panel_dialog_02;
    public Transform panel_dialog_03;
    public Transform node_btn_rotate;
    public GameObject obj_arrow;

    public UIGuideBattleRotateWeapon()
    {
        CountStep = 3;
    }

    /// <summary>
    /// Needs 3 buttons, 1 image, 7 transforms and 1 object. Panels take 0-2, dialogs 3-5, and
    /// node_btn_rotate is last at 6.
    /// </summary>
    public override void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
        button_dialog_01 = _buttons[0];
        button_range_01 = _buttons[1];
        button_range_02 = _buttons[2];
        image_guide_bg = _images[0];
        panel_01 = _transforms[0];
        panel_02 = _transforms[1];
        panel_03 = _transforms[2];
        panel_dialog_01 = _transforms[3];
        panel_dialog_02 = _transforms[4];
        panel_dialog_03 = _transforms[5];
        node_btn_rotate = _transforms[6];
        obj_arrow = _objs[0];
    }
}

/// <summary>
/// Eleven steps, spanning the tech lab and equipment buttons.
/// </summary>
public class UIGuideAddPunch : BaseUIGuideData
{
    public Button button_dialog_01;
    public Button button_dialog_02;
    public Button button_dialog_03;
    public Button button_chose_kuang;
    public Image image_guide_bg;
    public Image image_install_weapon_kuang;
    public Image image_install_weapon_slot;
    public Transform panel_01;
    public Transform panel_02;
    public Transform panel_03;
    public Transform panel_04;
    public Transform panel_05;
    public Transform panel_06;
    public Transform panel_07;
    public Transform panel_08;
    public Transform panel_09;
    public Transform panel_10;
    public Transform panel_11;
    public Transform panel_dialog_01;
    public Transform panel_dialog_02;
    public Transform panel_dialog_03;
    public Transform panel_dialog_04;
    public Transform panel_dialog_05;
    public Transform panel_dialog_06;
    public Transform panel_dialog_07;
    public Transform panel_instal_weapon_normal;
    public Transform trans_install_weapon_arrow;
    public Transform node_btn_tech_lab;
    public Transform node_btn_addPunch;
    public Transform node_btn_confirm_addPunch;
    public Transform node_btn_close_tech_lab;
    public Transform node_btn_weapon;
    public Transform node_btn_close_equip;
    public Transform node_btn_handbook;
    public GameObject obj_arrow;
    public Transform tr_mask_bg;

    public UIGuideAddPunch()
    {
        CountStep = 11;
    }

    /// <summary>
    /// Needs 4 buttons, 3 images, 27 transforms and 1 object. Eleven panels take 0-10, seven
    /// dialogs 11-17, the install panel 18 and the install arrow 19. Seven button nodes, from tech
    /// lab to handbook, fill 20-26.
    /// </summary>
    public override void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
        button_dialog_01 = _buttons[0];
        button_dialog_02 = _buttons[1];
        button_dialog_03 = _buttons[2];
        button_chose_kuang = _buttons[3];
        image_guide_bg = _images[0];
        image_install_weapon_kuang = _images[1];
        image_install_weapon_slot = _images[2];
        panel_01 = _transforms[0];
        panel_02 = _transforms[1];
        panel_03 = _transforms[2];
        panel_04 = _transforms[3];
        panel_05 = _transforms[4];
        panel_06 = _transforms[5];
        panel_07 = _transforms[6];
        panel_08 = _transforms[7];
        panel_09 = _transforms[8];
        panel_10 = _transforms[9];
        panel_11 = _transforms[10];
        panel_dialog_01 = _transforms[11];
        panel_dialog_02 = _transforms[12];
        panel_dialog_03 = _transforms[13];
        panel_dialog_04 = _transforms[14];
        panel_dialog_05 = _transforms[15];
        panel_dialog_06 = _transforms[16];
        panel_dialog_07 = _transforms[17];
        panel_instal_weapon_normal = _transforms[18];
        trans_install_weapon_arrow = _transforms[19];
        node_btn_tech_lab = _transforms[20];
        node_btn_addPunch = _transforms[21];
        node_btn_confirm_addPunch = _transforms[22];
        node_btn_close_tech_lab = _transforms[23];
        node_btn_weapon = _transforms[24];
        node_btn_close_equip = _transforms[25];
        node_btn_handbook = _transforms[26];
        obj_arrow = _objs[0];
    }
}

/// <summary>
/// One step. The inherited empty SetValue assigns none of its three fields.
/// </summary>
public class UIGuideEnterNormalBattle : BaseUIGuideData
{
    public Image image_guide_bg;
    public Transform node_btn_battle;
    public GameObject obj_arrow;

    public UIGuideEnterNormalBattle()
    {
        CountStep = 1;
    }
}

/// <summary>
/// Three steps, using one dialog button, two panels, one dialog and the level node.
/// </summary>
public class UIGuideLevelTacticsAdjust : BaseUIGuideData
{
    public Button button_dialog_01;
    public Image image_guide_bg;
    public Transform panel_01;
    public Transform panel_02;
    public Transform panel_dialog_01;
    public Transform node_btn_level;
    public GameObject obj_arrow;

    public UIGuideLevelTacticsAdjust()
    {
        CountStep = 3;
    }

    /// <summary>
    /// Needs 1 button, 1 image, 4 transforms and 1 object. The panels come first (0-1), then the
    /// dialog (2) and node_btn_level (3).
    /// </summary>
    public override void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
        button_dialog_01 = _buttons[0];
        image_guide_bg = _images[0];
        panel_01 = _transforms[0];
        panel_02 = _transforms[1];
        panel_dialog_01 = _transforms[2];
        node_btn_level = _transforms[3];
        obj_arrow = _objs[0];
    }
}

/// <summary>
/// Six steps over two weapon arrows and ranges. The inherited empty SetValue assigns none of its
/// fields.
/// </summary>
public class UIGuideAdjustWeaponDirection : BaseUIGuideData
{
    public Button button_dialog_01;
    public Image image_guide_bg;
    public Image image_rotate_weapon_arrow_1;
    public Image image_rotate_weapon_range_1;
    public Image image_rotate_weapon_arrow_2;
    public Image image_rotate_weapon_range_2;
    public Transform panel_01;
    public Transform panel_02;
    public Transform panel_03;
    public Transform panel_04;
    public Transform panel_05;
    public Transform panel_06;
    public Transform panel_dialog_01;
    public Transform panel_dialog_02;
    public Transform panel_select_weapon_screw_mask_1;
    public Transform panel_select_weapon_screw_mask_2;
    public Transform node_btn_battle;
    public GameObject obj_arrow;

    public UIGuideAdjustWeaponDirection()
    {
        CountStep = 6;
    }
}

/// <summary>
/// One step that points at the tech lab button.
/// </summary>
public class UIGuideIntensifyPlane : BaseUIGuideData
{
    public Image image_guide_bg;
    public Transform panel_01;
    public Transform panel_dialog_01;
    public Transform node_btn_tech_lab;
    public GameObject obj_arrow;

    public UIGuideIntensifyPlane()
    {
        CountStep = 1;
    }

    /// <summary>
    /// Needs 1 image, 3 transforms and 1 object; the button array is not read.
    /// </summary>
    public override void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
        image_guide_bg = _images[0];
        panel_01 = _transforms[0];
        panel_dialog_01 = _transforms[1];
        node_btn_tech_lab = _transforms[2];
        obj_arrow = _objs[0];
    }
}

/// <summary>
/// Three steps. It declares its fields but inherits the empty SetValue, so none are assigned there.
/// </summary>
public class UIGuideEnterBossLevel : BaseUIGuideData
{
    public Button button_dialog_01;
    public Image image_guide_bg;
    public Transform panel_01;
    public Transform panel_02;
    public Transform panel_dialog_01;
    public Transform panel_dialog_02;
    public Transform node_btn_level;
    public GameObject obj_arrow;

    public UIGuideEnterBossLevel()
    {
        CountStep = 3;
    }
}

/// <summary>
/// Four steps, using four panels, three dialogs and the achievement, can-get and confirm nodes.
/// </summary>
public class UIGuideTask : BaseUIGuideData
{
    public Button button_dialog_01;
    public Image image_guide_bg;
    public Transform panel_01;
    public Transform panel_02;
    public Transform panel_03;
    public Transform panel_04;
    public Transform panel_dialog_01;
    public Transform panel_dialog_02;
    public Transform panel_dialog_03;
    public Transform node_btn_achievement;
    public Transform node_btn_can_get;
    public Transform node_btn_confirm;
    public GameObject obj_arrow;

    public UIGuideTask()
    {
        CountStep = 4;
    }

    /// <summary>
    /// Needs 1 button, 1 image, 10 transforms and 1 object. Panels take 0-3, dialogs 4-6 and the
    /// three nodes 7-9.
    /// </summary>
    public override void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
        button_dialog_01 = _buttons[0];
        image_guide_bg = _images[0];
        panel_01 = _transforms[0];
        panel_02 = _transforms[1];
        panel_03 = _transforms[2];
        panel_04 = _transforms[3];
        panel_dialog_01 = _transforms[4];
        panel_dialog_02 = _transforms[5];
        panel_dialog_03 = _transforms[6];
        node_btn_achievement = _transforms[7];
        node_btn_can_get = _transforms[8];
        node_btn_confirm = _transforms[9];
        obj_arrow = _objs[0];
    }
}

/// <summary>
/// Six steps, using the weapon, intensify and advanced buttons.
/// </summary>
public class UIGuideAdvancedWeapon : BaseUIGuideData
{
    public Button button_select_weapon_kuang;
    public Image image_guide_bg;
    public Image image_select_weapon_kuang;
    public Transform panel_01;
    public Transform panel_02;
    public Transform panel_03;
    public Transform panel_04;
    public Transform panel_dialog_01;
    public Transform panel_dialog_02;
    public Transform panel_dialog_03;
    public Transform panel_dialog_04;
    public Transform node_btn_weapon;
    public Transform node_btn_intensify;
    public Transform node_btn_advanced;
    public GameObject obj_arrow;

    public UIGuideAdvancedWeapon()
    {
        CountStep = 6;
    }

    /// <summary>
    /// Needs 1 button, 2 images, 11 transforms and 1 object. Panels take 0-3, dialogs 4-7 and the
    /// three nodes 8-10.
    /// </summary>
    public override void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
        button_select_weapon_kuang = _buttons[0];
        image_guide_bg = _images[0];
        image_select_weapon_kuang = _images[1];
        panel_01 = _transforms[0];
        panel_02 = _transforms[1];
        panel_03 = _transforms[2];
        panel_04 = _transforms[3];
        panel_dialog_01 = _transforms[4];
        panel_dialog_02 = _transforms[5];
        panel_dialog_03 = _transforms[6];
        panel_dialog_04 = _transforms[7];
        node_btn_weapon = _transforms[8];
        node_btn_intensify = _transforms[9];
        node_btn_advanced = _transforms[10];
        obj_arrow = _objs[0];
    }
}

/// <summary>
/// Four steps, from the weapon button to the resolve button.
/// </summary>
public class UIGuideResolveWeapon : BaseUIGuideData
{
    public Button button_select_weapon_kuang;
    public Image image_guide_bg;
    public Transform panel_01;
    public Transform panel_02;
    public Transform panel_03;
    public Transform panel_dialog_01;
    public Transform node_btn_weapon;
    public Transform node_btn_resolve;
    public GameObject obj_arrow;

    public UIGuideResolveWeapon()
    {
        CountStep = 4;
    }

    /// <summary>
    /// Needs 1 button, 1 image, 6 transforms and 1 object. Three panels take 0-2 and the dialog 3;
    /// the weapon and resolve nodes sit at 4 and 5.
    /// </summary>
    public override void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
        button_select_weapon_kuang = _buttons[0];
        image_guide_bg = _images[0];
        panel_01 = _transforms[0];
        panel_02 = _transforms[1];
        panel_03 = _transforms[2];
        panel_dialog_01 = _transforms[3];
        node_btn_weapon = _transforms[4];
        node_btn_resolve = _transforms[5];
        obj_arrow = _objs[0];
    }
}

/// <summary>
/// Three steps, starting from the pack button.
/// </summary>
public class UIGuideCompoundSameGem : BaseUIGuideData
{
    public Button button_dialog_01;
    public Button button_gem_kuang;
    public Image image_guide_bg;
    public Transform panel_01;
    public Transform panel_02;
    public Transform panel_03;
    public Transform panel_dialog_01;
    public Transform panel_dialog_02;
    public Transform node_btn_pack;
    public GameObject obj_arrow;

    public UIGuideCompoundSameGem()
    {
        CountStep = 3;
    }

    /// <summary>
    /// Needs 2 buttons, 1 image, 6 transforms and 1 object. button_gem_kuang is _buttons[1] and
    /// node_btn_pack is _transforms[5].
    /// </summary>
    public override void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
        button_dialog_01 = _buttons[0];
        button_gem_kuang = _buttons[1];
        image_guide_bg = _images[0];
        panel_01 = _transforms[0];
        panel_02 = _transforms[1];
        panel_03 = _transforms[2];
        panel_dialog_01 = _transforms[3];
        panel_dialog_02 = _transforms[4];
        node_btn_pack = _transforms[5];
        obj_arrow = _objs[0];
    }
}

/// <summary>
/// Two steps, built from a single dialog with its button.
/// </summary>
public class UIGuideEnterEndlessLevel : BaseUIGuideData
{
    public Button button_dialog_01;
    public Image image_guide_bg;
    public Transform panel_dialog_01;
    public GameObject obj_arrow;

    public UIGuideEnterEndlessLevel()
    {
        CountStep = 2;
    }

    /// <summary>
    /// Needs 1 button, 1 image, 1 transform and 1 object.
    /// </summary>
    public override void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
        button_dialog_01 = _buttons[0];
        image_guide_bg = _images[0];
        panel_dialog_01 = _transforms[0];
        obj_arrow = _objs[0];
    }
}

/// <summary>
/// One step that points at the battle button.
/// </summary>
public class UIGuideContinueBattle : BaseUIGuideData
{
    public Image image_guide_bg;
    public Transform panel_dialog_01;
    public Transform node_btn_battle;
    public GameObject obj_arrow;

    public UIGuideContinueBattle()
    {
        CountStep = 1;
    }

    /// <summary>
    /// Needs 1 image, 2 transforms (dialog, then battle node) and 1 object.
    /// </summary>
    public override void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
        image_guide_bg = _images[0];
        panel_dialog_01 = _transforms[0];
        node_btn_battle = _transforms[1];
        obj_arrow = _objs[0];
    }
}

/// <summary>
/// One step that points at the endless mode button.
/// </summary>
public class UIGuideUnlockEndless : BaseUIGuideData
{
    public Image image_guide_bg;
    public Transform panel_dialog_01;
    public Transform node_btn_endless;
    public GameObject obj_arrow;

    public UIGuideUnlockEndless()
    {
        CountStep = 1;
    }

    /// <summary>
    /// Needs 1 image, 2 transforms (dialog, then endless node) and 1 object.
    /// </summary>
    public override void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
        image_guide_bg = _images[0];
        panel_dialog_01 = _transforms[0];
        node_btn_endless = _transforms[1];
        obj_arrow = _objs[0];
    }
}

/// <summary>
/// Three steps; it has the same shape as the purgatory guide below.
/// </summary>
public class UIGuideUnlockEliteLevel : BaseUIGuideData
{
    public Image image_guide_bg;
    public Transform panel_01;
    public Transform panel_02;
    public Transform panel_dialog_01;
    public Transform node_btn_elite;
    public Transform node_btn_level;
    public GameObject obj_arrow;

    public UIGuideUnlockEliteLevel()
    {
        CountStep = 3;
    }

    /// <summary>
    /// Needs 1 image, 5 transforms and 1 object. Panels take 0-1 and the dialog 2; the elite node
    /// is at 3 and the level node at 4.
    /// </summary>
    public override void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
        image_guide_bg = _images[0];
        panel_01 = _transforms[0];
        panel_02 = _transforms[1];
        panel_dialog_01 = _transforms[2];
        node_btn_elite = _transforms[3];
        node_btn_level = _transforms[4];
        obj_arrow = _objs[0];
    }
}

/// <summary>
/// Three steps, laid out like the elite guide with the purgatory node in place of the elite one.
/// </summary>
public class UIGuideUnlockPurgatoryLevel : BaseUIGuideData
{
    public Image image_guide_bg;
    public Transform panel_01;
    public Transform panel_02;
    public Transform panel_dialog_01;
    public Transform node_btn_purgatory;
    public Transform node_btn_level;
    public GameObject obj_arrow;

    public UIGuideUnlockPurgatoryLevel()
    {
        CountStep = 3;
    }

    /// <summary>
    /// Needs 1 image, 5 transforms and 1 object; node_btn_purgatory is _transforms[3] and
    /// node_btn_level is _transforms[4].
    /// </summary>
    public override void SetValue(Button[] _buttons, Text[] _texts, Transform[] _transforms, Image[] _images, GameObject[] _objs)
    {
        image_guide_bg = _images[0];
        panel_01 = _transforms[0];
        panel_02 = _transforms[1];
        panel_dialog_01 = _transforms[2];
        node_btn_purgatory = _transforms[3];
        node_btn_level = _transforms[4];
        obj_arrow = _objs[0];
    }
}
