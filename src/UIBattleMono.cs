/*
 * Holds the battle HUD's widgets as serialized fields assigned in the prefab, grouped by component
 * type, so code that drives the HUD reaches them directly instead of searching the hierarchy. The
 * class has no logic of its own. The curve field starts as a straight line from (0,0) to (1,1),
 * which the prefab may override.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene references of the battle HUD, bound from the prefab.
/// </summary>
public class UIBattleMono : UIMono
{
    public Button button_pause;
    public Button button_rotate;
    /// <summary>
    /// This is a UIPointerDownButton rather than a plain Button, unlike the pause and rotate
    /// buttons beside it.
    /// </summary>
    public UIPointerDownButton button_defense;

    public Slider boss_blood_com;
    // Progress of the level banner's fly-in and fly-out (0..1 to 0..1).
    public AnimationCurve curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

    public Image image_blood;
    public Image image_blood_hl;
    public Image image_boss_head;
    public Image image_defense;
    public Image image_go;
    public Image image_hurt_effect;
    public Image image_result;
    public Image image_rotate;
    public Image image_rotate_energy;
    public Image image_rotate_mark;
    public Image image_tutorial_invincible;

    public GameObject obj_defense_effect;
    public GameObject obj_rotate_effect;
    public GameObject panel_arrow;
    public GameObject panel_boss;
    public GameObject panel_count_down;
    public GameObject panel_debug;
    public GameObject panel_endless;
    public GameObject panel_endless_group;
    public GameObject panel_level;
    public GameObject panel_result;
    public GameObject panel_rotate;
    public GameObject panel_warning;
    public GameObject touch_pad;

    /// <summary>
    /// These are held as Transforms, so code can position them or reach their children without a
    /// GetComponent call.
    /// </summary>
    public Transform panel_fly;
    public Transform transform_effect;

    public Text text_boss_name;
    public Text text_bullet_count;
    public Text text_count_down;
    public Text text_endless_record_score;
    public Text text_level;
    public Text text_money3;
    public Text text_monster_count;
    public Text text_score;
    public Text text_timer;
}
