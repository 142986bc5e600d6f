/*
 * Runs one scripted UI guide. OpenGuide builds a per-type data object from guide_type. DoEnter and
 * DoNextStep then walk a 1-based step counter, calling the matching Layout_ method for each step.
 * When the data's CountStep runs out, DoExit restores saving, saves, destroys the guide object and
 * clears GuideManager. A typical step dims the screen, shows a dialog and clones a real button or
 * item onto the guide's overlay with an arrow beside it; a tap forwards to the real UI singleton
 * and calls OnClick_NextStep. Steps that depend on a panel animation, a UI appearing or a timer do
 * their work in callbacks, so the next step starts only when the player acts or the wait ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LorbeVik;

/// <summary>
/// A MonoBehaviour on the guide prefab. The inspector arrays below are not used directly: Init
/// hands them to the per-type data object through SetValue, and each layout then reads named
/// panels, buttons and images from that object.
/// </summary>
public class UIGuide : MonoBehaviour
{
    /// <summary>
    /// Names for panel transitions. GetPanelTransitionTime turns a value into a wait in seconds;
    /// values not listed there, such as Normal or PanelPopup_Weapon, take one second.
    /// </summary>
    public enum EN_TransitionType
    {
        PanelPopup_Weapon,
        PanelPopup_WeaponIntro,
        PanelPopup_WeaponPro,
        PanelPopup_TechLab,
        PanelPopup_Handbook,
        PanelPopup_Gem,
        PanelPopup_Pack,
        PanelPopup_Confirm,
        ButtonPopup_WorldMain,
        PanelClose_Weapon,
        PanelClose_WeaponIntro,
        PanelClose_WeaponPro,
        PanelClose_TechLab,
        PanelClose_Handbook,
        PanelTrans_WeaponInsten,
        Normal,
        Short,
        AsSoon,
    }

    /// <summary>
    /// Set in the inspector. It selects the data class built in Init, the Layout_ method run for
    /// each step in DoNextStep, and the End_ method run in DoExit.
    /// </summary>
    public EGuideType guide_type;
	/// <summary>
	/// When set, DataCenter saving is turned off in DoEnter for the length of the guide and turned
	/// back on in DoExit, except for FirstEnterBattle, which leaves it off.
	/// </summary>
	[HideInInspector]
	public bool is_effect_saveData;

	/// <summary>
	/// Init passes these arrays to SetValue in the order buttons, texts, transforms, images, game
	/// objects, which is not the order in which they are declared here.
	/// </summary>
	[HideInInspector]
	public Button[] array_button;
	[HideInInspector]
	public Image[] array_image;
	[HideInInspector]
	public Text[] array_Text;
	[HideInInspector]
	public Transform[] array_transform;
	[HideInInspector]
	public GameObject[] array_gameObj;

    /// <summary>
    /// Per-type step data built by Init. Its CountStep is decremented once per DoNextStep and
    /// decides when the guide exits; each layout casts it to its own subclass with as.
    /// </summary>
    public BaseUIGuideData ui_data;
    /// <summary>
    /// Extra value passed to OpenGuide. ContinueBattle reads it as a boxed int level number.
    /// </summary>
    object data_obj;
    /// <summary>
    /// Row from the guide table. CreateJumpButton reads its when field, and BattleRotateWeapon
    /// compares its guide_id to choose between two variants.
    /// </summary>
    CSVGuide guide_table;
    /// <summary>
    /// 1-based number of the step being laid out. DoEnter resets it to 0, and each DoNextStep adds
    /// one before it picks the layout case.
    /// </summary>
    int cur_excute_step;
    /// <summary>
    /// While true, OnClick_NextStep ignores every request to advance, whichever handler makes it.
    /// </summary>
    bool is_hold;

    /// <summary>
    /// Last animation callback handed to a UI by WaitUIPanelAni. Each call replaces it, and DoExit
    /// drops it.
    /// </summary>
    UIBase.UIAniEventCallBack ui_ani_callback;

    /// <summary>
    /// UI whose close animation a later step waits for. Close-button handlers store the panel here
    /// just before they call its ClickClose.
    /// </summary>
    UIBase ui_base;
    /// <summary>
    /// Built in OpenGuide with no owner and an empty button list. Its events are registered in
    /// DoEnter and unregistered in DoExit.
    /// </summary>
    UIGamepadAgentGuide gamepad_agent;

    /// <summary>
    /// Skip button made by CreateJumpButton. It stays null in published builds and for guides
    /// triggered by battle phases.
    /// </summary>
    [HideInInspector]
    public Button jump_btn;

    //引导当前对话框字条展示
    LorbeVik.SliderViewUIText dialog_slider;

    /// <summary>
    /// Entry point for a guide. Init must build ui_data first. When guide_type maps to no data
    /// class and ui_data is still null, the method stops there, so no jump button, gamepad agent or
    /// GuideManager registration is made.
    /// </summary>
    public void OpenGuide(CSVGuide _guide_table, object _data_obj)
    {
        Init();
        if (ui_data == null)
        {
            // Returning here skips DoEnter, so GuideManager never records this guide as current.
            return;
        }
        guide_table = _guide_table;
        data_obj = _data_obj;
        // Must come after guide_table is assigned, because the button is left out for battle-phase
        // triggers read from that row.
        CreateJumpButton();

        // The agent is created and initialised here, but its events are only registered in DoEnter
        // on the next line.
        gamepad_agent = new UIGamepadAgentGuide(null, new System.Collections.Generic.List<UnityEngine.UI.Button>());
        gamepad_agent.Init();
        
        DoEnter();
    }

    /// <summary>
    /// Ends the guide from outside without running the remaining steps. DoExit still runs the
    /// per-type cleanup, destroys the object and may save.
    /// </summary>
    public void CloseGuide()
    {
        DoExit();
    }

    /// <summary>
    /// Builds the data object that matches guide_type and hands it the inspector arrays. A type
    /// with no case leaves ui_data as it was, and OpenGuide treats a null value as no guide.
    /// </summary>
    void Init()
    {
        switch (guide_type)
        {
            case EGuideType.FirstEnterBattle:           //第一次进入对战教程
                ui_data = new UIGuideFirstEnterBattle();
                break;
            case EGuideType.PlaneHurtIntroduce:         //飞机伤害判定约束 教程
                ui_data = new UIGuidePlaneHurtIntroduce();
                break;
            case EGuideType.GetExplodeGun:              //飞机获取散弹枪 教程
                ui_data = new UIGuideGetExplodeGun();
                break;
            case EGuideType.WatchArsenal:              //查看兵工厂界面 教程
                ui_data = new UIGuideWatchArsenal();
                break;
            case EGuideType.GetGem:                    //飞机获取待镶嵌宝石 教程
                ui_data = new UIGuideGetGem();
                break;
            case EGuideType.InlayGem:                     //镶嵌宝石
                ui_data = new UIGuideInlayGem();
                break;
            case EGuideType.BattleResultExit:               //退出对战结算场景
                ui_data = new UIGuideBattleResultExit();
                break;
            case EGuideType.BattleResultBack:               //继续挑战
                ui_data = new UIGuideBattleResultBack();
                break;
            case EGuideType.IntensifyWeapon:               //强化武器
                ui_data = new UIGuideIntensifyWeapon();
                break;
            case EGuideType.BattleRotateWeapon:               //巡航导弹
                ui_data = new UIGuideBattleRotateWeapon();
                break;
            case EGuideType.GetLaser:                   //获得激光炮
                ui_data = new UIGuideGetLaser();
                break;
            case EGuideType.AddPunch:                   //增加武器开火数量
                ui_data = new UIGuideAddPunch();
                break;
            case EGuideType.InlaySecondWeaponGem:                 //镶嵌宝石1
                ui_data = new UIGuideInlaySecondWeaponGem();
                break;
            case EGuideType.EnterNormalBattle:                 //进入普通关卡
                ui_data = new UIGuideEnterNormalBattle();
                break;
            case EGuideType.LevelTacticsAdjust:                 //关卡战术调整
                ui_data = new UIGuideLevelTacticsAdjust();
                break;
            case EGuideType.AdjustWeaponDirection:              //调整武器方向
                ui_data = new UIGuideAdjustWeaponDirection();
                break;
            case EGuideType.IntensifyPlane:              //飞机强化
                ui_data = new UIGuideIntensifyPlane();
                break;
            case EGuideType.EnterBossLevel:              //进入Boss关卡
                ui_data = new UIGuideEnterBossLevel();
                break;
            case EGuideType.Sheild:                     //飞机护盾
                ui_data = new UIGuideSheild();
                break;
            case EGuideType.Task:                     //进入Task
                ui_data = new UIGuideTask();
                break;
            case EGuideType.AdvancedWeapon:             //武器进阶
                ui_data = new UIGuideAdvancedWeapon();
                break;
            case EGuideType.ResolveWeapon:            //分解武器
                ui_data = new UIGuideResolveWeapon();
                break;
            case EGuideType.CompoundSameGem:            //合成未解锁的宝石
                ui_data = new UIGuideCompoundSameGem();
                break;
            case EGuideType.EnterEndlessLevel:            //进入无尽关卡
                ui_data = new UIGuideEnterEndlessLevel();
                break;
            case EGuideType.ContinueBattle:            //继续上一个战斗
                ui_data = new UIGuideContinueBattle();
                break;
            case EGuideType.UnlockEndless:            //解锁无尽
                ui_data = new UIGuideUnlockEndless();
                break;
            case EGuideType.UnlockEliteLevel:
                ui_data = new UIGuideUnlockEliteLevel();
                break;
            case EGuideType.UnlockPurgatoryLevel:
                ui_data = new UIGuideUnlockPurgatoryLevel();
                break;
            case EGuideType.BattleSceneIntroduce:       //进入战斗和战斗结算的场景介绍
                ui_data = new UIGuideBattleSceneIntroduce();
                break;
            default:
                break;
        }

        if (ui_data != null)
        {
            // SetValue only runs on a built object; when ui_data is null it is skipped and
            // OpenGuide returns right after.
            ui_data.SetValue(array_button, array_Text, array_transform, array_image, array_gameObj);
        }
    }

    /// <summary>
    /// Order matters here. The guide becomes GuideManager's current guide and marks guiding before
    /// the first step runs, so any refresh raised by that step already sees it.
    /// </summary>
    void DoEnter()
    {
        // Gamepad events are switched on here and switched off again as the first act of DoExit.
        gamepad_agent.EventRegister(true);
        Singleton<GuideManager>.Instance.CurGuide = this;
        Singleton<GuideManager>.Instance.IsInGuideing = true;
        // Saving stays off from here until DoExit turns it back on.
        if (is_effect_saveData)
        {
            Singleton<DataCenter>.Instance.IsSaveData = false;
        }
        // Reset to 0 so that the first DoNextStep lays out step 1.
        cur_excute_step = 0;
        DoNextStep();
    }
    

    /// <summary>
    /// Counts ui_data.CountStep down and the step number up together. With a CountStep of 3, the
    /// first three calls lay out steps 1, 2 and 3, and the fourth drops it to -1 and exits. A
    /// layout that advances at once calls back into this method, so the calls nest.
    /// </summary>
    void DoNextStep()
    {
        ui_data.CountStep--;
        cur_excute_step++;
        // A CountStep of 0 after the decrement still lays out a step; only a negative value ends
        // the guide.
        if(ui_data.CountStep >= 0)
        {
            // A type with no case here lays out nothing for the step, so the guide waits until
            // something else advances or closes it.
            switch (guide_type)
            {
                case EGuideType.FirstEnterBattle:
                    Layout_FirstEnterBattle(cur_excute_step);
                    break;
                case EGuideType.PlaneHurtIntroduce:
                    Layout_PlaneHurtIntroduce(cur_excute_step);
                    break;
                case EGuideType.GetExplodeGun:
                    Layout_GetExplodeGun(cur_excute_step);
                    break;
                case EGuideType.WatchArsenal:
                    Layout_WatchArsenal(cur_excute_step);
                    break;
                case EGuideType.GetGem:
                    Layout_GetGem(cur_excute_step);
                    break;
                case EGuideType.InlayGem:
                    Layout_InlayGem(cur_excute_step);
                    break;
                case EGuideType.BattleResultExit:
                    Layout_BattleResultExit(cur_excute_step);
                    break;
                case EGuideType.BattleResultBack:
                    Layout_BattleResultBack(cur_excute_step);
                    break;
                case EGuideType.IntensifyWeapon:
                    Layout_IntensifyWeapon(cur_excute_step);
                    break;
                case EGuideType.BattleRotateWeapon:
                    Layout_BattleRotateWeapon(cur_excute_step);
                    break;
                case EGuideType.GetLaser:
                    Layout_GetLaser(cur_excute_step);
                    break;
                case EGuideType.AddPunch:
                    Layout_AddPunch(cur_excute_step);
                    break;
                case EGuideType.InlaySecondWeaponGem:
                    Layout_InlaySecondWeaponGem(cur_excute_step);
                    break;
                case EGuideType.EnterNormalBattle:
                    Layout_EnterNormalBattle(cur_excute_step);
                    break;
                case EGuideType.LevelTacticsAdjust:
                    Layout_LevelTacticsAdjust(cur_excute_step);
                    break;
                case EGuideType.AdjustWeaponDirection:
                    Layout_AdjustWeaponDirection(cur_excute_step);
                    break;
                case EGuideType.IntensifyPlane:
                    Layout_IntensifyPlane(cur_excute_step);
                    break;
                case EGuideType.EnterBossLevel:
                    Layout_EnterBossLevel(cur_excute_step);
                    break;
                case EGuideType.Sheild:
                    Layout_Sheild(cur_excute_step);
                    break;
                case EGuideType.Task:
                    Layout_Task(cur_excute_step);
                    break;
                case EGuideType.AdvancedWeapon:
                    Layout_AdvancedWeapon(cur_excute_step);
                    break;
                case EGuideType.ResolveWeapon:
                    Layout_ResolveWeapon(cur_excute_step);
                    break;
                case EGuideType.CompoundSameGem:
                    Layout_CompoundSameGem(cur_excute_step);
                    break;
                case EGuideType.EnterEndlessLevel:
                    Layout_EnterEndlessLevel(cur_excute_step);
                    break;
                case EGuideType.ContinueBattle:
                    Layout_ContinueBattle(cur_excute_step);
                    break;
                case EGuideType.UnlockEndless:
                    Layout_UnlockEndless(cur_excute_step);
                    break;
                case EGuideType.UnlockEliteLevel:
                    Layout_UnlockEliteLevel(cur_excute_step);
                    break;
                case EGuideType.UnlockPurgatoryLevel:
                    Layout_UnlockPurgatoryLevel(cur_excute_step);
                    break;
                case EGuideType.BattleSceneIntroduce:
                    Layout_BattleSceneIntroduce(cur_excute_step);
                    break;
                default:
                    break;
            }
        }
        else
        {
            // DoExit queues the object for destruction. Unity defers Destroy to the end of the
            // frame, so the notification below still reaches a live guide.
            DoExit();
        }

        // Runs after both a layout and an exit, so GuideManager is refreshed in either case.
        Singleton<GuideManager>.Instance.NotifyGuideRefresh(this);
    }

    /// <summary>
    /// Undoes what DoEnter set up. Gamepad events are switched off, the per-type cleanup may
    /// restore moved UI or unpause the battle, the guide object is queued for destruction, and
    /// GuideManager is cleared.
    /// </summary>
    void DoExit()
    {
        gamepad_agent.EventRegister(false);
        // Only four types have end handlers. They run before Destroy, so they can still read
        // ui_data and move UI back.
        switch (guide_type)
        {
            case EGuideType.FirstEnterBattle:
                End_FirstEnterBattle();
                break;
            case EGuideType.PlaneHurtIntroduce:
                End_PlaneHurtIntroduce();
                break;
            case EGuideType.InlayGem:
                End_InlayGem();
                break;
            case EGuideType.AddPunch:
                End_AddPunch();
                break;
            default:
                break;
        }
        // The actual destruction waits until the end of the frame. It also stops every coroutine
        // this guide started, so pending timers and UI waits never call back after exit.
        Destroy(gameObject);
        if (ui_ani_callback != null)
        {
            ui_ani_callback = null;
        }
        Singleton<GuideManager>.Instance.CurGuide = null;
        Singleton<GuideManager>.Instance.IsInGuideing = false;
        // FirstEnterBattle leaves saving turned off even when this guide was the one that turned
        // it off.
        if (is_effect_saveData && guide_type != EGuideType.FirstEnterBattle)
        {
            Singleton<DataCenter>.Instance.IsSaveData = true;
        }

        // Progress is saved only outside a battle, in one not begun yet (a guide that ends by
        // entering a level) or when the battle is ending or waiting, never mid-fight.
        if (Global.CurBattle == null || Global.CurBattle.Step == EBattleStep.None || Global.CurBattle.Step == EBattleStep.End || Global.CurBattle.Step == EBattleStep.Wait)
        {
            Singleton<SaveManager>.Instance.Save();
        }
    }

    /// <summary>
    /// Runs _action after _time seconds: real time when _isIgnoreTimeScale is true, scaled time
    /// otherwise. The coroutine belongs to this guide, so the wait ends without calling back if the
    /// guide is destroyed first.
    /// </summary>
    void StartWaitSecond(float _time, bool _isIgnoreTimeScale, System.Action _action)
    {
        StartCoroutine(WaitSecond(_time, _isIgnoreTimeScale, _action));
    }

    /// <summary>
    /// Defers _action until _ui reports the animation point _when. A null UI runs the action at
    /// once, so a step whose UI is absent still moves on.
    /// </summary>
    void WaitUIPanelAni(UIBase _ui, UIBase.EN_UIANIWhen _when, System.Action _action)
    {
        if (_ui == null)
        {
            if (_action != null)
            {
                _action();
            }
            return;
        }
        // Only the latest callback is kept in the field; a second call before the first fires
        // replaces it.
        ui_ani_callback = new UIBase.UIAniEventCallBack(_when, true, _action);
        _ui.SetUIAniCallBack(ui_ani_callback);
    }

    /// <summary>
    /// Waits for the Handbook UI to exist when _is_live is true, or to be gone when it is false,
    /// then runs _action.
    /// </summary>
    void WaitTJUIInistance(bool _is_live, System.Action _action)
    {
        StartCoroutine(IE_WaitUIInistance(EUIType.Handbook, _is_live, _action));
    }

    /// <summary>
    /// The same wait as above, but for the Task UI.
    /// </summary>
    void WaitRWUIInistance(bool _is_live, System.Action _action)
    {
        StartCoroutine(IE_WaitUIInistance(EUIType.Task, _is_live, _action));
    }

    /// <summary>
    /// Polls once per frame until the singleton's existence matches _is_live. The check runs before
    /// the first yield, so a UI already in the wanted state calls back in the same frame. Only
    /// Handbook and Task are handled; any other type keeps polling until the coroutine stops with
    /// the guide.
    /// </summary>
    IEnumerator IE_WaitUIInistance(EUIType _ui_type, bool _is_live, System.Action _action)
    {
        bool _is_break = false;
        while(true)
        {
            switch(_ui_type)
            {
                case EUIType.Handbook:
                    // With _is_live true the loop waits for the instance to appear; with false it
                    // waits for the instance to be gone.
                    if((_is_live && SingletonUI<UIHandbook>.Instance != null) || (!_is_live && SingletonUI<UIHandbook>.Instance == null))
                    {
                        _is_break = true;
                    }
                    break;
                case EUIType.Task:
                    if ((_is_live && SingletonUI<UITask>.Instance != null) || (!_is_live && SingletonUI<UITask>.Instance == null))
                    {
                        _is_break = true;
                    }
                    break;
            }
            if(_is_break)
            {
                break;
            }
            // Resumes after the current frame has rendered, then checks again.
            yield return new WaitForEndOfFrame();
        }
        // Unlike WaitSecond, this does not notify GuideManager after the callback runs.
        if (_action != null)
        {
            _action();
        }
    }

    /// <summary>
    /// In real-time mode it adds up realtimeSinceStartup deltas frame by frame, so a paused or
    /// slowed time scale does not stretch the wait. The first delta is zero, so a _time of 0 or
    /// less calls back in the same frame. Scaled mode leaves the timing to WaitForSeconds.
    /// </summary>
    IEnumerator WaitSecond(float _time, bool _isIgnoreTimeScale, System.Action _action)
    {
        if (_isIgnoreTimeScale)
        {
            // Start mark for the first delta; it moves forward after every addition.
            float _frameTime = Time.realtimeSinceStartup;
            float _curTime = 0;
            while (true)
            {
                // For example, with _time 1.5 and frames 0.016 s apart, about 94 frames pass
                // before the sum reaches 1.5.
                _curTime += Time.realtimeSinceStartup - _frameTime;
                _frameTime = Time.realtimeSinceStartup;
                if (_curTime >= _time)
                {
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            // Scaled time: the wait lasts longer when Time.timeScale is below 1 and does not
            // finish while the scale is 0.
            yield return new WaitForSeconds(_time);
        }

        // GuideManager is notified only when there was an action, since that action may have
        // changed the guide's state.
        if (_action != null)
        {
            _action();
            Singleton<GuideManager>.Instance.NotifyGuideRefresh(this);
        }
    }

    /// <summary>
    /// Spawns a speech dialog from a fixed resource id under _panel_dialog, sized to the design
    /// screen, and fills it through lib_guide_dialog.RefreshUI. Callers keep the returned object
    /// and pass it to ReclaimPanelDialog when the step ends. A failed load logs an empty error and
    /// returns null.
    /// </summary>
    GameObject SetPanelDialog(Transform _panel_dialog, string _text, bool _isleft, System.Action _action = null, bool _isHideCollider = true, bool _isAutoClose = true)
    {
        GameObject _panel_obj = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate(8000012);
        if (_panel_obj == null)
        {
            Debug.LogError("");
            return null;
        }
        RectTransform _panel_rt = _panel_obj.GetComponent<RectTransform>();

        // Scale, position and rotation are reset after parenting, so the dialog sits at the
        // parent's origin whatever the parent's own transform is.
        _panel_rt.SetParent(_panel_dialog);
        _panel_rt.localScale = Vector3.one;
        _panel_rt.localPosition = Vector3.zero;
        _panel_rt.localRotation = Quaternion.identity;
        // Sized from Global's design width and height, not from the real screen size.
        _panel_rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Global.Define_Screen_Width);
        _panel_rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Global.Define_Screen_Height);

        // Side, text, callback and the collider and auto-close flags are all passed through to the
        // dialog's own component unchanged.
        lib_guide_dialog _lib = _panel_obj.GetComponent<lib_guide_dialog>();
        _lib.RefreshUI(_isleft, _text, _action, _isHideCollider, _isAutoClose);

        return _panel_obj;
    }
    

    /// <summary>
    /// Hands the dialog back to ResourceManager. Null is ignored, so a step can call this for a
    /// dialog that was never created or that failed to load.
    /// </summary>
    void ReclaimPanelDialog(GameObject _panel_obj)
    {
        if (_panel_obj == null)
        {
            return;
        }
        Singleton<ResourceManager>.Instance.DestroyObject(_panel_obj);
    }

    /// <summary>
    /// Plays a series of tips one at a time, switching between the left and right dialog. _index is
    /// 1-based and reads _arr_tips[_index - 1], so _maxIndex must not exceed the array length. With
    /// _is_startLeft true, odd indexes use the left dialog (1 left, 2 right, 3 left); false
    /// reverses this.
    /// </summary>
    void DialogNextStep(int _index, int _maxIndex, GameObject _left_dialog, GameObject _right_dialog, Text _left_text, Text _right_text, ETextType[] _arr_tips, System.Action _action_over, bool _is_startLeft = true)
    {
        bool _is_left_show = _is_startLeft ? _index % 2 != 0 : _index % 2 == 0;
        _left_dialog.SetActive(_is_left_show);
        _right_dialog.SetActive(!_is_left_show);

        Text _txt_dialog = _is_left_show ? _left_text : _right_text;
        // The tip text is looked up from the text table each time, using the 1-based index minus
        // one.
        _txt_dialog.text = CSVHelper.GetText(_arr_tips[_index - 1]);
        var dialogSlider = _txt_dialog.GetComponent<LorbeVik.SliderViewUIText>();
        dialog_slider = dialogSlider;
        // Each tip waits for the slider's Open callback, then one scaled second. It then hides
        // both dialogs and either recurses with the next index or, after _maxIndex, calls
        // _action_over.
        dialogSlider.Open(() =>
            {
                StartWaitSecond(1f, false, () =>
                    {
                        _left_dialog.SetActive(false);
                        _right_dialog.SetActive(false);
                        if (_index >= _maxIndex)
                        {
                            _action_over();
                            return;
                        }
                        DialogNextStep(_index + 1, _maxIndex, _left_dialog, _right_dialog, _left_text, _right_text, _arr_tips, _action_over, _is_startLeft);
                    });
            });
    }

    /// <summary>
    /// Shows the guide mask and sets its tint and colliders. _is_black gives half-opaque black,
    /// otherwise fully clear. _is_hideCollider true disables every BoxCollider2D under the mask,
    /// and false enables them. A null image is ignored.
    /// </summary>
    void SetGuideBg(Image _image_bg, bool _is_black = true, bool _is_hideCollider = true)
    {
        if (_image_bg == null)
        {
            return;
        }

        if (!_image_bg.gameObject.activeSelf)
        {
            _image_bg.gameObject.SetActive(true);
        }

        _image_bg.color = GetMaskBgColor(_is_black);

        // Inactive children are included, so colliders on hidden parts of the mask are switched as
        // well.
        var _Colliders = _image_bg.GetComponentsInChildren<BoxCollider2D>(true);
        if (_Colliders != null)
        {
            for (int i = 0; i < _Colliders.Length; i++)
            {
                _Colliders[i].enabled = !_is_hideCollider;
            }
        }
    }

    /// <summary>
    /// Alpha 126/255, about 0.49, for the dark mask. Zero alpha keeps the mask in place but makes
    /// it invisible.
    /// </summary>
    Color GetMaskBgColor(bool _is_black)
    {
        Color _color = _is_black ? new Color(0, 0, 0, 126f / 255f) : new Color(0, 0, 0, 0f);
        return _color;
    }

    /// <summary>
    /// Moves the shared arrow onto _parent_tr and offsets it to the edge named by _angle, then
    /// makes it the last child so it draws over its new siblings. The arrow is reparented each
    /// time, so it stays under whatever it last pointed at, including real UI outside the guide.
    /// </summary>
    void SetGuideArrow(GameObject _obj_arrow, Transform _parent_tr, int _angle = 0, bool _is_playAni = true)
    {
        if (!_obj_arrow.activeSelf)
        {
            _obj_arrow.SetActive(true);
        }

        // Normalises the angle into 0..359. C# % keeps the sign of the dividend, so -90 % 360 is
        // -90, and adding 360 makes it 270.
        int _at = _angle % 360;
        if (_at < 0)
        {
            _at += 360;
        }
        RectTransform _arrow_rt = _obj_arrow.GetComponent<RectTransform>();
        // The world position is set before SetParent, which keeps world position by default, so
        // the arrow starts on the parent's pivot.
        _arrow_rt.position = _parent_tr.position;
        // Only the z rotation is set; angle 0 is the arrow's unrotated pose.
        _arrow_rt.localRotation = Quaternion.Euler(new Vector3(0f, 0f, _at));
        _arrow_rt.SetParent(_parent_tr);
        _arrow_rt.SetAsLastSibling();
        RestTransformZToZero(_arrow_rt);

        Vector2 _offset_vct = Vector2.zero;
        // The parent's sizeDelta sets how far the arrow is pushed out from the pivot.
        Vector2 _oldRTSize = _parent_tr.GetComponent<RectTransform>().sizeDelta;
        // Right angles move the arrow half the parent's sizeDelta toward that side. Other angles
        // use the bottom edge for 91..269 and the top edge otherwise. For example, 315 with a 200
        // by 80 parent gives an offset of (0, 40).
        if (_at % 90 == 0)
        {
            switch (_at)
            {
                case 0:
                    // 方向：上
                    _offset_vct.y = _oldRTSize.y / 2f;
                    break;
                case 90:
                    // 方向：左
                    _offset_vct.x = -_oldRTSize.x / 2f;
                    break;
                case 180:
                    // 方向：下
                    _offset_vct.y = -_oldRTSize.y / 2f;
                    break;
                case 270:
                    // 方向：右
                    _offset_vct.x = _oldRTSize.x / 2f;
                    break;
                default:
                    break;
            }
        }
        else if (_at > 90 && _at < 270)
        {
            // 左下角 右下角
            _offset_vct.y = -_oldRTSize.y / 2f;
        }
        else
        {
            //左上角 右上角
            _offset_vct.y = _oldRTSize.y / 2f;
        }
        // The offset is added to the anchored position, which is now relative to the new parent.
        Vector2 _anchor_vct = _arrow_rt.anchoredPosition;
        _anchor_vct += _offset_vct;
        _arrow_rt.anchoredPosition = _anchor_vct;

        // The arrow's TransformChange, if it has one, is enabled only when _is_playAni is true.
        TransformChange _tfm_ani = _obj_arrow.GetComponentInChildren<TransformChange>();
        if (_tfm_ani != null)
        {
            _tfm_ani.enabled = _is_playAni;
        }
    }

    /// <summary>
    /// Moves a transform under another parent at a given sibling index, keeping its world x and y
    /// and, by default, zeroing its local z. Layouts use it to lift real UI, such as a weapon or
    /// the finger motion, into a guide panel above the mask.
    /// </summary>
    void SetTransformParent(Transform _tr, Transform _tr_parent, int _index, bool _is_reset_z = true)
    {
        // SetParent keeps the world position, so the object stays where it appeared on screen.
        _tr.SetParent(_tr_parent);
        if (_is_reset_z)
        {
            RestTransformZToZero(_tr);
        }
        _tr.SetSiblingIndex(_index);
    }

    /// <summary>
    /// Restore variant. It puts a transform back under a saved parent at a saved local position,
    /// undoing a lift made with the overload above.
    /// </summary>
    void SetTransformParent(Transform _tr, Transform _tr_parent, int _index, Vector3 _localPos)
    {
        _tr.SetParent(_tr_parent);
        // The local position is set after parenting, so it is relative to the restored parent.
        _tr.localPosition = _localPos;
        _tr.SetSiblingIndex(_index);
    }

    /// <summary>
    /// Zeroes only the local z and leaves x and y as they are.
    /// </summary>
    void RestTransformZToZero(Transform _tr)
    {
        Vector3 _v = _tr.localPosition;
        _v.z = 0;
        _tr.localPosition = _v;
    }

    /// <summary>
    /// Short form that clones from the main front UI camera into the transitions camera, always
    /// zeroing z and removing other scripts. Its _is_remove_ui_com defaults to true, unlike the
    /// long form, so by default the clone loses images, texts and other UI components and keeps
    /// only its rect for fitting a frame. Passing false keeps it visible.
    /// </summary>
    Transform GetCloneTranform(Transform _tr, Transform _parent, bool _is_remove_collider, bool _is_remove_ui_com = true)
    {
        return GetCloneTranform(_tr, _parent, Singleton<UIHandler>.Instance.UICamera_MainFront, Singleton<UIHandler>.Instance.UICamera_Transitions, true, _is_remove_collider, _is_remove_ui_com);
    }

    /// <summary>
    /// Fits _sr_tr over _compare_tr by copying world position, local scale and sizeDelta. Steps use
    /// it to lay a guide frame or button over a cloned or real item. If either transform lacks a
    /// RectTransform, nothing changes.
    /// </summary>
    void SetSameRectTransformInfo(Transform _sr_tr, Transform _compare_tr)
    {
        RectTransform _sr_rt = _sr_tr.GetComponent<RectTransform>();
        RectTransform _compare_rt = _compare_tr.GetComponent<RectTransform>();
        if (_sr_rt == null || _compare_rt == null)
        {
            return;
        }
        // World position is copied, not local, so the two line up even when they sit under
        // different parents.
        _sr_rt.position = _compare_rt.position;
        _sr_rt.localScale = _compare_rt.localScale;
        _sr_rt.sizeDelta = _compare_rt.sizeDelta;
    }

    /// <summary>
    /// Clones a real button onto the overlay and wires the clone for a single click. With
    /// _is_exe_onclick true, the real button's onClick runs first so its own handlers do the work,
    /// then _action advances the guide; with false only _action runs. Returns null when the clone
    /// fails.
    /// </summary>
    Button CloneBtn(Button _btn, Transform _parent, System.Action _action, bool _is_exe_onclick, int _index = 0)
    {
        Button _new_btn = GetCloneBtn(_btn, _parent, _index);
        if (_new_btn == null)
        {
            return null;
        }

        // Once-only: the first click clears the clone's runtime listeners before running this one.
        AddButtonListen(_new_btn, () =>
            {
                if (_is_exe_onclick)
                {
                    // The clone's click triggers the original button's runtime and inspector
                    // listeners alike.
                    _btn.onClick.Invoke();
                }
                if (_action != null)
                {
                    _action();
                }
            }, true);

        return _new_btn;
    }

    /// <summary>
    /// Clones the button's object from main front camera space into transitions camera space under
    /// _parent. With _is_outside_self true, the root keeps all its components, so its Button stays
    /// live. Colliders, buttons and scripts on children are removed, but child graphics stay
    /// because _is_remove_ui_com is false.
    /// </summary>
    Button GetCloneBtn(Button _btn, Transform _parent, int _index = 0)
    {
        Transform _new_tr = GetCloneTranform(_btn.transform, _parent, Singleton<UIHandler>.Instance.UICamera_MainFront, Singleton<UIHandler>.Instance.UICamera_Transitions, true, true, true, false, true);
        if (_new_tr == null)
        {
            return null;
        }

        // Sibling 0 puts the clone first among the panel's children, behind its later siblings.
        _new_tr.SetSiblingIndex(_index);
        // Null when the root has no Button.
        return _new_tr.GetComponent<Button>();
    }

    /// <summary>
    /// Copies _tr under _parent so that it still appears in the same place on screen. The world
    /// position is mapped from the source camera to the target camera, and the original local scale
    /// is put back after parenting. Every component of the copy, inactive children included, is
    /// then removed or retargeted according to the flags.
    /// </summary>
    Transform GetCloneTranform(Transform _tr, Transform _parent, Camera _camera_sr, Camera _camera_target, bool _is_clearZToZore = true, bool _is_remove_collider = true, bool _is_remove_mono = true, bool _is_remove_ui_com = false, bool _is_outside_self = false)
    {
        if (_tr == null || _parent == null)
        {
            return null;
        }

        // Instantiate copies the whole hierarchy with its components and active states.
        Transform _new_tr = Instantiate(_tr);
        Vector3 _new_scale = _tr.localScale;
        // Converted before SetParent, so the mapped world position survives the reparenting.
        Vector3 _new_post = GameTool.CameraOnePosToCameraTwoPos(_camera_sr, _camera_target, _tr.position);
        _new_tr.position = _new_post;
        _new_tr.SetParent(_parent);
        // Reapplied because SetParent keeps world scale, which would change the local scale under
        // a parent with a different scale.
        _new_tr.localScale = _new_scale;
        if (_is_clearZToZore)
        {
            RestTransformZToZero(_new_tr);
        }

        // The root is in this list too, since GetComponentsInChildren includes the object it is
        // called on.
        Component[] _comp_array = _new_tr.GetComponentsInChildren(typeof(Component), true);
        if (_comp_array != null)
        {
            for (int i = 0; i < _comp_array.Length; i++)
            {
                Component _com = _comp_array[i];
                // Null entries are skipped.
                if (_com == null)
                {
                    continue;
                }
                // With _is_outside_self, the root's own components are left untouched.
                if (_com.transform == _new_tr && _is_outside_self)
                {
                    continue;
                }
                bool _is_remove = false;
                // Button is also a UIBehaviour, so it is tested here first and follows
                // _is_remove_collider rather than _is_remove_ui_com.
                if (_com is Collider2D || _com is Collider || _com is Button)
                {
                    _is_remove = _is_remove_collider;
                }
                else if (_com is UnityEngine.EventSystems.UIBehaviour)
                {
                    // Images, texts and other UI behaviours are removed only when
                    // _is_remove_ui_com is set.
                    _is_remove = _is_remove_ui_com;
                }
                else if (_com is ParticleSystem || _com is SpriteRenderer || _com is Canvas)
                {
                    // Particle systems, sprite renderers and canvases are never removed. Their
                    // objects are moved onto the layer of the transitions camera instead.
                    _com.gameObject.layer = Singleton<UIHandler>.Instance.UICamera_Transitions.gameObject.layer;
                }
                else if (_com is MonoBehaviour)
                {
                    // Any other script is removed when _is_remove_mono is set. Transform and other
                    // plain components fall through every test and stay.
                    _is_remove = _is_remove_mono;
                }
                if (_is_remove)
                {
                    // Destroy is deferred, so removed components still exist for the rest of this
                    // frame.
                    Destroy(_com);
                }
            }
        }
        return _new_tr;
    }

    /// <summary>
    /// Valid indexes are 0 to 4; any other value returns null.
    /// </summary>
    Transform GetWeaponProTransform(int _index)
    {
        if (_index < 0 || _index >= 5)
        {
            return null;
        }
        // Reads the equip UI's attribute_array, so the equip UI must be open.
        return SingletonUI<UIEquipMain>.Instance.Mono.attribute_array[_index].transform;
    }

    /// <summary>
    /// Finds the explanation background by name. The suffix is 0 followed by index plus 2, so index
    /// 1 looks for image_explain_bg_03. Returns null when no child has that name.
    /// </summary>
    Transform GetWeaponProIntroBgTransform(int _index)
    {
        Transform _tfm_parent = SingletonUI<UIEquipMain>.Instance.Mono.panel_explain.transform;
        return _tfm_parent.FindChild(string.Format("image_explain_bg_0{0}", _index + 2));
    }

    /// <summary>
    /// Same naming rule for the explanation text; index 3, for example, looks for text_explain_05.
    /// </summary>
    Transform GetWeaponProIntroTextTransform(int _index)
    {
        Transform _tfm_parent = SingletonUI<UIEquipMain>.Instance.Mono.panel_explain.transform;
        return _tfm_parent.FindChild(string.Format("text_explain_0{0}", _index + 2));
    }

    /// <summary>
    /// Wraps _action in a listener. With _is_once true, the first click removes all runtime
    /// listeners from the button, not just this one, before running _action. The action can then
    /// add a fresh listener to the same button for the next step without the old one firing again.
    /// With false, the listener stays for every later click.
    /// </summary>
    void AddButtonListen(Button _btn, System.Action _action, bool _is_once = true)
    {
        _btn.onClick.AddListener(() =>
            {
                if (_is_once)
                {
                    _btn.onClick.RemoveAllListeners();
                }
                if (_action != null)
                {
                    _action();
                }
            });
    }

    /// <summary>
    /// Fixed wait in seconds for a named transition; unlisted values return 1. UnlockEndless uses
    /// AsSoon, which gives 0.3.
    /// </summary>
    float GetPanelTransitionTime(EN_TransitionType _type)
    {
        switch (_type)
        {
            case EN_TransitionType.PanelTrans_WeaponInsten:
                return 0.3f;
            case EN_TransitionType.PanelPopup_WeaponPro:
                return 0.5f;
            case EN_TransitionType.PanelPopup_Confirm:
                return 0.5f;
            case EN_TransitionType.PanelPopup_Handbook:
                return 0.8f;
            case EN_TransitionType.PanelClose_Handbook:
                return 0.3f;
            case EN_TransitionType.PanelClose_Weapon:
                return 0.3f;
            case EN_TransitionType.Short:
                return 0.6f;
            case EN_TransitionType.AsSoon:
                return 0.3f;
            case EN_TransitionType.ButtonPopup_WorldMain:
                return 0.4f;
            default:
                return 1f;
        }
    }

    /// <summary>
    /// Adds a skip-all button on top of the guide. Published builds and guides triggered by battle
    /// phases get none, and jump_btn stays null. Its click calls GuideManager.JumpAllGuide once.
    /// </summary>
    void CreateJumpButton()
    {
        // Cleared first, so an early return leaves no stale button reference.
        jump_btn = null;
        if (SettingManager.Publish)
        {
            return;
        }
        if (guide_table != null)
        {
            // The row's when value is cast to EGuideCheckWhen; the four battle-phase triggers get
            // no button.
            switch ((EGuideCheckWhen)guide_table.when)
            {
                case EGuideCheckWhen.Start_Battle:
                case EGuideCheckWhen.Battle_SpawnMonster:
                case EGuideCheckWhen.Battle_MonsterIntroduceOver:
                case EGuideCheckWhen.Battle_DestoryAllMonster:
                    return;
                default:
                    break;
            }
        }
        // Loaded by path from Resources, parented to the guide and made the last child so it draws
        // above the overlay. Its anchored position is a fixed (400, 290).
        Object _resource = Resources.Load("UI/Prefab/lib_jumpGuide_button");
        GameObject _jump = Instantiate(_resource) as GameObject;
        _jump.transform.SetParent(this.transform);
        _jump.transform.SetAsLastSibling();
        RectTransform _rt = _jump.transform.GetComponent<RectTransform>();
        _rt.anchoredPosition = new Vector2(400f, 290f);
        _rt.localRotation = Quaternion.identity;
        _rt.localScale = Vector3.one;

        jump_btn = _jump.GetComponent<Button>();
        AddButtonListen(jump_btn, () =>
            {
                Singleton<GuideManager>.Instance.JumpAllGuide();
            });
    }

    /// <summary>
    /// The single gate through which steps advance; layout handlers call it rather than calling
    /// DoNextStep directly.
    /// </summary>
    void OnClick_NextStep()
    {
        if (is_hold)
        {
            return;
        }
        DoNextStep();
    }

    /// <summary>
    /// Starts a normal level by number. It leaves the equip UI if it is open, switches the level
    /// mode to Normal, then sends the create-battle message for the level looked up by type and
    /// number. Guides pass fixed numbers here, or data_obj in ContinueBattle.
    /// </summary>
    void EnterNormalBattleLevel(int _level)
    {
        if (SingletonUI<UIEquipMain>.Instance != null)
        {
            // EnterOtherSence is called only when the equip UI exists.
            SingletonUI<UIEquipMain>.Instance.EnterOtherSence();
        }
        Singleton<LevelDataManager>.Instance.SetLevelMode(ELevelType.Normal);  
        // GetLevel reads LevelType, which the line above has just set to Normal, so the order of
        // these two lines matters.
        Singleton<CClientSendMessage>.Instance.SendCreateNormalBattle(Singleton<LevelDataManager>.Instance.GetLevel(Singleton<LevelDataManager>.Instance.LevelType, _level));
    }

    /// <summary>
    /// Plot-level counterpart. It leaves the equip UI if it is open and hands over to
    /// LevelDataManager.EnterPlotLevel.
    /// </summary>
    void EnterPlotBattleLevel()
    {
        if (SingletonUI<UIEquipMain>.Instance != null)
        {
            SingletonUI<UIEquipMain>.Instance.EnterOtherSence();
        }
        Singleton<LevelDataManager>.Instance.EnterPlotLevel();
    }

    #region FirstEnterBattle
    /// <summary>
    /// Shows nothing. Step 1 advances at once, so the guide exits as soon as its count runs out,
    /// and End_FirstEnterBattle changes state.
    /// </summary>
    void Layout_FirstEnterBattle(int _step)
    {
        OnClick_NextStep();
    }

    /// <summary>
    /// Runs at exit and moves the state machine to OPENNING.
    /// </summary>
    void End_FirstEnterBattle()
    {
        Singleton<StateTransform>.Instance.TransformState(StateManager.StateDefine.OPENNING);
    }
    #endregion

    #region PlaneHurtIntroduce
    /// <summary>
    /// Two steps in battle. Step 1 blocks input and hides the mask for two scaled seconds, then
    /// pauses the battle and rings the player's plane. Step 2 shows the movement limit. In both
    /// steps the dialog button only gets its listener 1.5 real seconds after the dialog appears.
    /// </summary>
    void Layout_PlaneHurtIntroduce(int _step)
    {
        // Each layout casts ui_data to its own class; the cast matches the class Init built for
        // this guide_type.
        UIGuidePlaneHurtIntroduce _data = ui_data as UIGuidePlaneHurtIntroduce;

        // Captured by the lambdas below, which assign and read the same variable, so the reclaim
        // sees the dialog created inside the timer.
        GameObject _dialog_obj = null;
        switch (_step)
        {
            case 1:
                // Both images stay hidden during the two-second lead-in.
                _data.image_guide_bg.gameObject.SetActive(false);
                _data.image_hurt_circle.gameObject.SetActive(false);
                // Input stays off until the timer below turns it back on.
                Singleton<InputManager>.Instance.SetDisable();
                StartWaitSecond(2, false, () =>
                    {
                        Singleton<InputManager>.Instance.SetEnable();
                        // Dark mask with its colliders enabled, because false is passed for
                        // _is_hideCollider.
                        SetGuideBg(_data.image_guide_bg, true, false);
                        // The battle stays paused through both steps; End_PlaneHurtIntroduce
                        // resumes it at exit.
                        Global.CurBattle.PauseGame(true, true);
                        _data.panel_introduce.gameObject.SetActive(true);
                        // The player's actor, its controller and its transform. The controller's
                        // limit rectangle decides which side the dialog goes on.
                        BattleHero _player_heroBh = Global.CurBattle.SelfActor;
                        BattleActorCtrl _base_ctrl = _player_heroBh.Controller as BattleActorCtrl;
                        Transform _player_tr = _player_heroBh.TransformAgent;
                        // Midpoint of the plane's allowed x range; a plane to the right of it gets
                        // the dialog on the left. For example, xMin -5 and width 10 give 0, so a
                        // plane at x 2 gets the left dialog.
                        float _center_limit_pos = _base_ctrl.RectLimitArea.xMin + _base_ctrl.RectLimitArea.width / 2;
                        string _text = CSVHelper.GetText(ETextType.Text_Guide_PlaneHurtIntroduce_01);
                        _dialog_obj = SetPanelDialog(_data.panel_dialog_01, _text, _player_tr.position.x > _center_limit_pos);
                        
                        // The plane's world position is mapped from the main game camera into the
                        // transitions UI camera, so the circle lands over it on screen.
                        Vector3 _tip_ui_pos = GameTool.CameraOnePosToCameraTwoPos(Global.MainCamera, Singleton<UIHandler>.Instance.UICamera_Transitions, _player_tr.position);
                        _data.image_hurt_circle.gameObject.SetActive(true);
                        _data.image_hurt_circle.transform.position = _tip_ui_pos;
                        RestTransformZToZero(_data.image_hurt_circle.transform);
                        // 315 is not a right angle and lies outside 91..269, so the arrow sits on
                        // the circle's top edge.
                        SetGuideArrow(_data.obj_arrow, _data.image_hurt_circle.transform, 315);

                        // Counted in real time, not scaled time. Until it finishes, the dialog
                        // button has no listener, so taps on it do nothing.
                        StartWaitSecond(1.5f, true, () =>
                            {
                                AddButtonListen(_data.button_dialog_01, () =>
                                    {
                                        // The dialog is reclaimed and the panel hidden before
                                        // advancing, so step 2 starts on a clear overlay.
                                        ReclaimPanelDialog(_dialog_obj);
                                        _data.panel_introduce.gameObject.SetActive(false);
                                        OnClick_NextStep();
                                    });
                            });
                    });
                break;
            case 2:
                SetGuideBg(_data.image_guide_bg, true, false);
                StartWaitSecond(0.2f, true, () =>
                {
                    _data.panel_move_limit.gameObject.SetActive(true);
                    string _text = CSVHelper.GetText(ETextType.Text_Guide_PlaneHurtIntroduce_02);
                    _dialog_obj = SetPanelDialog(_data.panel_dialog_02, _text, false);
                    // Default angle 0 puts the arrow on the frame's top edge.
                    SetGuideArrow(_data.obj_arrow, _data.image_kuang.transform);
                    StartWaitSecond(1.5f, true, () =>
                    {
                        AddButtonListen(_data.button_dialog_02, () =>
                        {
                            ReclaimPanelDialog(_dialog_obj);
                            _data.panel_move_limit.gameObject.SetActive(false);
                            OnClick_NextStep();
                        });
                    });
                });
                break;
        }
    }

    /// <summary>
    /// Resumes the battle paused in step 1. It runs from DoExit however the guide ends, including
    /// CloseGuide.
    /// </summary>
    public void End_PlaneHurtIntroduce()
    {
        Global.CurBattle.PauseGame(false, true);
    }
    #endregion

    #region BattleSceneIntroduce
    /// <summary>
    /// One timed step. After 30 scaled seconds it drops four items just past the right camera edge
    /// and attaches an introduction panel to each. Five seconds later it hides them and advances
    /// without a tap.
    /// </summary>
    void Layout_BattleSceneIntroduce(int _step)
    {
        UIGuideBattleSceneIntroduce _data = ui_data as UIGuideBattleSceneIntroduce;

        switch (_step)
        {
            case 1:
                // Scaled seconds, so the delay follows the battle's time scale.
                StartWaitSecond(30f, false, () =>
                    {
                        _data.panel_01.gameObject.SetActive(true);
                        // Base point at the camera's right x with y 0, and each offset is added to
                        // it. The second item, for example, starts at right x plus 4 and y 6.
                        Vector3 _player_right_top_vct = new Vector3(Global.Camera_Right_Up.x, 0);
                        Vector3[] _arr_vct_offsetStart = { new Vector3(0, 5), new Vector3(4, 6), new Vector3(8, 4.5f), new Vector3(5, 3) };
                        EDropItemType[] _arr_eDropItemType = { EDropItemType.itemBox, EDropItemType.fire, EDropItemType.invincible, EDropItemType.hp };

                        // The offset and panel arrays are indexed with the same i as the item
                        // types, so both need at least four entries.
                        for (int i = 0; i < _arr_eDropItemType.Length; i++)
                        {
                            //只有4种道具出现
                            Vector3 _offsetStart = _player_right_top_vct + _arr_vct_offsetStart[i];
                            GameObject _dropObj = GameTool.DropItem(
                                    _arr_eDropItemType[i],
                                    _offsetStart,
                                    true,
                                    null,
                                    DropItemComponent.EMoveType.Horizontal,
                                    true,
                                    3f,
                                    1);
                            // A failed drop is skipped, and its panel stays where it was.
                            if (_dropObj == null)
                            {
                                continue;
                            }
                            Transform _tfm = _data.arr_panel_introduce[i];
                            // The panel moves into the battle UI's effect layer, and
                            // UIFollowGoodsMove is given the main front UI camera, the game camera
                            // and the dropped item to follow.
                            _tfm.SetParent(SingletonUI<UIBattle>.Instance.Mono.transform_effect);
                            _tfm.localScale = Vector3.one;

                            UIFollowGoodsMove _mono_followGoods = _tfm.gameObject.AddComponent<UIFollowGoodsMove>();
                            _mono_followGoods.Open(Singleton<UIHandler>.Instance.UICamera_MainFront, Global.MainCamera, _dropObj.transform);
                        }
                        // Timed from the drops, not from a tap, so the guide advances on its own.
                        StartWaitSecond(5f, false, () =>
                        {
                            _data.panel_01.gameObject.SetActive(false);
                            OnClick_NextStep();
                        });
                    });
                break;
        }
    }
    #endregion

    #region Sheild
    /// <summary>
    /// Step 1 hides the defence button for 17.5 scaled seconds, then pauses the battle and points
    /// at a clone of it. Step 2 shows a second dialog and resumes the battle.
    /// </summary>
    void Layout_Sheild(int _step)
    {
        UIGuideSheild _data = ui_data as UIGuideSheild;

        GameObject _dialog_obj = null;
        switch (_step)
        {
            case 1:
                _data.image_guide_bg.gameObject.SetActive(false);
                // The real defence button stays hidden during the wait and is shown again just
                // before it is cloned.
                SingletonUI<UIBattle>.Instance.SetDefenceButtonActive(false);
                StartWaitSecond(17.5f, false, () =>
                    {
                        SetGuideBg(_data.image_guide_bg);
                        _data.panel_01.gameObject.SetActive(true);
                        // The battle stays paused until step 2 resumes it.
                        Global.CurBattle.PauseGame(true, true);
                        string _text = CSVHelper.GetText(ETextType.Text_Guide_Sheild_01);
                        _dialog_obj = SetPanelDialog(_data.panel_dialog_01, _text, true);
                        SingletonUI<UIBattle>.Instance.SetDefenceButtonActive(true);
                        // false means the real button's onClick is not invoked; the handler calls
                        // ClickDefense directly instead.
                        Button _button_defence = CloneBtn(SingletonUI<UIBattle>.Instance.Mono.button_defense, _data.node_btn_click, () =>
                            {
                                ReclaimPanelDialog(_dialog_obj);
                                _data.panel_01.gameObject.SetActive(false);
                                SingletonUI<UIBattle>.Instance.ClickDefense();
                                OnClick_NextStep();
                            }, false);
                        // Default angle 0 places the arrow above the cloned button.
                        SetGuideArrow(_data.obj_arrow, _button_defence.transform);
                    });
                break;
            case 2:
                SetGuideBg(_data.image_guide_bg);
                _data.panel_02.gameObject.SetActive(true);
                string _text02 = CSVHelper.GetText(ETextType.Text_Guide_Sheild_02);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_02, _text02, true);
                AddButtonListen(_data.button_dialog_01, () =>
                {
                    ReclaimPanelDialog(_dialog_obj);
                    _data.panel_02.gameObject.SetActive(false);
                    Global.CurBattle.PauseGame(false, true);
                    OnClick_NextStep();
                });

                // This step advances either on tap or after three real seconds, whichever comes
                // first; the battle is still paused here.
                StartWaitSecond(3, true, () =>
                    {
                        ReclaimPanelDialog(_dialog_obj);
                        _data.panel_02.gameObject.SetActive(false);
                        Global.CurBattle.PauseGame(false, true);
                        OnClick_NextStep();
                    });
                break;
        }
    }
    #endregion

    #region GetExplodeGun
    /// <summary>
    /// Step 1 reuses the new-item popup: its mask is recoloured as the guide mask and its confirm
    /// button is cloned. Step 2 points at the win screen's exit button. When the popup is not open,
    /// step 1 is skipped.
    /// </summary>
    void Layout_GetExplodeGun(int _step)
    {
        UIGuideGetExplodeGun _data = ui_data as UIGuideGetExplodeGun;

        switch (_step)
        {
            case 1:
                // Advancing and returning here lays out step 2 straight away.
                if (SingletonUI<UINewItemIntroduce>.Instance == null)
                {
                    OnClick_NextStep();
                    return;
                }
                // The popup's own mask is used instead of the guide's background.
                GameObject _mask_obj = SingletonUI<UINewItemIntroduce>.Instance.GetMaskObj();
                Image _iamge_mask = _mask_obj.GetComponent<Image>();
                _iamge_mask.color = GetMaskBgColor(true);
                // Clearing the material leaves only the plain guide tint on the popup's mask.
                _iamge_mask.material = null;
                string _text = CSVHelper.GetText(ETextType.Text_Guide_GetExplodeGun);
                _data.panel_new_weapon.gameObject.SetActive(true);
                SetPanelDialog(_data.panel_dialog_01, _text, false);
                // The confirm clone goes under node_bt_confirm; its tap calls ClickConfirm only if
                // the popup still exists.
                Button _button_confirm = GetCloneBtn(SingletonUI<UINewItemIntroduce>.Instance.Mono.button_confirm, _data.node_bt_confirm);
                // 90 places the arrow on the button's left edge.
                SetGuideArrow(_data.obj_arrow, _button_confirm.transform, 90);
                AddButtonListen(_button_confirm, () =>
                    {
                        if (SingletonUI<UINewItemIntroduce>.Instance != null)
                        {
                            SingletonUI<UINewItemIntroduce>.Instance.ClickConfirm();
                        }
                        // OnClick_NextStep lays out step 2 synchronously, so this panel is hidden
                        // after the exit panel has already been shown.
                        OnClick_NextStep();
                        _data.panel_new_weapon.gameObject.SetActive(false);
                    });
                break;
            case 2:
                _data.panel_exit_battle.gameObject.SetActive(true);
                // The win screen's exit button is cloned, and its tap calls ClickExit before
                // advancing.
                Button _button_exit = GetCloneBtn(SingletonUI<UIBattleWin>.Instance.Mono.button_exit, _data.node_bt_exit);
                SetGuideArrow(_data.obj_arrow, _button_exit.transform);
                AddButtonListen(_button_exit, () =>
                    {
                        SingletonUI<UIBattleWin>.Instance.ClickExit();
                        OnClick_NextStep();
                        _data.panel_exit_battle.gameObject.SetActive(false);
                    });
                break;
        }
    }
    #endregion

    #region WatchArmy
    /// <summary>
    /// Ten steps through the arsenal. The player opens the weapon screen, installs weapon 0 into
    /// slot 0, rotates it, selects and rotates the auto gun, closes the screen and starts normal
    /// level 1. Steps that follow an open or close wait for that UI's animation first.
    /// </summary>
    void Layout_WatchArsenal(int _step)
    {
        UIGuideWatchArsenal _data = ui_data as UIGuideWatchArsenal;
        GameObject _dialog_obj = null;
        switch (_step)
        {
            case 1:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_01.gameObject.SetActive(true);
                string _text = CSVHelper.GetText(ETextType.Text_Guide_Watch_Arsenal_01);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_01, _text, true);
                // Weapon button clone; its tap opens the equip UI through ClickWeapon.
                Button _button_weapon = GetCloneBtn(SingletonUI<UIWorldMain>.Instance.Mono.button_weapon, _data.node_btn_weapon);
                SetGuideArrow(_data.obj_arrow, _button_weapon.transform);
                AddButtonListen(_button_weapon, () =>
                    {
                        SingletonUI<UIWorldMain>.Instance.ClickWeapon();
                        ReclaimPanelDialog(_dialog_obj);
                        _data.panel_01.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                break;
            case 2:
                SetGuideBg(_data.image_guide_bg, true, false);
                // Waits for the equip UI's menu content to finish showing before building the
                // step.
                WaitUIPanelAni(SingletonUI<UIEquipMain>.Instance, UIBase.EN_UIANIWhen.ui_menu_content_show, () =>
                    {
                        _data.panel_02.gameObject.SetActive(true);
                        // The install panel stays hidden until the dialog is tapped.
                        _data.panel_instal_weapon_normal.gameObject.SetActive(false);

                        string _speek_text = CSVHelper.GetText(ETextType.Text_Guide_Watch_Arsenal_02);
                        _dialog_obj = SetPanelDialog(_data.panel_dialog_02, _speek_text, true);
                        AddButtonListen(_data.button_dialog_01, () =>
                            {
                                // Switches the mask to the default: dark, with its colliders off.
                                SetGuideBg(_data.image_guide_bg);
                                ReclaimPanelDialog(_dialog_obj);
                                _data.button_dialog_01.gameObject.SetActive(false);
                                _data.panel_instal_weapon_normal.gameObject.SetActive(true);

                                // Clone of equip entry 0 with colliders and, by default, UI
                                // components removed. It is the reference rect that the kuang
                                // image is fitted over.
                                Transform _equip_weapon_tr = GetCloneTranform(SingletonUI<UIEquipMain>.Instance.GetLibEquipTransformGuide(0), _data.panel_instal_weapon_normal, true);
                                _equip_weapon_tr.SetSiblingIndex(0);
                                RectTransform _image_weapon_kuang_rt = _data.image_install_weapon_kuang.GetComponent<RectTransform>();
                                SetSameRectTransformInfo(_image_weapon_kuang_rt, _equip_weapon_tr);

                                // The kuang image is handed to UIPlane as the guide weapon parent.
                                SingletonUI<UIPlane>.Instance.SetGuideWeaponParent(_data.image_install_weapon_kuang.gameObject);
                                Vector3 _arrow_new_vct = _equip_weapon_tr.position;
                                // Slot 0's world position is mapped from the main front camera
                                // into the transitions camera, where the guide's images live.
                                Vector3 _slot_new_vct = GameTool.CameraOnePosToCameraTwoPos(Singleton<UIHandler>.Instance.UICamera_MainFront, Singleton<UIHandler>.Instance.UICamera_Transitions, SingletonUI<UIPlane>.Instance.GetGuideSlot(0).transform.position);

                                _data.trans_install_weapon_arrow.position = _arrow_new_vct;
                                _data.image_install_weapon_slot.transform.position = _slot_new_vct;

                                // All three are flattened to local z 0 after being placed by world
                                // position.
                                RestTransformZToZero(_data.trans_install_weapon_arrow);
                                RestTransformZToZero(_data.image_install_weapon_kuang.transform);
                                RestTransformZToZero(_data.image_install_weapon_slot.transform);
                                // Loops the arrow from the item to the slot every 2 seconds.
                                Singleton<TweenManager>.Instance.ChangeTransform(EN_TransformTweenerType.Position, EN_TweenerPlayMode.Loop, _data.trans_install_weapon_arrow, _slot_new_vct, 2f, null);

                                if (SingletonUI<UIPlane>.Instance != null)
                                {
                                    // UIPlane runs the install-and-select interaction and calls
                                    // back when it is done; only then does the step advance.
                                    SingletonUI<UIPlane>.Instance.OpenGuide(UIPlane.EGuideOperationType.InstallAndSelect, () =>
                                        {
                                            _data.panel_02.gameObject.SetActive(false);
                                            OnClick_NextStep();
                                        });
                                }
                            }, true);
                    });
                break;
            case 3:
                SetGuideBg(_data.image_guide_bg, true, false);
                // Rotation stays off through steps 3 and 4 and is turned back on in step 5.
                SingletonUI<UIPlane>.Instance.SetGuideDisableRotate(true);
                _data.panel_03.gameObject.SetActive(true);
                string _speek_text_03 = CSVHelper.GetText(ETextType.Text_Guide_Watch_Arsenal_03);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_03, _speek_text_03, true);
                AddButtonListen(_data.button_dialog_02, () =>
                    {
                        ReclaimPanelDialog(_dialog_obj);
                        _data.panel_03.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                break;
            case 4:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_04.gameObject.SetActive(true);
                string _text_04 = CSVHelper.GetText(ETextType.Text_Guide_Watch_Arsenal_04);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_04, _text_04, true);
                AddButtonListen(_data.button_dialog_03, () =>
                    {
                        ReclaimPanelDialog(_dialog_obj);
                        _data.panel_04.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                break;
            case 5:
                SetGuideBg(_data.image_guide_bg, true, false);
                SingletonUI<UIPlane>.Instance.SetGuideDisableRotate(false);
                _data.panel_05.gameObject.SetActive(true);
                string _text_05 = CSVHelper.GetText(ETextType.Text_Guide_Public_Slider_ScreenRotate);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_05, _text_05, true);

                // The equip UI's weapon object. The range image is placed over it in transitions
                // camera space before the weapon is lifted into the panel.
                Transform _tfm_weapon = SingletonUI<UIPlane>.Instance.WeaponObj.transform;
                _data.image_rotate_weapon_range.transform.position = GameTool.CameraOnePosToCameraTwoPos(Singleton<UIHandler>.Instance.UICamera_MainFront, Singleton<UIHandler>.Instance.UICamera_Transitions, _tfm_weapon.position);
                _data.image_rotate_weapon_arrow.GetComponent<Animator>().Play("Up");
                // The real weapon and the finger motion are lifted into the panel at siblings 1
                // and 2.
                SetTransformParent(_tfm_weapon, _data.panel_05, 1);

                // Kept on the data object as well as being reparented.
                _data.tr_finger_motion = SingletonUI<UIPlane>.Instance.GuideFingerMotion.transform;
                SetTransformParent(_data.tr_finger_motion, _data.panel_05, 2);
                if (SingletonUI<UIPlane>.Instance != null)
                {
                    // The step waits for UIPlane's rotate guide to call back before advancing.
                    SingletonUI<UIPlane>.Instance.OpenGuide(UIPlane.EGuideOperationType.Rotate, () =>
                        {
                            _data.panel_05.gameObject.SetActive(false);
                            OnClick_NextStep();
                        }, 30, 60);
                }
                break;
            case 6:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_06.gameObject.SetActive(true);
                string _text_06 = CSVHelper.GetText(ETextType.Text_Guide_Watch_Arsenal_05);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_06, _text_06, true);
                AddButtonListen(_data.button_dialog_04, () =>
                    {
                        ReclaimPanelDialog(_dialog_obj);
                        _data.panel_06.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                break;
            case 7:
                SetGuideBg(_data.image_guide_bg);
                _data.panel_07.gameObject.SetActive(true);

                string _text_07 = CSVHelper.GetText(ETextType.Text_Guide_Public_Click_WeaponFree);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_07, _text_07, true);

                // The plane's auto gun, which step 8 reads again.
                GameObject _tfm_autoGun = SingletonUI<UIPlane>.Instance.AutoGunObj;
                // When there is no auto gun, the step logs and returns with no callback
                // registered, so the guide stays on this step.
                if (_tfm_autoGun == null)
                {
                    Debug.LogError("没有在飞机上面找到一把枪");
                    return;
                }
                Vector3 _tfm_autoGun_ui_position = GameTool.CameraOnePosToCameraTwoPos(Singleton<UIHandler>.Instance.UICamera_MainFront, Singleton<UIHandler>.Instance.UICamera_Transitions, _tfm_autoGun.transform.position);
                _data.panel_select_ag_screw_mask.transform.position = _tfm_autoGun_ui_position;

                // Local z is pushed to -3 after the mask is placed by world position.
                Vector3 _ui_local_position_select = _data.panel_select_ag_screw_mask.transform.localPosition;
                _ui_local_position_select.z = -3;
                _data.panel_select_ag_screw_mask.transform.localPosition = _ui_local_position_select;

                if (SingletonUI<UIPlane>.Instance != null)
                {
                    SingletonUI<UIPlane>.Instance.OpenGuide(UIPlane.EGuideOperationType.Select, () =>
                        {
                            ReclaimPanelDialog(_dialog_obj);
                            _data.panel_07.gameObject.SetActive(false);
                            OnClick_NextStep();
                        }, -1);
                }
                break;
            case 8:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_08.gameObject.SetActive(true);
                string _text_08 = CSVHelper.GetText(ETextType.Text_Guide_Public_Slider_ScreenRotate);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_08, _text_08, true);

                Transform _autoGun_tr = SingletonUI<UIPlane>.Instance.AutoGunObj.transform;
                // Auto gun at sibling 1 and finger motion at sibling 3 inside panel 08.
                SetTransformParent(_autoGun_tr, _data.panel_08, 1);

                Transform _finger_motion_tr = SingletonUI<UIPlane>.Instance.GuideFingerMotion.transform;
                SetTransformParent(_finger_motion_tr, _data.panel_08, 3);

                _data.image_rotate_autoGun_range.transform.position = GameTool.CameraOnePosToCameraTwoPos(Singleton<UIHandler>.Instance.UICamera_MainFront, Singleton<UIHandler>.Instance.UICamera_Transitions, _autoGun_tr.position);
                _data.image_rotate_autoGun_arrow.GetComponent<Animator>().Play("Up");
                if (SingletonUI<UIPlane>.Instance != null)
                {
                    SingletonUI<UIPlane>.Instance.OpenGuide(UIPlane.EGuideOperationType.Rotate, () =>
                        {
                            _data.panel_08.gameObject.SetActive(false);
                            OnClick_NextStep();
                        }, 30, 60);
                }
                break;
            case 9:
                SetGuideBg(_data.image_guide_bg, true, false);
                StartWaitSecond(0.3f, false, () =>
                    {
                        _data.panel_09.gameObject.SetActive(true);
                        // Close button clone, with arrow angle 180 placing the arrow below it.
                        Button _button_close_equiap = GetCloneBtn(SingletonUI<UIEquipMain>.Instance.Mono.button_close, _data.node_btn_closeEquip);
                        SetGuideArrow(_data.obj_arrow, _button_close_equiap.transform, 180);
                        AddButtonListen(_button_close_equiap, () =>
                            {
                                // Stored before ClickClose so that step 10 can wait for this UI's
                                // close animation.
                                ui_base = SingletonUI<UIEquipMain>.Instance;
                                SingletonUI<UIEquipMain>.Instance.ClickClose();
                                ReclaimPanelDialog(_dialog_obj);
                                _data.panel_09.gameObject.SetActive(false);
                                OnClick_NextStep();
                            });
                    });
                break;
            case 10:
                SetGuideBg(_data.image_guide_bg, true, false);
                // Waits for ui_base, set in step 9, to finish closing.
                WaitUIPanelAni(ui_base, UIBase.EN_UIANIWhen.ui_close, () =>
                    {
                        _data.panel_10.gameObject.SetActive(true);
                        // UIPlane's colliders are switched on before the battle button is offered.
                        SingletonUI<UIPlane>.Instance.SetColliderActive(true);
                        string _text_10 = CSVHelper.GetText(ETextType.Text_Guide_Watch_Arsenal_06);
                        _dialog_obj = SetPanelDialog(_data.panel_dialog_09, _text_10, true);
                        Button _button_battle = GetCloneBtn(SingletonUI<UIWorldMain>.Instance.Mono.button_battle, _data.node_btn_battle);
                        SetGuideArrow(_data.obj_arrow, _button_battle.transform);
                        AddButtonListen(_button_battle, () =>
                            {
                                // Starts normal level 1 before the dialog is reclaimed and the
                                // guide advances.
                                EnterNormalBattleLevel(1);
                                ReclaimPanelDialog(_dialog_obj);
                                _data.panel_10.gameObject.SetActive(false);
                                OnClick_NextStep();
                            });
                    });
                break;
        }
    }
    #endregion

    #region GetGem
    /// <summary>
    /// With is_one_step, the same single layout runs whatever the step number: a dialog and the
    /// exit button. Otherwise step 1 reuses the new-item popup as GetExplodeGun does, and step 2
    /// points at the exit button.
    /// </summary>
    void Layout_GetGem(int _step)
    {
        UIGuideGetGem _data = ui_data as UIGuideGetGem;
        if (_data.is_one_step)
        {
            _data.panel_dialog_01.gameObject.SetActive(true);
            _data.panel_exit_battle.gameObject.SetActive(true);
            // The tip text depends on the level just played; see GetGemTips.
            string _text = GetGemTips();
            SetPanelDialog(_data.panel_dialog_02, _text, false);
            Button _button_exit = GetCloneBtn(SingletonUI<UIBattleWin>.Instance.Mono.button_exit, _data.node_bt_exit);
            SetGuideArrow(_data.obj_arrow, _button_exit.transform);
            AddButtonListen(_button_exit, () =>
                {
                    SingletonUI<UIBattleWin>.Instance.ClickExit();
                    _data.panel_exit_battle.gameObject.SetActive(false);
                    OnClick_NextStep();
                });
        }
        else
        {
            switch (_step)
            {
                case 1:
                    if (SingletonUI<UINewItemIntroduce>.Instance == null)
                    {
                        OnClick_NextStep();
                        return;
                    }
                    // Same popup takeover as GetExplodeGun step 1, with the gem tip in place of
                    // the weapon text.
                    GameObject _mask_obj = SingletonUI<UINewItemIntroduce>.Instance.GetMaskObj();
                    Image _iamge_mask = _mask_obj.GetComponent<Image>();
                    _iamge_mask.color = GetMaskBgColor(true);
                    _iamge_mask.material = null;
                    string _text = GetGemTips();
                    _data.panel_new_weapon.gameObject.SetActive(true);
                    SetPanelDialog(_data.panel_dialog_01, _text, false);
                    Button _button_confirm = GetCloneBtn(SingletonUI<UINewItemIntroduce>.Instance.Mono.button_confirm, _data.node_bt_confirm);
                    SetGuideArrow(_data.obj_arrow, _button_confirm.transform, 90);
                    AddButtonListen(_button_confirm, () =>
                        {
                            if (SingletonUI<UINewItemIntroduce>.Instance != null)
                            {
                                SingletonUI<UINewItemIntroduce>.Instance.ClickConfirm();
                            }
                            OnClick_NextStep();
                            _data.panel_new_weapon.gameObject.SetActive(false);
                        });
                    break;
                case 2:
                    _data.panel_exit_battle.gameObject.SetActive(true);
                    Button _button_exit = GetCloneBtn(SingletonUI<UIBattleWin>.Instance.Mono.button_exit, _data.node_bt_exit);
                    SetGuideArrow(_data.obj_arrow, _button_exit.transform);
                    AddButtonListen(_button_exit, () =>
                        {
                            SingletonUI<UIBattleWin>.Instance.ClickExit();
                            _data.panel_exit_battle.gameObject.SetActive(false);
                            OnClick_NextStep();
                        });
                    break;
            }
        }
    }

    /// <summary>
    /// Picks the tip by TempBattleLevelID: 5 gives GetGem_02, 6 gives GetGem_03, and 2 or any other
    /// id gives GetGem_01.
    /// </summary>
    string GetGemTips()
    {
        string _text = string.Empty;
        ETextType _curType = ETextType.Text_Guide_GetGem_01;
        switch (Singleton<LevelDataManager>.Instance.TempBattleLevelID)
        {
            case 2:
                _curType = ETextType.Text_Guide_GetGem_01;
                break;
            case 5:
                _curType = ETextType.Text_Guide_GetGem_02;
                break;
            case 6:
                _curType = ETextType.Text_Guide_GetGem_03;
                break;
            default:
                _curType = ETextType.Text_Guide_GetGem_01;
                break;
        }
        _text = CSVHelper.GetText(_curType);
        return _text;
    }
    #endregion

    #region InlayGem
    /// <summary>
    /// Thirteen steps: open the weapon screen, select weapon 0, unfold and explain property row 1,
    /// inlay the first gem, close the screen, rotate all guns, run UIPlane's rotate guide and start
    /// normal level 2. Rows moved into the guide are recorded on the data object so End_InlayGem
    /// can put them back.
    /// </summary>
    void Layout_InlayGem(int _step)
    {
        UIGuideInlayGem _data = ui_data as UIGuideInlayGem;
        GameObject _dialog_obj = null;
        switch (_step)
        {
            case 1:
                // Every InlayGem step passes false here, so the mask's colliders stay on
                // throughout this guide.
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_01.gameObject.SetActive(true);
                string _text = CSVHelper.GetText(ETextType.Text_Guide_InlayGem_01);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_01, _text, true);
                Button _button_weapon = GetCloneBtn(SingletonUI<UIWorldMain>.Instance.Mono.button_weapon, _data.node_btn_weapon);
                SetGuideArrow(_data.obj_arrow, _button_weapon.transform);
                AddButtonListen(_button_weapon, () =>
                {
                    SingletonUI<UIWorldMain>.Instance.ClickWeapon();
                    ReclaimPanelDialog(_dialog_obj);
                    _data.panel_01.gameObject.SetActive(false);
                    OnClick_NextStep();
                });
                break;
            case 2:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UIEquipMain>.Instance, UIBase.EN_UIANIWhen.ui_menu_content_show, () =>
                    {
                        _data.panel_02.gameObject.SetActive(true);
                        // Equip entry 0 is cloned as a reference rect, and the selection kuang is
                        // fitted over it.
                        Transform _equip_weapon_tr = GetCloneTranform(SingletonUI<UIEquipMain>.Instance.GetLibEquipTransformGuide(0), _data.panel_02, true);
                        _equip_weapon_tr.SetAsFirstSibling();
                        RectTransform _image_weapon_kuang_rt = _data.image_first_select_weapon_kuang.GetComponent<RectTransform>();
                        SetSameRectTransformInfo(_image_weapon_kuang_rt, _equip_weapon_tr);
                        SetGuideArrow(_data.obj_arrow, _image_weapon_kuang_rt);
                        AddButtonListen(_data.button_select_weapon_kuang, () =>
                            {
                                // The kuang's tap calls GuideClickEquip(0) on the real equip UI.
                                SingletonUI<UIEquipMain>.Instance.GuideClickEquip(0);
                                _data.panel_02.gameObject.SetActive(false);
                                OnClick_NextStep();
                            });
                    });
                break;
            case 3:
                SetGuideBg(_data.image_guide_bg, true, false);
                // Waits for the equip UI's second panel to finish showing.
                WaitUIPanelAni(SingletonUI<UIEquipMain>.Instance, UIBase.EN_UIANIWhen.ui_second_panel_show, () =>
                    {
                        _data.panel_03.gameObject.SetActive(true);
                        // The normal sub-panel stays hidden until the dialog is tapped.
                        _data.panel_3_normal.gameObject.SetActive(false);
                        string _text_03 = CSVHelper.GetText(ETextType.Text_Guide_InlayGem_02);
                        _dialog_obj = SetPanelDialog(_data.panel_dialog_02, _text_03, true);
                        AddButtonListen(_data.button_dialog_01, () =>
                            {
                                ReclaimPanelDialog(_dialog_obj);
                                _data.panel_3_normal.gameObject.SetActive(true);
                                // UI components are kept (false), so this is a visible copy of the
                                // attribute button placed under the open button.
                                Transform _btn_chuan_tr = GetCloneTranform(SingletonUI<UIEquipMain>.Instance.Mono.button_panel_attribute.transform, _data.node_btn_open_unflod, true, false);
                                _btn_chuan_tr.SetAsFirstSibling();
                                SetSameRectTransformInfo(_data.button_open_unflod.transform, _btn_chuan_tr);
                                SetGuideArrow(_data.obj_arrow, _data.button_open_unflod.transform);
                                AddButtonListen(_data.button_open_unflod, () =>
                                    {
                                        // The open button forwards to ClickFold on the real equip
                                        // UI.
                                        SingletonUI<UIEquipMain>.Instance.ClickFold();
                                        _data.panel_03.gameObject.SetActive(false);
                                        OnClick_NextStep();
                                    });
                            });
                    });
                break;
            case 4:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UIEquipMain>.Instance, UIBase.EN_UIANIWhen.ui_third_panel_show, () =>
                    {
                        _data.panel_04.gameObject.SetActive(true);
                        // Row 1 of the property list; GetWeaponProTransform returns null outside
                        // 0..4.
                        int _index = 1;
                        _data.tr_weaponPro = GetWeaponProTransform(_index);
                        _data.tr_weaponPro_introText = GetWeaponProIntroTextTransform(_index);
                        // The original parents and local positions are saved before the move,
                        // because both the dialog tap and End_InlayGem restore from them.
                        _data.tr_weaponPro_parent = _data.tr_weaponPro.parent;
                        _data.tr_weaponPro_introText_parent = _data.tr_weaponPro_introText.parent;
                        _data.vct_weaponPro = _data.tr_weaponPro.localPosition;
                        _data.vct_weaponPro_introText = _data.tr_weaponPro_introText.localPosition;
                        // The row goes to sibling 1 and its text to sibling 2 inside the property
                        // panel, above the mask.
                        SetTransformParent(_data.tr_weaponPro, _data.panel_4_property, 1);
                        SetTransformParent(_data.tr_weaponPro_introText, _data.panel_4_property, 2);

                        // The kuang image keeps its x and takes the row's local y.
                        Vector2 _new_pos = _data.image_panel_4_kuang.transform.localPosition;
                        _new_pos.y = _data.tr_weaponPro.localPosition.y;
                        _data.image_panel_4_kuang.transform.localPosition = _new_pos;

                        _data.button_close_unflod.gameObject.SetActive(false);
                        string _text_04 = CSVHelper.GetText(ETextType.Text_Guide_InlayGem_03);
                        _dialog_obj = SetPanelDialog(_data.panel_dialog_03, _text_04, true);
                        AddButtonListen(_data.button_dialog_02, () =>
                            {
                                ReclaimPanelDialog(_dialog_obj);
                                _data.image_panel_4_kuang.gameObject.SetActive(false);
                                // Restored at siblings 1 and 3 of their saved parents, at the
                                // saved local positions.
                                SetTransformParent(_data.tr_weaponPro, _data.tr_weaponPro_parent, 1, _data.vct_weaponPro);
                                SetTransformParent(_data.tr_weaponPro_introText, _data.tr_weaponPro_introText_parent, 3, _data.vct_weaponPro_introText);
                                // This time the parent of the attribute button is cloned, still
                                // visible, under the close node.
                                Transform _btn_isac_tr = GetCloneTranform(SingletonUI<UIEquipMain>.Instance.Mono.button_panel_attribute.transform.parent, _data.node_btn_close_unflod, true, false);
                                _btn_isac_tr.SetAsFirstSibling();
                                SetSameRectTransformInfo(_data.button_close_unflod.transform, _btn_isac_tr);
                                _data.button_close_unflod.gameObject.SetActive(true);
                                SetGuideArrow(_data.obj_arrow, _data.button_close_unflod.transform);
                                AddButtonListen(_data.button_close_unflod, () =>
                                    {
                                        // ClickFold again; step 5 then waits for the third panel
                                        // to hide.
                                        SingletonUI<UIEquipMain>.Instance.ClickFold();
                                        _data.panel_04.gameObject.SetActive(false);
                                        OnClick_NextStep();
                                    });
                            });
                    });
                break;
            case 5:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UIEquipMain>.Instance, UIBase.EN_UIANIWhen.ui_third_panel_hide, () =>
                {
                    _data.panel_05.gameObject.SetActive(true);
                    string _text_05 = CSVHelper.GetText(ETextType.Text_Guide_InlayGem_04);
                    _dialog_obj = SetPanelDialog(_data.panel_dialog_04, _text_05, true);
                    // The button of gem slot 0 in the inlay list is cloned.
                    Button _bt_gem = GetCloneBtn(SingletonUI<UIEquipMain>.Instance.Mono.inlay_gem_mono.array_lib_gem[0].button_gem, _data.node_btn_gem);
                    SetGuideArrow(_data.obj_arrow, _bt_gem.transform);
                    AddButtonListen(_bt_gem, () =>
                        {
                            SingletonUI<UIEquipMain>.Instance.GuideClickGemSlot();
                            ReclaimPanelDialog(_dialog_obj);
                            _data.panel_05.gameObject.SetActive(false);
                            OnClick_NextStep();
                        });
                });
                break;
            case 6:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UIGemPopup>.Instance, UIBase.EN_UIANIWhen.ui_menu_content_show, () =>
                {
                    _data.panel_06.gameObject.SetActive(true);
                    // GuideGetGem(0) gives the first gem entry in the popup, and its clone is the
                    // rect the kuang button is fitted over.
                    Transform _equip_weapon_tr = SingletonUI<UIGemPopup>.Instance.GuideGetGem(0);
                    Transform _clone_equip_weapon_tr = GetCloneTranform(_equip_weapon_tr, _data.panel_06, true);
                    _clone_equip_weapon_tr.SetAsFirstSibling();
                    SetSameRectTransformInfo(_data.button_gem_kuang.transform, _clone_equip_weapon_tr);
                    SetGuideArrow(_data.obj_arrow, _data.button_gem_kuang.transform);
                    AddButtonListen(_data.button_gem_kuang, () =>
                        {
                            SingletonUI<UIGemPopup>.Instance.GuideClickGem(0);
                            _data.panel_06.gameObject.SetActive(false);
                            OnClick_NextStep();
                        });
                });
                break;
            case 7:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_07.gameObject.SetActive(true);
                Button _btn_confirm = GetCloneBtn(SingletonUI<UIGemPopup>.Instance.Mono.button_inlay_confirm, _data.node_btn_inlayGem_confirm);
                SetGuideArrow(_data.obj_arrow, _btn_confirm.transform);
                AddButtonListen(_btn_confirm, () =>
                    {
                        SingletonUI<UIGemPopup>.Instance.ClickConfirmInlay();
                        _data.panel_07.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                break;
            case 8:
                // Waits for the equip UI's ui_number_add_effect point before the dialog appears.
                WaitUIPanelAni(SingletonUI<UIEquipMain>.Instance, UIBase.EN_UIANIWhen.ui_number_add_effect, () =>
                    {
                        SetGuideBg(_data.image_guide_bg, true, false);
                        _data.panel_08.gameObject.SetActive(true);
                        string _text_08 = CSVHelper.GetText(ETextType.Text_Guide_InlayGem_05);
                        _dialog_obj = SetPanelDialog(_data.panel_dialog_05, _text_08, true);
                        AddButtonListen(_data.button_dialog_03, () =>
                            {
                                ReclaimPanelDialog(_dialog_obj);
                                _data.panel_08.gameObject.SetActive(false);
                                OnClick_NextStep();
                            });
                    });
                break;
            case 9:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_09.gameObject.SetActive(true);
                int _index = 1;
                // Reuses row 1 with the parent and position saved in step 4, so this step relies
                // on step 4 having run in the same guide.
                _data.tr_weaponPro = GetWeaponProTransform(_index);
                _data.tr_weaponPro.SetParent(_data.panel_09);
                RestTransformZToZero(_data.tr_weaponPro);
                _data.tr_weaponPro.SetSiblingIndex(0);
                string _text_09 = CSVHelper.GetText(ETextType.Text_Guide_InlayGem_06);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_06, _text_09, true);

                Transform _equip_preview_tr = SingletonUI<UIEquipMain>.Instance.GuideGetPreviewTransform();
                // A visible clone of the equip preview is added under node_panel_preview.
                GetCloneTranform(_equip_preview_tr, _data.node_panel_preview, true, false);

                Button _button_close_equiap = GetCloneBtn(SingletonUI<UIEquipMain>.Instance.Mono.button_close, _data.node_btn_closeEquip);
                SetGuideArrow(_data.obj_arrow, _button_close_equiap.transform, 180);
                AddButtonListen(_button_close_equiap, () =>
                    {
                        ui_base = SingletonUI<UIEquipMain>.Instance;
                        // ui_base is stored before ClickClose for step 10's close wait.
                        SingletonUI<UIEquipMain>.Instance.ClickClose();
                        ReclaimPanelDialog(_dialog_obj);
                        // Row 1 goes back to its saved parent and local position at sibling 1.
                        _data.tr_weaponPro.SetParent(_data.tr_weaponPro_parent);
                        _data.tr_weaponPro.localPosition = _data.vct_weaponPro;
                        _data.tr_weaponPro.SetSiblingIndex(1);
                        _data.panel_09.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                break;
            case 10:
                WaitUIPanelAni(ui_base, UIBase.EN_UIANIWhen.ui_close, () =>
                    {
                        SetGuideBg(_data.image_guide_bg, true, false);
                        _data.panel_10.gameObject.SetActive(true);
                        string _text_10 = CSVHelper.GetText(ETextType.Text_Guide_InlayGem_07);
                        _dialog_obj = SetPanelDialog(_data.panel_dialog_07, _text_10, true);
                        AddButtonListen(_data.button_dialog_04, () =>
                            {
                                ReclaimPanelDialog(_dialog_obj);
                                _data.panel_10.gameObject.SetActive(false);
                                OnClick_NextStep();
                            });
                    });
                break;
            case 11:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_11.gameObject.SetActive(true);
                Button _button_rotateAllGun = GetCloneBtn(SingletonUI<UIWorldMain>.Instance.Mono.button_rotate_all_gun, _data.node_btn_rotate_allWeapon);
                // 180 places the arrow under the button.
                SetGuideArrow(_data.obj_arrow, _button_rotateAllGun.transform, 180);
                AddButtonListen(_button_rotateAllGun, () =>
                    {
                        // ClickRotateAllWeapon runs on the world UI before step 12's rotate guide.
                        SingletonUI<UIWorldMain>.Instance.ClickRotateAllWeapon();
                        _data.panel_11.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                break;
            case 12:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_12.gameObject.SetActive(true);
                // Plays the arrow's Down animation state before UIPlane's rotate guide starts.
                _data.image_rotate_arrow.GetComponent<Animator>().Play("Down");
                if (SingletonUI<UIPlane>.Instance != null)
                {
                    SingletonUI<UIPlane>.Instance.OpenGuide(UIPlane.EGuideOperationType.Rotate, () =>
                        {
                            _data.panel_12.gameObject.SetActive(false);
                            OnClick_NextStep();
                        }, 310, 315);
                }
                break;
            case 13:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_13.gameObject.SetActive(true);
                // UIPlane's colliders are switched on before the battle button is offered.
                SingletonUI<UIPlane>.Instance.SetColliderActive(true);
                string _text_13 = CSVHelper.GetText(ETextType.Text_Guide_InlayGem_08);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_10, _text_13, true);
                Button _button_battle = GetCloneBtn(SingletonUI<UIWorldMain>.Instance.Mono.button_battle, _data.node_btn_battle);
                SetGuideArrow(_data.obj_arrow, _button_battle.transform);
                AddButtonListen(_button_battle, () =>
                    {
                        // Starts normal level 2.
                        EnterNormalBattleLevel(2);
                        ReclaimPanelDialog(_dialog_obj);
                        _data.panel_13.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                break;
        }
    }

    /// <summary>
    /// Runs at exit and puts property row 1 and its text back under their saved parents and
    /// positions, whichever step the guide ended on. A field that step 4 never set is null and is
    /// skipped.
    /// </summary>
    void End_InlayGem()
    {
        UIGuideInlayGem _data = ui_data as UIGuideInlayGem;
        if (_data.tr_weaponPro != null)
        {
            SetTransformParent(_data.tr_weaponPro, _data.tr_weaponPro_parent, 1, _data.vct_weaponPro);
        }
        if (_data.tr_weaponPro_introText != null)
        {
            SetTransformParent(_data.tr_weaponPro_introText, _data.tr_weaponPro_introText_parent, 3, _data.vct_weaponPro_introText);
        }
    }
    #endregion

    #region BattleResultExit
    /// <summary>
    /// Single step on the win screen: an optional dialog, shown when is_need_dialog is set, and the
    /// cloned exit button.
    /// </summary>
    void Layout_BattleResultExit(int _step)
    {
        UIGuideBattleResultExit _data = ui_data as UIGuideBattleResultExit;

        switch (_step)
        {
            case 1:
                if (_data.is_need_dialog)
                {
                    SetPanelDialog(_data.panel_dialog_01, GetBattleResultExitTalk(), false);
                }
                // Clone of the win screen's exit button, with the arrow above it.
                Button _button_exit = GetCloneBtn(SingletonUI<UIBattleWin>.Instance.Mono.button_exit, _data.node_bt_exit);
                SetGuideArrow(_data.obj_arrow, _button_exit.transform);
                AddButtonListen(_button_exit, () =>
                    {
                        SingletonUI<UIBattleWin>.Instance.ClickExit();
                        OnClick_NextStep();
                    });
                break;
        }
    }

    string GetBattleResultExitTalk()
    {
        return CSVHelper.GetText(ETextType.Text_Guide_FightDesertBoss);
    }
    #endregion

    #region BattleResultBack
    /// <summary>
    /// Single step: a clone of the next-level button whose click runs the real button's handlers
    /// first, then clears DataCenter.IsClickNextLevel and advances.
    /// </summary>
    void Layout_BattleResultBack(int _step)
    {
        UIGuideBattleResultBack _data = ui_data as UIGuideBattleResultBack;

        switch (_step)
        {
            case 1:
                Button _button_next = CloneBtn(SingletonUI<UIBattleWin>.Instance.Mono.button_next_level, _data.node_bt_exit, () =>
                    {
                        // Cleared after the real handlers have run, because CloneBtn invokes
                        // onClick before this action.
                        Singleton<DataCenter>.Instance.IsClickNextLevel = false;
                        OnClick_NextStep();
                    }, true);
                SetGuideArrow(_data.obj_arrow, _button_next.transform);
                break;
        }
    }
    #endregion

    #region IntensifyWeapon
    /// <summary>
    /// Nine steps: open the weapon screen, select weapon 0, open the intensify menu and press its
    /// button, close the screen, then select the auto gun, rotate it and finish with a dialog.
    /// </summary>
    void Layout_IntensifyWeapon(int _step)
    {
        UIGuideIntensifyWeapon _data = ui_data as UIGuideIntensifyWeapon;
        GameObject _dialog_obj = null;
        switch (_step)
        {
            case 1:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_01.gameObject.SetActive(true);
                string _text = CSVHelper.GetText(ETextType.Text_Guide_IntensifyWeapon_01);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_01, _text, true);
                Button _button_weapon = GetCloneBtn(SingletonUI<UIWorldMain>.Instance.Mono.button_weapon, _data.node_btn_weapon);
                SetGuideArrow(_data.obj_arrow, _button_weapon.transform);
                AddButtonListen(_button_weapon, () =>
                    {
                        ReclaimPanelDialog(_dialog_obj);
                        SingletonUI<UIWorldMain>.Instance.ClickWeapon();
                        _data.panel_01.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                break;
            case 2:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UIEquipMain>.Instance, UIBase.EN_UIANIWhen.ui_menu_content_show, () =>
                {
                    _data.panel_02.gameObject.SetActive(true);
                    // Same clone-and-fit pattern as InlayGem step 2, fitting image_equip_kuang
                    // over equip entry 0.
                    Transform _equip_weapon_tr = GetCloneTranform(SingletonUI<UIEquipMain>.Instance.GetLibEquipTransformGuide(0), _data.panel_02, true);
                    _equip_weapon_tr.SetSiblingIndex(0);
                    RectTransform _image_weapon_kuang_rt = _data.image_equip_kuang.GetComponent<RectTransform>();
                    SetSameRectTransformInfo(_image_weapon_kuang_rt, _equip_weapon_tr);
                    SetGuideArrow(_data.obj_arrow, _image_weapon_kuang_rt);
                    AddButtonListen(_data.button_select_weapon_kuang, () =>
                    {
                        SingletonUI<UIEquipMain>.Instance.GuideClickEquip(0);
                        _data.panel_02.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                });
                break;
            case 3:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UIEquipMain>.Instance, UIBase.EN_UIANIWhen.ui_second_panel_show, () =>
                    {
                        _data.panel_03.gameObject.SetActive(true);
                        // The equip UI's intensify button is cloned; step 4 then clones the button
                        // inside intensify_mono.
                        Button _button_intensify = GetCloneBtn(SingletonUI<UIEquipMain>.Instance.Mono.button_intensify, _data.node_btn_click_intensify);
                        SetGuideArrow(_data.obj_arrow, _button_intensify.transform);
                        AddButtonListen(_button_intensify, () =>
                        {
                            SingletonUI<UIEquipMain>.Instance.ClickIntensify();
                            _data.panel_03.gameObject.SetActive(false);
                            OnClick_NextStep();
                        });
                    });
                break;
            case 4:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_04.gameObject.SetActive(true);
                string _text_04 = CSVHelper.GetText(ETextType.Text_Guide_IntensifyWeapon_02);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_02, _text_04, true);
                // The intensify_mono button clone forwards to ClickChildMenuIntensify.
                Button _button_intensify_perform = GetCloneBtn(SingletonUI<UIEquipMain>.Instance.Mono.intensify_mono.button_intensify, _data.node_btn_intensify);
                SetGuideArrow(_data.obj_arrow, _button_intensify_perform.transform);
                AddButtonListen(_button_intensify_perform, () =>
                    {
                        SingletonUI<UIEquipMain>.Instance.ClickChildMenuIntensify();
                        ReclaimPanelDialog(_dialog_obj);
                        _data.panel_04.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                break;
            case 5:
                SetGuideBg(_data.image_guide_bg, true, false);
                // Waits for the equip UI's ui_number_add_effect point before offering the close
                // button.
                WaitUIPanelAni(SingletonUI<UIEquipMain>.Instance, UIBase.EN_UIANIWhen.ui_number_add_effect, () =>
                    {
                        _data.panel_05.gameObject.SetActive(true);
                        Button _button_close = GetCloneBtn(SingletonUI<UIEquipMain>.Instance.Mono.button_close, _data.node_btn_close);
                        SetGuideArrow(_data.obj_arrow, _button_close.transform, 180);
                        AddButtonListen(_button_close, () =>
                        {
                            // Stored before ClickClose so that step 6 can wait for the close
                            // animation.
                            ui_base = SingletonUI<UIEquipMain>.Instance;
                            SingletonUI<UIEquipMain>.Instance.ClickClose();
                            _data.panel_05.gameObject.SetActive(false);
                            OnClick_NextStep();
                        });
                    });
                break;
            case 6:
                WaitUIPanelAni(ui_base, UIBase.EN_UIANIWhen.ui_close, () =>
                    {
                        SetGuideBg(_data.image_guide_bg, true, false);
                        _data.panel_06.gameObject.SetActive(true);
                        string _text_06 = CSVHelper.GetText(ETextType.Text_Guide_IntensifyWeapon_03);
                        _dialog_obj = SetPanelDialog(_data.panel_dialog_03, _text_06, true);
                        AddButtonListen(_data.button_dialog_01, () =>
                            {
                                ReclaimPanelDialog(_dialog_obj);
                                _data.panel_06.gameObject.SetActive(false);
                                OnClick_NextStep();
                            });
                    });
                break;
            case 7:
                SetGuideBg(_data.image_guide_bg, true, false);
                if (SingletonUI<UIPlane>.Instance != null)
                {
                    // The select interaction starts right away. Its callback reclaims whatever
                    // dialog the delayed block below has created by the time it fires.
                    SingletonUI<UIPlane>.Instance.OpenGuide(UIPlane.EGuideOperationType.Select, () =>
                        {
                            ReclaimPanelDialog(_dialog_obj);
                            _data.panel_07.gameObject.SetActive(false);
                            OnClick_NextStep();
                        }, -1);
                }
                StartWaitSecond(0.3f, false, () =>
                {
                    // Dark mask with its colliders now switched off, unlike the call at the top of
                    // this step.
                    SetGuideBg(_data.image_guide_bg, true, true);
                    _data.panel_07.gameObject.SetActive(true);
                    string _text_07 = CSVHelper.GetText(ETextType.Text_Guide_Public_Click_WeaponFree);
                    _dialog_obj = SetPanelDialog(_data.panel_dialog_04, _text_07, true);

                    GameObject _tfm_autoGun = SingletonUI<UIPlane>.Instance.AutoGunObj;
                    if (_tfm_autoGun == null)
                    {
                        Debug.LogError("没有在飞机上面找到一把枪");
                        return;
                    }
                    Vector3 _tfm_autoGun_ui_position = GameTool.CameraOnePosToCameraTwoPos(Singleton<UIHandler>.Instance.UICamera_MainFront, Singleton<UIHandler>.Instance.UICamera_Transitions, _tfm_autoGun.transform.position);
                    _data.panel_select_ag_screw_mask.transform.position = _tfm_autoGun_ui_position;

                    Vector3 _ui_local_position_select = _data.panel_select_ag_screw_mask.transform.localPosition;
                    _ui_local_position_select.z = -3;
                    _data.panel_select_ag_screw_mask.transform.localPosition = _ui_local_position_select;
                });
                break;
            case 8:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_08.gameObject.SetActive(true);
                string _text_08 = CSVHelper.GetText(ETextType.Text_Guide_Public_Slider_ScreenRotate);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_05, _text_08, true);

                // Auto gun at sibling 1 and finger motion at sibling 3 in panel 08, as in
                // WatchArsenal step 8.
                Transform _autoGun_tr = SingletonUI<UIPlane>.Instance.AutoGunObj.transform;
                SetTransformParent(_autoGun_tr, _data.panel_08, 1);

                Transform _finger_motion_tr = SingletonUI<UIPlane>.Instance.GuideFingerMotion.transform;
                SetTransformParent(_finger_motion_tr, _data.panel_08, 3);

                _data.image_rotate_autoGun_range.transform.position = GameTool.CameraOnePosToCameraTwoPos(Singleton<UIHandler>.Instance.UICamera_MainFront, Singleton<UIHandler>.Instance.UICamera_Transitions, _autoGun_tr.position);
                _data.image_rotate_autoGun_arrow.GetComponent<Animator>().Play("Up");
                if (SingletonUI<UIPlane>.Instance != null)
                {
                    SingletonUI<UIPlane>.Instance.OpenGuide(UIPlane.EGuideOperationType.Rotate, () =>
                        {
                            _data.panel_08.gameObject.SetActive(false);
                            OnClick_NextStep();
                        }, -10, 20);
                }
                break;
            case 9:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_09.gameObject.SetActive(true);
                SingletonUI<UIPlane>.Instance.SetColliderActive(true);
                string _text_09 = CSVHelper.GetText(ETextType.Text_Guide_IntensifyWeapon_04);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_06, _text_09, true);
                AddButtonListen(_data.button_dialog_02, () =>
                    {
                        ReclaimPanelDialog(_dialog_obj);
                        _data.panel_09.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                break;
        }
    }
    #endregion

    #region BattleRotateWeapon
    /// <summary>
    /// Three steps in battle: pause and point at the rotate button, tap a range button, then
    /// resume. The table row's guide_id picks one of two variants for the texts, the range button
    /// and the arrow side.
    /// </summary>
    void Layout_BattleRotateWeapon(int _step)
    {
        UIGuideBattleRotateWeapon _data = ui_data as UIGuideBattleRotateWeapon;
        GameObject _dialog_obj = null;
        // Compared against a fixed id from the guide table; every text, button and angle choice
        // below branches on it.
        bool _is_HomingRocket = guide_table.guide_id == 3001;
        switch (_step)
        {
            case 1:
                // OpenRotateButton shows the rotate button before the battle is paused and the
                // button is cloned.
                SingletonUI<UIBattle>.Instance.OpenRotateButton();
                Global.CurBattle.PauseGame(true, true);
                SetGuideBg(_data.image_guide_bg);
                _data.panel_01.gameObject.SetActive(true);
                string _text = CSVHelper.GetText(_is_HomingRocket ? ETextType.Text_Guide_BattleRotateWeapon_01_HomingRocket : ETextType.Text_Guide_BattleRotateWeapon_01_VRocket);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_01, _text, true);
                
                // The real rotate button's onClick runs first, then the guide advances.
                Button _button_Rotate = CloneBtn(SingletonUI<UIBattle>.Instance.Mono.button_rotate, _data.node_btn_rotate, () =>
                {
                    ReclaimPanelDialog(_dialog_obj);
                    _data.panel_01.gameObject.SetActive(false);
                    OnClick_NextStep();
                }, true);
                SetGuideArrow(_data.obj_arrow, _button_Rotate.transform);
                break;
            case 2:
                SetGuideBg(_data.image_guide_bg);
                _data.panel_02.gameObject.SetActive(true);
                string _text_02 = CSVHelper.GetText(_is_HomingRocket ? ETextType.Text_Guide_BattleRotateWeapon_02_HomingRocket : ETextType.Text_Guide_BattleRotateWeapon_02_VRocket);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_02, _text_02, true);

                // Only the chosen variant's range button is shown.
                _data.button_range_01.gameObject.SetActive(_is_HomingRocket);
                _data.button_range_02.gameObject.SetActive(!_is_HomingRocket);
                Button _button_range = _is_HomingRocket ? _data.button_range_01: _data.button_range_02;
                AddButtonListen(_button_range, () =>
                    {
                        ReclaimPanelDialog(_dialog_obj);
                        _data.panel_02.gameObject.SetActive(false);
                        // The range button's world position is turned into a screen point through
                        // the main front UI camera and passed to ClickGuideRotateWeapon.
                        Vector2 _pos_v2 = Singleton<UIHandler>.Instance.UICamera_MainFront.WorldToScreenPoint(_button_range.transform.position);
                        SingletonUI<UIBattle>.Instance.ClickGuideRotateWeapon(_pos_v2);
                        OnClick_NextStep();
                    });
                // 0 puts the arrow above the button and 180 below it.
                SetGuideArrow(_data.obj_arrow, _button_range.transform, _is_HomingRocket ? 0 : 180);
                break;
            case 3:
                SetGuideBg(_data.image_guide_bg);
                _data.panel_03.gameObject.SetActive(true);
                string _text_03 = CSVHelper.GetText(_is_HomingRocket ? ETextType.Text_Guide_BattleRotateWeapon_03_HomingRocket : ETextType.Text_Guide_BattleRotateWeapon_03_VRocket);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_03, _text_03, true);
                AddButtonListen(_data.button_dialog_01, () =>
                    {
                        ReclaimPanelDialog(_dialog_obj);
                        // Resumes the battle paused in step 1.
                        Global.CurBattle.PauseGame(false, true);
                        _data.panel_03.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                break;
        }
    }
    #endregion

    #region GetLaser
    /// <summary>
    /// Same two-step flow as GetExplodeGun, with the laser tip: confirm on the new-item popup, then
    /// exit from the win screen.
    /// </summary>
    void Layout_GetLaser(int _step)
    {
        UIGuideGetLaser _data = ui_data as UIGuideGetLaser;

        switch (_step)
        {
            case 1:
                if (SingletonUI<UINewItemIntroduce>.Instance == null)
                {
                    OnClick_NextStep();
                    return;
                }
                GameObject _mask_obj = SingletonUI<UINewItemIntroduce>.Instance.GetMaskObj();
                Image _iamge_mask = _mask_obj.GetComponent<Image>();
                _iamge_mask.color = GetMaskBgColor(true);
                _iamge_mask.material = null;
                string _text = CSVHelper.GetText(ETextType.Text_Guide_GetLaser);
                _data.panel_new_weapon.gameObject.SetActive(true);
                SetPanelDialog(_data.panel_dialog_01, _text, false);
                Button _button_confirm = GetCloneBtn(SingletonUI<UINewItemIntroduce>.Instance.Mono.button_confirm, _data.node_bt_confirm);
                SetGuideArrow(_data.obj_arrow, _button_confirm.transform, 90);
                AddButtonListen(_button_confirm, () =>
                {
                    if (SingletonUI<UINewItemIntroduce>.Instance != null)
                    {
                        SingletonUI<UINewItemIntroduce>.Instance.ClickConfirm();
                    }
                    OnClick_NextStep();
                    _data.panel_new_weapon.gameObject.SetActive(false);
                });
                break;
            case 2:
                _data.panel_exit_battle.gameObject.SetActive(true);
                Button _button_exit = GetCloneBtn(SingletonUI<UIBattleWin>.Instance.Mono.button_exit, _data.node_bt_exit);
                SetGuideArrow(_data.obj_arrow, _button_exit.transform);
                AddButtonListen(_button_exit, () =>
                {
                    SingletonUI<UIBattleWin>.Instance.ClickExit();
                    OnClick_NextStep();
                    _data.panel_exit_battle.gameObject.SetActive(false);
                });
                break;
        }
    }
    #endregion

    #region AddPunch
    /// <summary>
    /// Eleven steps across three screens: raise the slot attribute in the hangar and confirm, close
    /// the hangar, install weapon 1 into slot 1, close the equip UI, then open the handbook and
    /// look at gun entries. The rotation lock and any mask copied into the handbook are undone in
    /// End_AddPunch.
    /// </summary>
    void Layout_AddPunch(int _step)
    {
        UIGuideAddPunch _data = ui_data as UIGuideAddPunch;
        GameObject _dialog_obj = null;
        switch (_step)
        {
            case 1:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_01.gameObject.SetActive(true);
                string _text = CSVHelper.GetText(ETextType.Text_Guide_AddPunch_01);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_01, _text, true);
                Button _button_weapon = GetCloneBtn(SingletonUI<UIWorldMain>.Instance.Mono.button_tech_lab, _data.node_btn_tech_lab);
                SetGuideArrow(_data.obj_arrow, _button_weapon.transform);
                AddButtonListen(_button_weapon, () =>
                    {
                        // The tech lab clone opens the hangar through ClickHanger.
                        SingletonUI<UIWorldMain>.Instance.ClickHanger();
                        ReclaimPanelDialog(_dialog_obj);
                        _data.panel_01.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                break;
            case 2:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UIHangar>.Instance, UIBase.EN_UIANIWhen.ui_menu_content_show, () =>
                    {
                        _data.panel_02.gameObject.SetActive(true);
                        string _text_02 = CSVHelper.GetText(ETextType.Text_Guide_AddPunch_02);
                        _dialog_obj = SetPanelDialog(_data.panel_dialog_02, _text_02, false);
                        // Attribute 0's add button is cloned; the tap calls GuideHangerAddLv for
                        // the slot attribute.
                        Button _button_addPunch = GetCloneBtn(SingletonUI<UIHangar>.Instance.Mono.array_attribute[0].button_add_lv, _data.node_btn_addPunch);
                        SetGuideArrow(_data.obj_arrow, _button_addPunch.transform);
                        AddButtonListen(_button_addPunch, () =>
                            {
                                SingletonUI<UIHangar>.Instance.GuideHangerAddLv(EHangerAttributeType.slot);
                                ReclaimPanelDialog(_dialog_obj);
                                _data.panel_02.gameObject.SetActive(false);
                                OnClick_NextStep();
                            });
                    });
                break;
            case 3:
                // Clear mask with colliders on while the confirm popup is shown.
                SetGuideBg(_data.image_guide_bg,false, false);
                WaitUIPanelAni(SingletonUI<UIHangar>.Instance, UIBase.EN_UIANIWhen.ui_second_panel_show, () =>
                    {
                        _data.panel_03.gameObject.SetActive(true);
                        Button _button_confirm = GetCloneBtn(SingletonUI<UIHangar>.Instance.Mono.button_confirm, _data.node_btn_confirm_addPunch);
                        SetGuideArrow(_data.obj_arrow, _button_confirm.transform);
                        AddButtonListen(_button_confirm, () =>
                            {
                                SingletonUI<UIHangar>.Instance.ClickConfirm();
                                _data.panel_03.gameObject.SetActive(false);
                                OnClick_NextStep();
                            });
                    });
                break;
            case 4:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UIHangar>.Instance, UIBase.EN_UIANIWhen.ui_second_panel_hide, () =>
                {
                    _data.panel_04.gameObject.SetActive(true);
                    Button _button_close = GetCloneBtn(SingletonUI<UIHangar>.Instance.Mono.button_close, _data.node_btn_close_tech_lab);
                    SetGuideArrow(_data.obj_arrow, _button_close.transform, 180);
                    AddButtonListen(_button_close, () =>
                    {
                        // Kept so step 5 can wait for the hangar's close animation.
                        ui_base = SingletonUI<UIHangar>.Instance;
                        SingletonUI<UIHangar>.Instance.ClickClose();
                        _data.panel_04.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                });
                break;
            case 5:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(ui_base, UIBase.EN_UIANIWhen.ui_close, () =>
                    {
                        _data.panel_05.gameObject.SetActive(true);
                        string _text_05 = CSVHelper.GetText(ETextType.Text_Guide_AddPunch_03);
                        _dialog_obj = SetPanelDialog(_data.panel_dialog_03, _text_05, true);
                        Button _button_weapon_05 = GetCloneBtn(SingletonUI<UIWorldMain>.Instance.Mono.button_weapon, _data.node_btn_weapon);
                        SetGuideArrow(_data.obj_arrow, _button_weapon_05.transform);
                        AddButtonListen(_button_weapon_05, () =>
                            {
                                SingletonUI<UIWorldMain>.Instance.ClickWeapon();
                                ReclaimPanelDialog(_dialog_obj);
                                _data.panel_05.gameObject.SetActive(false);
                                OnClick_NextStep();
                            });
                    });
                break;
            case 6:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UIEquipMain>.Instance, UIBase.EN_UIANIWhen.ui_menu_content_show, () =>
                {
                    _data.panel_06.gameObject.SetActive(true);
                    _data.panel_instal_weapon_normal.gameObject.SetActive(false);
                    string _text_06 = CSVHelper.GetText(ETextType.Text_Guide_AddPunch_04);
                    _dialog_obj = SetPanelDialog(_data.panel_dialog_04, _text_06, true);
                    AddButtonListen(_data.button_dialog_01, () =>
                        {
                            SetGuideBg(_data.image_guide_bg);
                            ReclaimPanelDialog(_dialog_obj);
                            _data.button_dialog_01.gameObject.SetActive(false);
                            _data.panel_instal_weapon_normal.gameObject.SetActive(true);

                            // Equip entry 1 this time, matching slot 1.
                            Transform _equip_weapon_tr = GetCloneTranform(SingletonUI<UIEquipMain>.Instance.GetLibEquipTransformGuide(1), _data.panel_instal_weapon_normal, true);
                            _equip_weapon_tr.SetSiblingIndex(0);
                            RectTransform _image_weapon_kuang_rt = _data.image_install_weapon_kuang.GetComponent<RectTransform>();
                            SetSameRectTransformInfo(_image_weapon_kuang_rt, _equip_weapon_tr);

                            // The object handed to SetGuideWeaponParent is the install panel here,
                            // where WatchArsenal passes the kuang image.
                            SingletonUI<UIPlane>.Instance.SetGuideWeaponParent(_data.panel_instal_weapon_normal.gameObject);
                            // The arrow's start comes from the equip UI's position for entry 1,
                            // mapped into transitions camera space in the same way as the slot.
                            Vector3 _arrow_new_vct = GameTool.CameraOnePosToCameraTwoPos(Singleton<UIHandler>.Instance.UICamera_MainFront, Singleton<UIHandler>.Instance.UICamera_Transitions, SingletonUI<UIEquipMain>.Instance.GetLibEquipPosGuide(1));
                            Vector3 _slot_new_vct = GameTool.CameraOnePosToCameraTwoPos(Singleton<UIHandler>.Instance.UICamera_MainFront, Singleton<UIHandler>.Instance.UICamera_Transitions, SingletonUI<UIPlane>.Instance.GetGuideSlot(1).transform.position);

                            _data.trans_install_weapon_arrow.position = _arrow_new_vct;
                            _data.image_install_weapon_slot.transform.position = _slot_new_vct;

                            RestTransformZToZero(_data.trans_install_weapon_arrow);
                            RestTransformZToZero(_data.image_install_weapon_kuang.transform);
                            RestTransformZToZero(_data.image_install_weapon_slot.transform);
                            Singleton<TweenManager>.Instance.ChangeTransform(EN_TransformTweenerType.Position, EN_TweenerPlayMode.Loop, _data.trans_install_weapon_arrow, _slot_new_vct, 2f, null);

                            if (SingletonUI<UIPlane>.Instance != null)
                            {
                                // Install-only guide; the step advances on UIPlane's callback.
                                SingletonUI<UIPlane>.Instance.OpenGuide(UIPlane.EGuideOperationType.Install, () =>
                                    {
                                        _data.panel_06.gameObject.SetActive(false);
                                        OnClick_NextStep();
                                    }, 1, 1);
                            }
                        });
                });
                break;
            case 7:
                // Rotation stays disabled until End_AddPunch turns it back on at exit.
                SingletonUI<UIPlane>.Instance.SetGuideDisableRotate(true);
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_07.gameObject.SetActive(true);
                Button _button_close_equiap = GetCloneBtn(SingletonUI<UIEquipMain>.Instance.Mono.button_close, _data.node_btn_close_equip);
                SetGuideArrow(_data.obj_arrow, _button_close_equiap.transform, 180);
                AddButtonListen(_button_close_equiap, () =>
                    {
                        ui_base = SingletonUI<UIEquipMain>.Instance;
                        SingletonUI<UIEquipMain>.Instance.ClickClose();
                        _data.panel_07.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                break;
            case 8:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(ui_base, UIBase.EN_UIANIWhen.ui_close, () =>
                    {
                        _data.panel_08.gameObject.SetActive(true);
                        string _text_08 = CSVHelper.GetText(ETextType.Text_Guide_AddPunch_05);
                        _dialog_obj = SetPanelDialog(_data.panel_dialog_05, _text_08, true);
                        // Handbook button clone with the arrow below it; ClickHandbook opens the
                        // UI that step 9 waits for.
                        Button _button_handbook = GetCloneBtn(SingletonUI<UIWorldMain>.Instance.Mono.button_handbook, _data.node_btn_handbook);
                        SetGuideArrow(_data.obj_arrow, _button_handbook.transform, 180);
                        AddButtonListen(_button_handbook, () =>
                            {
                                SingletonUI<UIWorldMain>.Instance.ClickHandbook();
                                ReclaimPanelDialog(_dialog_obj);
                                _data.panel_08.gameObject.SetActive(false);
                                OnClick_NextStep();
                            });
                    });
                break;
            case 9:
                SetGuideBg(_data.image_guide_bg, false, false);
                // Waits for the handbook UI to exist, then half a scaled second, before building
                // the step.
                WaitTJUIInistance(true, () =>
                    {
                        StartWaitSecond(0.5f, false, () =>
                            {
                                _data.panel_09.gameObject.SetActive(true);
                                // A copy of the guide mask is placed inside the handbook, under
                                // the parent of its up button at sibling 1, tinted dark and sized
                                // 2000 by 1000.
                                _data.tr_mask_bg = Instantiate(_data.image_guide_bg).transform;
                                _data.tr_mask_bg.GetComponent<Image>().color = GetMaskBgColor(true);
                                _data.tr_mask_bg.SetParent(SingletonUI<UIHandbook>.Instance.Mono.button_up.transform.parent);
                                _data.tr_mask_bg.SetSiblingIndex(1);
                                _data.tr_mask_bg.localScale = Vector3.one;
                                _data.tr_mask_bg.localPosition = Vector3.zero;
                                _data.tr_mask_bg.GetComponent<RectTransform>().sizeDelta = new Vector2(2000, 1000);
                                // A clone of gun entry 0 becomes the first child of the panel.
                                Transform _equip_handbook_tr = SingletonUI<UIHandbook>.Instance.GuideGetGun(0).transform;
                                Transform _clone_tr_02 = GetCloneTranform(_equip_handbook_tr, _data.panel_09, true);
                                _clone_tr_02.SetSiblingIndex(0);

                                string _speek_text_09 = CSVHelper.GetText(ETextType.Text_Guide_AddPunch_06);
                                _dialog_obj = SetPanelDialog(_data.panel_dialog_06, _speek_text_09, false);
                                AddButtonListen(_data.button_dialog_02, () =>
                                    {
                                        ReclaimPanelDialog(_dialog_obj);
                                        // The copied mask is destroyed and the field cleared, so
                                        // End_AddPunch finds nothing to destroy.
                                        Destroy(_data.tr_mask_bg.gameObject);
                                        _data.tr_mask_bg = null;
                                        _data.panel_09.gameObject.SetActive(false);
                                        OnClick_NextStep();
                                    });
                            });
                    });
                break;
            case 10:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_10.gameObject.SetActive(true);

                // Gun entry 2 is cloned and the choose kuang fitted over it; the tap forwards to
                // GuideClickGun(2).
                GameObject _equip_handbook_obj = SingletonUI<UIHandbook>.Instance.GuideGetGun(2);
                Transform _equip_handbook_tr_10 = GetCloneTranform(_equip_handbook_obj.transform, _data.panel_10, true);
                _equip_handbook_tr_10.SetSiblingIndex(0);

                SetSameRectTransformInfo(_data.button_chose_kuang.transform, _equip_handbook_tr_10);
                SetGuideArrow(_data.obj_arrow, _data.button_chose_kuang.transform);
                AddButtonListen(_data.button_chose_kuang, () =>
                    {
                        SingletonUI<UIHandbook>.Instance.GuideClickGun(2);
                        _data.panel_10.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                break;
            case 11:
                SetGuideBg(_data.image_guide_bg, false, false);
                _data.panel_11.gameObject.SetActive(true);

                // Builds the same handbook mask copy as step 9.
                _data.tr_mask_bg = Instantiate(_data.image_guide_bg).transform;
                _data.tr_mask_bg.GetComponent<Image>().color = GetMaskBgColor(true);
                _data.tr_mask_bg.SetParent(SingletonUI<UIHandbook>.Instance.Mono.button_up.transform.parent);
                _data.tr_mask_bg.SetSiblingIndex(1);
                _data.tr_mask_bg.localScale = Vector3.one;
                _data.tr_mask_bg.localPosition = Vector3.zero;
                _data.tr_mask_bg.GetComponent<RectTransform>().sizeDelta = new Vector2(2000, 1000);
                GameObject _equip_handbook_obj_02 = SingletonUI<UIHandbook>.Instance.GuideGetGun(2);
                Transform _equip_handbook_tr_11 = GetCloneTranform(_equip_handbook_obj_02.transform, _data.panel_11, true);
                _equip_handbook_tr_11.SetSiblingIndex(0);
                string _text_11 = CSVHelper.GetText(ETextType.Text_Guide_AddPunch_07);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_07, _text_11, false);
                AddButtonListen(_data.button_dialog_03, () =>
                    {
                        ReclaimPanelDialog(_dialog_obj);
                        Destroy(_data.tr_mask_bg.gameObject);
                        _data.panel_11.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                break;
        }
    }

    /// <summary>
    /// Runs at exit. It re-enables plane rotation if UIPlane is open and destroys any handbook mask
    /// copy still recorded.
    /// </summary>
    void End_AddPunch()
    {
        if (SingletonUI<UIPlane>.Instance != null)
        {
            SingletonUI<UIPlane>.Instance.SetGuideDisableRotate(false);
        }
        UIGuideAddPunch _data = ui_data as UIGuideAddPunch;
        if (_data != null && _data.tr_mask_bg != null)
        {
            Destroy(_data.tr_mask_bg.gameObject);
            _data.tr_mask_bg = null;
        }
    }
    #endregion

    #region InlaySecondWeaponGem
    /// <summary>
    /// Eleven steps like InlayGem, but for weapon 1 and property row 3. The player inlays a gem,
    /// closes the screen, selects and rotates weapon position 0 on the plane, then starts normal
    /// level 5.
    /// </summary>
    void Layout_InlaySecondWeaponGem(int _step)
    {
        UIGuideInlaySecondWeaponGem _data = ui_data as UIGuideInlaySecondWeaponGem;
        GameObject _dialog_obj = null;
        switch (_step)
        {
            case 1:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_01.gameObject.SetActive(true);
                string _text = CSVHelper.GetText(ETextType.Text_Guide_InlaySecondWeaponGem_01);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_01, _text, true);
                Button _button_weapon = GetCloneBtn(SingletonUI<UIWorldMain>.Instance.Mono.button_weapon, _data.node_btn_weapon);
                SetGuideArrow(_data.obj_arrow, _button_weapon.transform);
                AddButtonListen(_button_weapon, () =>
                    {
                        SingletonUI<UIWorldMain>.Instance.ClickWeapon();
                        ReclaimPanelDialog(_dialog_obj);
                        _data.panel_01.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                break;
            case 2:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UIEquipMain>.Instance, UIBase.EN_UIANIWhen.ui_menu_content_show, () =>
                    {
                        _data.panel_02.gameObject.SetActive(true);
                        Transform _equip_weapon_tr = GetCloneTranform(SingletonUI<UIEquipMain>.Instance.GetLibEquipTransformGuide(1), _data.panel_02, true);
                        _equip_weapon_tr.SetSiblingIndex(0);
                        RectTransform _image_weapon_kuang_rt = _data.image_select_weapon_kuang.GetComponent<RectTransform>();
                        SetSameRectTransformInfo(_image_weapon_kuang_rt, _equip_weapon_tr);
                        SetGuideArrow(_data.obj_arrow, _image_weapon_kuang_rt);
                        AddButtonListen(_data.button_select_weapon_kuang, () =>
                            {
                                SingletonUI<UIEquipMain>.Instance.GuideClickEquip(1);
                                _data.panel_02.gameObject.SetActive(false);
                                OnClick_NextStep();
                            });
                    });
                break;
            case 3:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UIEquipMain>.Instance, UIBase.EN_UIANIWhen.ui_second_panel_show, () =>
                    {
                        _data.panel_03.gameObject.SetActive(true);
                        _data.panel_3_normal.gameObject.SetActive(false);
                        string _text_03 = CSVHelper.GetText(ETextType.Text_Guide_InlaySecondWeaponGem_02);
                        _dialog_obj = SetPanelDialog(_data.panel_dialog_02, _text_03, true);
                        AddButtonListen(_data.button_dialog_01, () =>
                            {
                                ReclaimPanelDialog(_dialog_obj);
                                _data.panel_3_normal.gameObject.SetActive(true);
                                Transform _btn_chuan_tr = GetCloneTranform(SingletonUI<UIEquipMain>.Instance.Mono.button_panel_attribute.transform, _data.node_btn_open_unflod, true, false);
                                _btn_chuan_tr.SetAsFirstSibling();
                                SetSameRectTransformInfo(_data.button_open_unflod.transform, _btn_chuan_tr);
                                SetGuideArrow(_data.obj_arrow, _data.button_open_unflod.transform);
                                AddButtonListen(_data.button_open_unflod, () =>
                                    {
                                        SingletonUI<UIEquipMain>.Instance.ClickFold();
                                        _data.panel_03.gameObject.SetActive(false);
                                        OnClick_NextStep();
                                    });
                            });
                    });
                break;
            case 4:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UIEquipMain>.Instance, UIBase.EN_UIANIWhen.ui_third_panel_show, () =>
                    {
                        _data.panel_04.gameObject.SetActive(true);
                        // Row 3 this time; its parent and local position are saved before it is
                        // lifted.
                        int _index = 3;
                        _data.tr_weaponPro = GetWeaponProTransform(_index);
                        _data.tr_weaponPro_introText = GetWeaponProIntroTextTransform(_index);
                        _data.tr_weaponPro_parent = _data.tr_weaponPro.parent;
                        _data.tr_weaponPro_introText_parent = _data.tr_weaponPro_introText.parent;
                        _data.vct_weaponPro = _data.tr_weaponPro.localPosition;
                        _data.vct_weaponPro_introText = _data.tr_weaponPro_introText.localPosition;
                        SetTransformParent(_data.tr_weaponPro, _data.panel_4_property, 1);
                        SetTransformParent(_data.tr_weaponPro_introText, _data.panel_4_property, 2);

                        Vector2 _new_pos = _data.image_panel_4_kuang.transform.localPosition;
                        _new_pos.y = _data.tr_weaponPro.localPosition.y;
                        _data.image_panel_4_kuang.transform.localPosition = _new_pos;

                        // Screen height in design units: the design width divided by the real
                        // width, times the real height. If the design width were 1280 on a 1920 by
                        // 1080 screen, this would be 720, and the dialog would sit 360 + 20 above
                        // the row's y.
                        float _guideScreenHeight = (float)Global.Define_Screen_Width / (float)Screen.width * Screen.height; 
                        Vector2 _dia_pos = _data.panel_dialog_03.localPosition;
                        _dia_pos.y = _new_pos.y + _guideScreenHeight / 2 + 20;
                        _data.panel_dialog_03.localPosition = _dia_pos;

                        _data.button_close_unflod.gameObject.SetActive(false);
                        string _text_04 = CSVHelper.GetText(ETextType.Text_Guide_InlaySecondWeaponGem_03);
                        _dialog_obj = SetPanelDialog(_data.panel_dialog_03, _text_04, true);
                        AddButtonListen(_data.button_dialog_02, () =>
                            {
                                ReclaimPanelDialog(_dialog_obj);
                                _data.image_panel_4_kuang.gameObject.SetActive(false);
                                // Restored at siblings 3 and 7, unlike the 1 and 3 used in
                                // InlayGem.
                                SetTransformParent(_data.tr_weaponPro, _data.tr_weaponPro_parent, 3, _data.vct_weaponPro);
                                SetTransformParent(_data.tr_weaponPro_introText, _data.tr_weaponPro_introText_parent, 7, _data.vct_weaponPro_introText);
                                // The dialog button is hidden for the rest of the step.
                                _data.button_dialog_02.gameObject.SetActive(false);

                                Transform _btn_isac_tr = GetCloneTranform(SingletonUI<UIEquipMain>.Instance.Mono.button_panel_attribute.transform.parent, _data.node_btn_close_unflod, true, false);
                                _btn_isac_tr.SetAsFirstSibling();
                                SetSameRectTransformInfo(_data.button_close_unflod.transform, _btn_isac_tr);
                                _data.button_close_unflod.gameObject.SetActive(true);
                                SetGuideArrow(_data.obj_arrow, _data.button_close_unflod.transform);
                                AddButtonListen(_data.button_close_unflod, () =>
                                    {
                                        SingletonUI<UIEquipMain>.Instance.ClickFold();
                                        _data.panel_04.gameObject.SetActive(false);
                                        OnClick_NextStep();
                                    });
                            });
                    });
                break;
            case 5:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UIEquipMain>.Instance, UIBase.EN_UIANIWhen.ui_third_panel_hide, () =>
                {
                    _data.panel_05.gameObject.SetActive(true);
                    string _text_05 = CSVHelper.GetText(ETextType.Text_Guide_InlaySecondWeaponGem_04);
                    _dialog_obj = SetPanelDialog(_data.panel_dialog_04, _text_05, true);
                    Button _bt_gem = GetCloneBtn(SingletonUI<UIEquipMain>.Instance.Mono.inlay_gem_mono.array_lib_gem[0].button_gem, _data.node_btn_gem);
                    SetGuideArrow(_data.obj_arrow, _bt_gem.transform);
                    AddButtonListen(_bt_gem, () =>
                        {
                            SingletonUI<UIEquipMain>.Instance.GuideClickGemSlot();
                            ReclaimPanelDialog(_dialog_obj);
                            _data.panel_05.gameObject.SetActive(false);
                            OnClick_NextStep();
                        });
                });
                break;
            case 6:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UIGemPopup>.Instance, UIBase.EN_UIANIWhen.ui_menu_content_show, () =>
                {
                    _data.panel_06.gameObject.SetActive(true);
                    Transform _equip_gem_tr = SingletonUI<UIGemPopup>.Instance.GuideGetGem(0);
                    Transform _clone_equip_gem_tr = GetCloneTranform(_equip_gem_tr, _data.panel_06, true);
                    _clone_equip_gem_tr.SetAsFirstSibling();
                    _clone_equip_gem_tr.SetAsFirstSibling();
                    SetSameRectTransformInfo(_data.button_gem_kuang.transform, _clone_equip_gem_tr);
                    SetGuideArrow(_data.obj_arrow, _data.button_gem_kuang.transform);
                    AddButtonListen(_data.button_gem_kuang, () =>
                        {
                            SingletonUI<UIGemPopup>.Instance.GuideClickGem(0);
                            _data.panel_06.gameObject.SetActive(false);
                            OnClick_NextStep();
                        });
                });
                break;
            case 7:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_07.gameObject.SetActive(true);
                Button _btn_confirm = GetCloneBtn(SingletonUI<UIGemPopup>.Instance.Mono.button_inlay_confirm, _data.node_btn_inlayGem_confirm);
                SetGuideArrow(_data.obj_arrow, _btn_confirm.transform);
                AddButtonListen(_btn_confirm, () =>
                    {
                        SingletonUI<UIGemPopup>.Instance.ClickConfirmInlay();
                        _data.panel_07.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                break;
            case 8:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UIEquipMain>.Instance, UIBase.EN_UIANIWhen.ui_number_add_effect, () =>
                {
                    _data.panel_08.gameObject.SetActive(true);
                    int _index = 3;
                    // Row 3 is lifted again to sibling 0 of panel 08, and the later restore uses
                    // the parent and position saved in step 4.
                    _data.tr_weaponPro = GetWeaponProTransform(_index);
                    SetTransformParent(_data.tr_weaponPro, _data.panel_08, 0);
                
                    Transform _equip_preview_tr = SingletonUI<UIEquipMain>.Instance.GuideGetPreviewTransform();
                    GetCloneTranform(_equip_preview_tr, _data.node_panel_preview, true, false);
                
                    Button _button_close_equiap = GetCloneBtn(SingletonUI<UIEquipMain>.Instance.Mono.button_close, _data.node_btn_closeEquip);
                    SetGuideArrow(_data.obj_arrow, _button_close_equiap.transform, 180);
                    AddButtonListen(_button_close_equiap, () =>
                    {
                        ui_base = SingletonUI<UIEquipMain>.Instance;
                        SingletonUI<UIEquipMain>.Instance.ClickClose();
                        // Put back at sibling 1 with the position saved in step 4.
                        SetTransformParent(_data.tr_weaponPro, _data.tr_weaponPro_parent, 1, _data.vct_weaponPro);
                        _data.panel_08.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                });
                break;
            case 9:
                // Only the tint is given, so _is_hideCollider takes its default and the mask's
                // colliders are switched off.
                SetGuideBg(_data.image_guide_bg, true);
                // ui_base was set in step 8 just before the equip UI closed.
                WaitUIPanelAni(ui_base, UIBase.EN_UIANIWhen.ui_close, () =>
                {
                    _data.panel_09.gameObject.SetActive(true);
                    // Weapon position 0 on the current plane. When none is found, the step logs
                    // and returns without registering a callback.
                    GameObject _select_arsenal_obj = SingletonUI<UIPlane>.Instance.CurrentPlane.GetWeaponPosGuide(0);
                    if (_select_arsenal_obj == null)
                    {
                        Debug.LogError("没有在飞机上面找到一把枪");
                        return;
                    }
                    string _text_09 = CSVHelper.GetText(ETextType.Text_Guide_InlaySecondWeaponGem_05);
                    _dialog_obj = SetPanelDialog(_data.panel_dialog_05, _text_09, true);
                    Vector3 _tfm_autoGun_ui_position = GameTool.CameraOnePosToCameraTwoPos(Singleton<UIHandler>.Instance.UICamera_MainFront, Singleton<UIHandler>.Instance.UICamera_Transitions, _select_arsenal_obj.transform.position);
                    _data.panel_select_weapon_screw_mask.transform.position = _tfm_autoGun_ui_position;

                    Vector3 _ui_local_position_select = _data.panel_select_weapon_screw_mask.transform.localPosition;
                    _ui_local_position_select.z = -3;
                    _data.panel_select_weapon_screw_mask.transform.localPosition = _ui_local_position_select;
                    if (SingletonUI<UIPlane>.Instance != null)
                    {
                        SingletonUI<UIPlane>.Instance.OpenGuide(UIPlane.EGuideOperationType.Select, () =>
                            {
                                ReclaimPanelDialog(_dialog_obj);
                                _data.panel_09.gameObject.SetActive(false);
                                OnClick_NextStep();
                            }, 0);
                    }
                });
                break;
            case 10:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_10.gameObject.SetActive(true);
                string _text_10 = CSVHelper.GetText(ETextType.Text_Guide_Public_Slider_ScreenRotate);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_06, _text_10, false);
                
                GameObject _select_arsenal_obj_10 = SingletonUI<UIPlane>.Instance.CurrentPlane.GetWeaponPosGuide(0);
                _data.image_rotate_weapon_range.transform.position = GameTool.CameraOnePosToCameraTwoPos(Singleton<UIHandler>.Instance.UICamera_MainFront, Singleton<UIHandler>.Instance.UICamera_Transitions, _select_arsenal_obj_10.transform.position);
                _data.image_rotate_weapon_arrow.GetComponent<Animator>().Play("Up");
                Transform _tfm_weapon = _select_arsenal_obj_10.transform;
                // The weapon at position 0 and the finger motion are lifted to siblings 0 and 1 of
                // panel 10.
                SetTransformParent(_tfm_weapon, _data.panel_10, 0);

                Transform _finger_motion_tr = SingletonUI<UIPlane>.Instance.GuideFingerMotion.transform;
                SetTransformParent(_finger_motion_tr, _data.panel_10, 1);
                if (SingletonUI<UIPlane>.Instance != null)
                {
                    SingletonUI<UIPlane>.Instance.OpenGuide(UIPlane.EGuideOperationType.Rotate, () =>
                        {
                            ReclaimPanelDialog(_dialog_obj);
                            _data.panel_10.gameObject.SetActive(false);
                            OnClick_NextStep();
                        }, 176, 184);
                }
                break;
            case 11:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_11.gameObject.SetActive(true);
                SingletonUI<UIPlane>.Instance.SetColliderActive(true);
                string _text_11 = CSVHelper.GetText(ETextType.Text_Guide_InlaySecondWeaponGem_06);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_07, _text_11, true);
                Button _button_battle = GetCloneBtn(SingletonUI<UIWorldMain>.Instance.Mono.button_battle, _data.node_btn_battle);
                SetGuideArrow(_data.obj_arrow, _button_battle.transform);
                AddButtonListen(_button_battle, () =>
                    {
                        // Starts normal level 5.
                        EnterNormalBattleLevel(5);
                        ReclaimPanelDialog(_dialog_obj);
                        _data.panel_11.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                break;
        }
    }
    #endregion

    #region EnterNormalBattle
    /// <summary>
    /// Single step: the battle button clone runs the real button's handlers, then the guide
    /// advances.
    /// </summary>
    void Layout_EnterNormalBattle(int _step)
    {
        UIGuideEnterNormalBattle _data = ui_data as UIGuideEnterNormalBattle;
        switch (_step)
        {
            case 1:
                SetGuideBg(_data.image_guide_bg, true, false);
                Button _button_battle = CloneBtn(SingletonUI<UIWorldMain>.Instance.Mono.button_battle, _data.node_btn_battle, () =>
                    {
                        OnClick_NextStep();
                    }, true);
                SetGuideArrow(_data.obj_arrow, _button_battle.transform);
                break;
        }
    }
    #endregion

    #region LevelTacticsAdjust
    /// <summary>
    /// Three steps on the level screen: enter level 5 from entry 4, explain the tactics group on
    /// the level explanation popup, then hide the mask and leave the arrow on the real tactics
    /// button.
    /// </summary>
    void Layout_LevelTacticsAdjust(int _step)
    {
        UIGuideLevelTacticsAdjust _data = ui_data as UIGuideLevelTacticsAdjust;
        switch (_step)
        {
            case 1:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UILevel>.Instance, UIBase.EN_UIANIWhen.ui_menu_content_show, () =>
                    {
                        _data.panel_01.gameObject.SetActive(true);
                        // false keeps colliders and buttons on the clone, so the entry's own
                        // Button can be found and wired below.
                        Transform _level_tr = GetCloneTranform(SingletonUI<UILevel>.Instance.GuideGetLevel(4).transform, _data.node_btn_level, false);
                        Button _button_level = _level_tr.GetComponentInChildren<Button>();
                        SetGuideArrow(_data.obj_arrow, _button_level.transform);
                        AddButtonListen(_button_level, () =>
                            {
                                // Entry index 4 corresponds to level number 5 here.
                                SingletonUI<UILevel>.Instance.ClickEnterLevel(5);
                                _data.panel_01.gameObject.SetActive(false);
                                OnClick_NextStep();
                            });
                    });
                break;
            case 2:
                SetGuideBg(_data.image_guide_bg, true, false);
                // Waits for the level explanation popup's ui_open animation point.
                WaitUIPanelAni(SingletonUI<UILevelExplain>.Instance, UIBase.EN_UIANIWhen.ui_open, () =>
                {
                    _data.panel_02.gameObject.SetActive(true);
                    Transform _button_tactics_adjust_tr = GetCloneTranform(SingletonUI<UILevelExplain>.Instance.Mono.panel_normal.tr_group_tactics, _data.panel_02, true);
                    
                    // The same design-height calculation as in InlaySecondWeaponGem, placing the
                    // dialog half a screen plus 20 above the cloned tactics group.
                    float _guideScreenHeight = (float)Global.Define_Screen_Width / (float)Screen.width * Screen.height; 
                    Vector2 _dia_pos = _button_tactics_adjust_tr.localPosition;
                    _dia_pos.y = _dia_pos.y + _guideScreenHeight / 2 + 20;
                    _data.panel_dialog_01.localPosition = _dia_pos;
                    
                    string _text = CSVHelper.GetText(ETextType.Text_Guide_LevelTacticsAdjust_01);
                    GameObject _dialog_obj = SetPanelDialog(_data.panel_dialog_01, _text, true);
                    AddButtonListen(_data.button_dialog_01, () =>
                        {
                            ReclaimPanelDialog(_dialog_obj);
                            _data.panel_02.gameObject.SetActive(false);
                            OnClick_NextStep();
                        });
                });
                break;
            case 3:
                // A 0.3 scaled-second delay, after which the step advances on its own without a
                // tap.
                StartWaitSecond(0.3f, false, ()=>
                {
                    _data.image_guide_bg.gameObject.SetActive(false);
                    // The arrow is parented to the real button, not a clone, so it stays there
                    // after the guide advances.
                    SetGuideArrow(_data.obj_arrow, SingletonUI<UILevelExplain>.Instance.Mono.panel_normal.button_tactics_adjust.transform);
                    OnClick_NextStep();
                });
                break;
        }
    }
    #endregion

    #region AdjustWeaponDirection
    /// <summary>
    /// Six steps on the plane: a dialog, select and rotate weapon position 1, select and rotate
    /// position 0, then start normal level 6.
    /// </summary>
    void Layout_AdjustWeaponDirection(int _step)
    {
        UIGuideAdjustWeaponDirection _data = ui_data as UIGuideAdjustWeaponDirection;
        switch (_step)
        {
            case 1:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_01.gameObject.SetActive(true);
                string _text = CSVHelper.GetText(ETextType.Text_Guide_AdjustWeaponDirection_01);
                GameObject _dialog_obj = SetPanelDialog(_data.panel_dialog_01, _text, true);
                AddButtonListen(_data.button_dialog_01, () =>
                {
                    ReclaimPanelDialog(_dialog_obj);
                    _data.panel_01.gameObject.SetActive(false);
                    OnClick_NextStep();
                });
                break;
            case 2:
                // Default mask, dark with its colliders off, while UIPlane handles the selection.
                SetGuideBg(_data.image_guide_bg);
                _data.panel_02.gameObject.SetActive(true);
                // Weapon position 1 on the current plane. When none is found, the step logs and
                // leaves the guide waiting.
                GameObject _select_arsenal_obj = SingletonUI<UIPlane>.Instance.CurrentPlane.GetWeaponPosGuide(1);
                if (_select_arsenal_obj == null)
                {
                    Debug.LogError("没有在飞机上面找到一把枪");
                    return;
                }
                Vector3 _tfm_autoGun_ui_position = GameTool.CameraOnePosToCameraTwoPos(Singleton<UIHandler>.Instance.UICamera_MainFront, Singleton<UIHandler>.Instance.UICamera_Transitions, _select_arsenal_obj.transform.position);
                // The select mask is placed over the weapon in transitions camera space, then its
                // local z is set to -3.
                _data.panel_select_weapon_screw_mask_1.position = _tfm_autoGun_ui_position;

                Vector3 _ui_local_position_select = _data.panel_select_weapon_screw_mask_1.localPosition;
                _ui_local_position_select.z = -3;
                _data.panel_select_weapon_screw_mask_1.localPosition = _ui_local_position_select;
                if (SingletonUI<UIPlane>.Instance != null)
                {
                    SingletonUI<UIPlane>.Instance.OpenGuide(UIPlane.EGuideOperationType.Select, () =>
                        {
                            _data.panel_02.gameObject.SetActive(false);
                            OnClick_NextStep();
                        }, 1);
                }
                break;
            case 3:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_03.gameObject.SetActive(true);
                GameObject _select_arsenal2_obj = SingletonUI<UIPlane>.Instance.CurrentPlane.GetWeaponPosGuide(1);
                _data.image_rotate_weapon_range_1.transform.position = GameTool.CameraOnePosToCameraTwoPos(Singleton<UIHandler>.Instance.UICamera_MainFront, Singleton<UIHandler>.Instance.UICamera_Transitions, _select_arsenal2_obj.transform.position);
                _data.image_rotate_weapon_arrow_1.GetComponent<Animator>().Play("Up");
                Transform _tfm_weapon2 = _select_arsenal2_obj.transform;
                SetTransformParent(_tfm_weapon2, _data.panel_03, 0);

                Transform _finger_motion_tr = SingletonUI<UIPlane>.Instance.GuideFingerMotion.transform;
                SetTransformParent(_finger_motion_tr, _data.panel_03, 1);
                if (SingletonUI<UIPlane>.Instance != null)
                {
                    SingletonUI<UIPlane>.Instance.OpenGuide(UIPlane.EGuideOperationType.Rotate, () =>
                        {
                            _data.panel_03.gameObject.SetActive(false);
                            OnClick_NextStep();
                        }, 40, 50);
                }
                break;
            case 4:
                SetGuideBg(_data.image_guide_bg);
                _data.panel_04.gameObject.SetActive(true);
                GameObject _select_arsenal3_obj = SingletonUI<UIPlane>.Instance.CurrentPlane.GetWeaponPosGuide(0);
                if (_select_arsenal3_obj == null)
                {
                    Debug.LogError("没有在飞机上面找到一把枪");
                    return;
                }
                Vector3 _tfm_autoGun3_ui_position = GameTool.CameraOnePosToCameraTwoPos(Singleton<UIHandler>.Instance.UICamera_MainFront, Singleton<UIHandler>.Instance.UICamera_Transitions, _select_arsenal3_obj.transform.position);
                _data.panel_select_weapon_screw_mask_2.position = _tfm_autoGun3_ui_position;

                Vector3 _ui_local_position_select3 = _data.panel_select_weapon_screw_mask_2.localPosition;
                _ui_local_position_select3.z = -3;
                _data.panel_select_weapon_screw_mask_2.localPosition = _ui_local_position_select3;
                if (SingletonUI<UIPlane>.Instance != null)
                {
                    SingletonUI<UIPlane>.Instance.OpenGuide(UIPlane.EGuideOperationType.Select, () =>
                        {
                            _data.panel_04.gameObject.SetActive(false);
                            OnClick_NextStep();
                        }, 0);
                }
                break;
            case 5:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_05.gameObject.SetActive(true);
                GameObject _select_arsenal4_obj = SingletonUI<UIPlane>.Instance.CurrentPlane.GetWeaponPosGuide(0);
                _data.image_rotate_weapon_range_2.transform.position = GameTool.CameraOnePosToCameraTwoPos(Singleton<UIHandler>.Instance.UICamera_MainFront, Singleton<UIHandler>.Instance.UICamera_Transitions, _select_arsenal4_obj.transform.position);
                _data.image_rotate_weapon_arrow_2.GetComponent<Animator>().Play("Up");
                Transform _tfm_weapon4 = _select_arsenal4_obj.transform;
                SetTransformParent(_tfm_weapon4, _data.panel_05, 0);

                Transform _finger_motion_tr4 = SingletonUI<UIPlane>.Instance.GuideFingerMotion.transform;
                SetTransformParent(_finger_motion_tr4, _data.panel_05, 1);
                if (SingletonUI<UIPlane>.Instance != null)
                {
                    SingletonUI<UIPlane>.Instance.OpenGuide(UIPlane.EGuideOperationType.Rotate, () =>
                        {
                            _data.panel_05.gameObject.SetActive(false);
                            OnClick_NextStep();
                        }, 310, 320);
                }
                break;
            case 6:
                SetGuideBg(_data.image_guide_bg, true, false);
                // No earlier step of this guide assigns ui_base, so unless it already holds a UI
                // the wait runs the action at once.
                WaitUIPanelAni(ui_base, UIBase.EN_UIANIWhen.ui_close, () =>
                {
                    _data.panel_06.gameObject.SetActive(true);
                    SingletonUI<UIPlane>.Instance.SetColliderActive(true);
                    string _text_06 = CSVHelper.GetText(ETextType.Text_Guide_AdjustWeaponDirection_02);
                    // Assigns the _dialog_obj declared in case 1, since every case shares the
                    // switch block's scope.
                    _dialog_obj = SetPanelDialog(_data.panel_dialog_02, _text_06, true);
                    Button _button_battle = GetCloneBtn(SingletonUI<UIWorldMain>.Instance.Mono.button_battle, _data.node_btn_battle);
                    SetGuideArrow(_data.obj_arrow, _button_battle.transform);
                    AddButtonListen(_button_battle, () =>
                        {
                            // Starts normal level 6.
                            EnterNormalBattleLevel(6);
                            ReclaimPanelDialog(_dialog_obj);
                            _data.panel_06.gameObject.SetActive(false);
                            OnClick_NextStep();
                        });
                });
                break;
        }
    }

    #endregion

    #region IntensifyPlane
    /// <summary>
    /// Single step: the tech lab clone opens the hangar through ClickHanger, and the guide
    /// advances.
    /// </summary>
    void Layout_IntensifyPlane(int _step)
    {
        UIGuideIntensifyPlane _data = ui_data as UIGuideIntensifyPlane;
        GameObject _dialog_obj = null;
        switch (_step)
        {
            case 1:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_01.gameObject.SetActive(true);
                string _text = CSVHelper.GetText(ETextType.Text_Guide_IntensifyPlane_01);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_01, _text, true);
                Button _button_tech_lab = GetCloneBtn(SingletonUI<UIWorldMain>.Instance.Mono.button_tech_lab, _data.node_btn_tech_lab);
                SetGuideArrow(_data.obj_arrow, _button_tech_lab.transform);
                AddButtonListen(_button_tech_lab, () =>
                    {
                        SingletonUI<UIWorldMain>.Instance.ClickHanger();
                        ReclaimPanelDialog(_dialog_obj);
                        _data.panel_01.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                break;
        }
    }
    #endregion

    #region EnterBossLevel
    /// <summary>
    /// Enter level 7 from entry 6, explain it on the level explanation popup, then a third step
    /// that only advances.
    /// </summary>
    void Layout_EnterBossLevel(int _step)
    {
        UIGuideEnterBossLevel _data = ui_data as UIGuideEnterBossLevel;
        switch (_step)
        {
            case 1:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UILevel>.Instance, UIBase.EN_UIANIWhen.ui_menu_content_show, () =>
                    {
                        _data.panel_01.gameObject.SetActive(true);
                        string _text = CSVHelper.GetText(ETextType.Text_Guide_EnterBossLevel_01);
                        GameObject _dialog_obj = SetPanelDialog(_data.panel_dialog_01, _text, true);
                        // Entry index 6 corresponds to level number 7.
                        Transform _level_tr = GetCloneTranform(SingletonUI<UILevel>.Instance.GuideGetLevel(6).transform, _data.node_btn_level, false);
                        Button _button_level = _level_tr.GetComponentInChildren<Button>();
                        SetGuideArrow(_data.obj_arrow, _button_level.transform);
                        AddButtonListen(_button_level, () =>
                            {
                                ReclaimPanelDialog(_dialog_obj);
                                SingletonUI<UILevel>.Instance.ClickEnterLevel(7);
                                _data.panel_01.gameObject.SetActive(false);
                                OnClick_NextStep();
                            });
                    });
                break;
            case 2:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UILevelExplain>.Instance, UIBase.EN_UIANIWhen.ui_open, () =>
                    {
                        _data.panel_02.gameObject.SetActive(true);
                        string _text = CSVHelper.GetText(ETextType.Text_Guide_EnterBossLevel_02);
                        GameObject _dialog_obj = SetPanelDialog(_data.panel_dialog_02, _text, false);
                        AddButtonListen(_data.button_dialog_01, () =>
                            {
                                ReclaimPanelDialog(_dialog_obj);
                                _data.panel_02.gameObject.SetActive(false);
                                OnClick_NextStep();
                            });
                    });
                break;
            case 3:
                // Advances at once, so this step shows nothing.
                OnClick_NextStep();
                break;
        }
    }
    #endregion

    #region Task
    /// <summary>
    /// Four steps: open achievements, claim reward 0 in the task UI, confirm the item popup, then a
    /// closing dialog once that popup has closed.
    /// </summary>
    void Layout_Task(int _step)
    {
        UIGuideTask _data = ui_data as UIGuideTask;
        GameObject _dialog_obj = null;
        switch (_step)
        {
            case 1:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_01.gameObject.SetActive(true);
                string _text = CSVHelper.GetText(ETextType.Text_Guide_Task_01);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_01, _text, false);
                Button _button_achievement = GetCloneBtn(SingletonUI<UIWorldMain>.Instance.Mono.button_achievement, _data.node_btn_achievement);
                SetGuideArrow(_data.obj_arrow, _button_achievement.transform);
                AddButtonListen(_button_achievement, () =>
                    {
                        SingletonUI<UIWorldMain>.Instance.ClickAchievement();
                        ReclaimPanelDialog(_dialog_obj);
                        _data.panel_01.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                break;
            case 2:
                SetGuideBg(_data.image_guide_bg, true, false);
                // Two waits in a row: first for the task UI to exist, then for its content
                // animation.
                WaitRWUIInistance(true, () =>
                {
                    WaitUIPanelAni(SingletonUI<UITask>.Instance, UIBase.EN_UIANIWhen.ui_menu_content_show, () =>
                        {
                            _data.panel_02.gameObject.SetActive(true);
                            string _text_02 = CSVHelper.GetText(ETextType.Text_Guide_Task_02);
                            _dialog_obj = SetPanelDialog(_data.panel_dialog_02, _text_02, true);
                            // The task UI's reward button 0 is cloned; its tap claims reward 0
                            // through GuideGetReward.
                            Button _button_canget = GetCloneBtn(SingletonUI<UITask>.Instance.GuideGetRewardBtn(0), _data.node_btn_can_get);
                            SetGuideArrow(_data.obj_arrow, _button_canget.transform);
                            AddButtonListen(_button_canget, () =>
                                {
                                    SingletonUI<UITask>.Instance.GuideGetReward(0);
                                    ReclaimPanelDialog(_dialog_obj);
                                    _data.panel_02.gameObject.SetActive(false);
                                    OnClick_NextStep();
                                });
                        });
                });
                break;
            case 3:
                SetGuideBg(_data.image_guide_bg, false, false);
                WaitUIPanelAni(SingletonUI<UIOwnItem>.Instance, UIBase.EN_UIANIWhen.ui_open, () =>
                    {
                        // Builds the step 0.8 scaled seconds after the item popup opens.
                        StartWaitSecond(0.8f, false, () =>
                            {
                                _data.panel_03.gameObject.SetActive(true);
                                Button _button_confirm = GetCloneBtn(SingletonUI<UIOwnItem>.Instance.Mono.button_confirm, _data.node_btn_confirm);
                                // The clone is activated explicitly before the arrow is placed.
                                _button_confirm.gameObject.SetActive(true);
                                SetGuideArrow(_data.obj_arrow, _button_confirm.transform, 90);
                                AddButtonListen(_button_confirm, () =>
                                    {
                                        // Stored so step 4 waits for the item popup's close
                                        // animation.
                                        ui_base = SingletonUI<UIOwnItem>.Instance;
                                        SingletonUI<UIOwnItem>.Instance.ClickConfirm();
                                        _data.panel_03.gameObject.SetActive(false);
                                        OnClick_NextStep();
                                    });
                            });
                    });
                break;
            case 4:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(ui_base, UIBase.EN_UIANIWhen.ui_close, () =>
                    {
                        _data.panel_04.gameObject.SetActive(true);
                        string _text_04 = CSVHelper.GetText(ETextType.Text_Guide_Task_03);
                        _dialog_obj = SetPanelDialog(_data.panel_dialog_03, _text_04, true);
                        AddButtonListen(_data.button_dialog_01, () =>
                            {
                                ReclaimPanelDialog(_dialog_obj);
                                _data.panel_04.gameObject.SetActive(false);
                                OnClick_NextStep();
                            });
                    });
                break;
        }
    }
    #endregion

    #region AdvancedWeapon
    /// <summary>
    /// Six steps: open the weapon screen with a guide sort, select entry 0, open intensify and
    /// press advanced, then two steps that only advance, the first after the third panel has shown.
    /// </summary>
    void Layout_AdvancedWeapon(int _step)
    {
        UIGuideAdvancedWeapon _data = ui_data as UIGuideAdvancedWeapon;
        GameObject _dialog_obj = null;
        switch (_step)
        {
            case 1:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_01.gameObject.SetActive(true);
                string _text = CSVHelper.GetText(ETextType.Text_Guide_AdvancedWeapon_01);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_01, _text, true);
                Button _button_weapon = GetCloneBtn(SingletonUI<UIWorldMain>.Instance.Mono.button_weapon, _data.node_btn_weapon);
                SetGuideArrow(_data.obj_arrow, _button_weapon.transform);
                AddButtonListen(_button_weapon, () =>
                    {
                        SingletonUI<UIWorldMain>.Instance.ClickWeapon();
                        ReclaimPanelDialog(_dialog_obj);
                        _data.panel_01.gameObject.SetActive(false);
                        // GuideSortWeapon is called with a fixed value right after the screen
                        // opens, before entry 0 is cloned in step 2.
                        SingletonUI<UIEquipMain>.Instance.GuideSortWeapon(20101);
                        OnClick_NextStep();
                    });
                break;
            case 2:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UIEquipMain>.Instance, UIBase.EN_UIANIWhen.ui_menu_content_show, () =>
                {
                    _data.panel_02.gameObject.SetActive(true);
                    string _text_02 = CSVHelper.GetText(ETextType.Text_Guide_AdvancedWeapon_02);
                    _dialog_obj = SetPanelDialog(_data.panel_dialog_02, _text_02, false);
                    Transform _equip_weapon_tr = GetCloneTranform(SingletonUI<UIEquipMain>.Instance.GetLibEquipTransformGuide(0), _data.panel_02, true);
                    _equip_weapon_tr.SetSiblingIndex(0);

                    RectTransform _image_weapon_kuang_rt = _data.image_select_weapon_kuang.GetComponent<RectTransform>();
                    SetSameRectTransformInfo(_image_weapon_kuang_rt, _equip_weapon_tr);
                    SetGuideArrow(_data.obj_arrow, _image_weapon_kuang_rt);
                    AddButtonListen(_data.button_select_weapon_kuang, () =>
                        {
                            SingletonUI<UIEquipMain>.Instance.GuideClickEquip(0);
                            ReclaimPanelDialog(_dialog_obj);
                            _data.panel_02.gameObject.SetActive(false);
                            OnClick_NextStep();
                        });
                });
                break;
            case 3:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UIEquipMain>.Instance, UIBase.EN_UIANIWhen.ui_second_panel_show, () =>
                {
                    _data.panel_03.gameObject.SetActive(true);
                    string _text_03 = CSVHelper.GetText(ETextType.Text_Guide_AdvancedWeapon_03);
                    _dialog_obj = SetPanelDialog(_data.panel_dialog_03, _text_03, true);

                    Button _button_intensify = GetCloneBtn(SingletonUI<UIEquipMain>.Instance.Mono.button_intensify, _data.node_btn_intensify);
                    SetGuideArrow(_data.obj_arrow, _button_intensify.transform);
                    AddButtonListen(_button_intensify, () =>
                    {
                        SingletonUI<UIEquipMain>.Instance.ClickIntensify();
                        ReclaimPanelDialog(_dialog_obj);
                        _data.panel_03.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                });
                break;
            case 4:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_04.gameObject.SetActive(true);
                string _text_04 = CSVHelper.GetText(ETextType.Text_Guide_AdvancedWeapon_04);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_04, _text_04, true);
                Button _button_advanced = GetCloneBtn(SingletonUI<UIEquipMain>.Instance.Mono.intensify_mono.button_advanced, _data.node_btn_advanced);
                SetGuideArrow(_data.obj_arrow, _button_advanced.transform);
                AddButtonListen(_button_advanced, () =>
                    {
                        SingletonUI<UIEquipMain>.Instance.GuideClickAdvanced();
                        ReclaimPanelDialog(_dialog_obj);
                        _data.panel_04.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                break;
            case 5:
                // Shows nothing; advances when the equip UI's third panel has shown.
                WaitUIPanelAni(SingletonUI<UIEquipMain>.Instance, UIBase.EN_UIANIWhen.ui_third_panel_show, () =>
                {
                    OnClick_NextStep();
                });
                break;
            case 6:
                OnClick_NextStep();
                break;
        }
    }
    #endregion

    #region ResolveWeapon
    /// <summary>
    /// Four steps: open the weapon screen with the same guide sort, select entry 0, press resolve
    /// through its clone, then a step that only advances.
    /// </summary>
    void Layout_ResolveWeapon(int _step)
    {
        UIGuideResolveWeapon _data = ui_data as UIGuideResolveWeapon;
        GameObject _dialog_obj = null;
        switch (_step)
        {
            case 1:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_01.gameObject.SetActive(true);
                string _text = CSVHelper.GetText(ETextType.Text_Guide_ResolveWeapon_01);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_01, _text, true);
                // The real weapon button's handlers run first, then the sort and the advance.
                Button _button_weapon = CloneBtn(SingletonUI<UIWorldMain>.Instance.Mono.button_weapon, _data.node_btn_weapon, () =>
                    {
                        ReclaimPanelDialog(_dialog_obj);
                        _data.panel_01.gameObject.SetActive(false);
                        SingletonUI<UIEquipMain>.Instance.GuideSortWeapon(20101);
                        OnClick_NextStep();
                    }, true);
                SetGuideArrow(_data.obj_arrow, _button_weapon.transform);
                break;
            case 2:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UIEquipMain>.Instance, UIBase.EN_UIANIWhen.ui_menu_content_show, () =>
                    {
                        _data.panel_02.gameObject.SetActive(true);
                        Transform _equip_weapon_tr = GetCloneTranform(SingletonUI<UIEquipMain>.Instance.GetLibEquipTransformGuide(0), _data.panel_02, true);
                        _equip_weapon_tr.SetSiblingIndex(0);
                        // The select button itself is fitted over the cloned entry here.
                        RectTransform _image_weapon_kuang_rt = _data.button_select_weapon_kuang.GetComponent<RectTransform>();
                        SetSameRectTransformInfo(_image_weapon_kuang_rt, _equip_weapon_tr);
                        SetGuideArrow(_data.obj_arrow, _image_weapon_kuang_rt);
                        AddButtonListen(_data.button_select_weapon_kuang, () =>
                        {
                            SingletonUI<UIEquipMain>.Instance.GuideClickEquip(0);
                            _data.panel_02.gameObject.SetActive(false);
                            OnClick_NextStep();
                        });
                    });
                break;
            case 3:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UIEquipMain>.Instance, UIBase.EN_UIANIWhen.ui_second_panel_show, () =>
                {
                    _data.panel_03.gameObject.SetActive(true);
                    Button _button_resolve = CloneBtn(SingletonUI<UIEquipMain>.Instance.Mono.button_resolve, _data.node_btn_resolve, () =>
                        {
                            _data.panel_03.gameObject.SetActive(false);
                            OnClick_NextStep();
                        }, true);
                    SetGuideArrow(_data.obj_arrow, _button_resolve.transform);
                });
                break;
            case 4:
                OnClick_NextStep();
                break;
        }
    }
    #endregion

    #region CompoundSameGem
    /// <summary>
    /// Three steps: open the pack, tap the first pack cell, then a dialog about the gem.
    /// </summary>
    void Layout_CompoundSameGem(int _step)
    {
        UIGuideCompoundSameGem _data = ui_data as UIGuideCompoundSameGem;
        GameObject _dialog_obj = null;
        switch (_step)
        {
            case 1:
                SetGuideBg(_data.image_guide_bg, true, false);
                _data.panel_01.gameObject.SetActive(true);
                string _text = CSVHelper.GetText(ETextType.Text_Guide_CompoundSameGem_01);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_01, _text, true);
                Button _button_pack = CloneBtn(SingletonUI<UIWorldMain>.Instance.Mono.button_pack, _data.node_btn_pack, () =>
                    {
                        ReclaimPanelDialog(_dialog_obj);
                        _data.panel_01.gameObject.SetActive(false);
                        OnClick_NextStep();
                    }, true);
                SetGuideArrow(_data.obj_arrow, _button_pack.transform);
                break;
            case 2:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UIPack>.Instance, UIBase.EN_UIANIWhen.ui_menu_content_show, () =>
                    {
                        _data.panel_02.gameObject.SetActive(true);
                        // The real cell's transform and its Lib_Pack_Cell are read before cloning.
                        Transform _pack_tr = SingletonUI<UIPack>.Instance.GetPackCellObj(0).transform;
                        Lib_Pack_Cell _lib_cell = _pack_tr.GetComponentInChildren<Lib_Pack_Cell>();
                        // A visible clone of cell 0. The gem kuang is fitted over the real cell's
                        // button, and its tap invokes that real button's onClick.
                        Transform _clone_pack_tr = GetCloneTranform(_pack_tr, _data.panel_02, true, false);
                        _clone_pack_tr.SetAsFirstSibling();
                        SetSameRectTransformInfo(_data.button_gem_kuang.transform, _lib_cell.button_cell.transform);
                        AddButtonListen(_data.button_gem_kuang, () =>
                            {
                                _lib_cell.button_cell.onClick.Invoke();
                                _data.panel_02.gameObject.SetActive(false);
                                OnClick_NextStep();
                            });
                        SetGuideArrow(_data.obj_arrow, _data.button_gem_kuang.transform);
                    });
                break;
            case 3:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UIPack>.Instance, UIBase.EN_UIANIWhen.ui_second_panel_show, () =>
                {
                    _data.panel_03.gameObject.SetActive(true);
                    string _gem_desc = CSVHelper.GetText(ETextType.Text_Guide_CompoundSameGem_02);
                    _dialog_obj = SetPanelDialog(_data.panel_dialog_02, _gem_desc, false);
                    AddButtonListen(_data.button_dialog_01, () =>
                        {
                            ReclaimPanelDialog(_dialog_obj);
                            _data.panel_03.gameObject.SetActive(false);
                            OnClick_NextStep();
                        });
                });
                break;
        }
    }
    #endregion

    #region EnterEndlessLevel
    /// <summary>
    /// Two steps on the level screen: a dialog, then the mask is hidden and the arrow left on the
    /// real endless start button as the guide advances.
    /// </summary>
    void Layout_EnterEndlessLevel(int _step)
    {
        UIGuideEnterEndlessLevel _data = ui_data as UIGuideEnterEndlessLevel;
        GameObject _dialog_obj = null;
        switch (_step)
        {
            case 1:
                SetGuideBg(_data.image_guide_bg, true, false);
                string _text = CSVHelper.GetText(ETextType.Text_Guide_EnterEndlessLevel);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_01, _text, true);
                AddButtonListen(_data.button_dialog_01, () =>
                    {
                        ReclaimPanelDialog(_dialog_obj);
                        OnClick_NextStep();
                    });
                break;
            case 2:
                _data.image_guide_bg.gameObject.SetActive(false);
                // The arrow now lives under the real button, so it stays after the guide ends.
                SetGuideArrow(_data.obj_arrow, SingletonUI<UILevel>.Instance.Mono.button_start_endless.transform);
                OnClick_NextStep();
                break;
        }
    }
    #endregion

    #region ContinueBattle
    /// <summary>
    /// Single step: the battle button clone enters normal level data_obj, which must be a boxed int
    /// or the cast throws.
    /// </summary>
    void Layout_ContinueBattle(int _step)
    {
        UIGuideContinueBattle _data = ui_data as UIGuideContinueBattle;
        GameObject _dialog_obj = null;
        switch (_step)
        {
            case 1:
                SetGuideBg(_data.image_guide_bg, true, false);
                string _text = CSVHelper.GetText(ETextType.Text_Guide_ContinueBattle);
                _dialog_obj = SetPanelDialog(_data.panel_dialog_01, _text, true);
                Button _button_battle = GetCloneBtn(SingletonUI<UIWorldMain>.Instance.Mono.button_battle, _data.node_btn_battle);
                SetGuideArrow(_data.obj_arrow, _button_battle.transform);
                AddButtonListen(_button_battle, () =>
                    {
                        EnterNormalBattleLevel((int)data_obj);
                        ReclaimPanelDialog(_dialog_obj);
                        OnClick_NextStep();
                    }, true);
                break;
        }
    }
    #endregion

    #region UnlockEndless
    /// <summary>
    /// Single step after the AsSoon wait of 0.3 scaled seconds: a dialog and the endless button
    /// clone.
    /// </summary>
    void Layout_UnlockEndless(int _step)
    {
        UIGuideUnlockEndless _data = ui_data as UIGuideUnlockEndless;
        GameObject _dialog_obj = null;
        switch (_step)
        {
            case 1:
                SetGuideBg(_data.image_guide_bg, true, false);
                StartWaitSecond(GetPanelTransitionTime(EN_TransitionType.AsSoon), false, () =>
                    {
                        string _text = CSVHelper.GetText(ETextType.Text_Guide_UnlockEndless);
                        _dialog_obj = SetPanelDialog(_data.panel_dialog_01, _text, true);
                        Button _button_endless = CloneBtn(SingletonUI<UIWorldMain>.Instance.Mono.button_endless, _data.node_btn_endless, () =>
                            {
                                ReclaimPanelDialog(_dialog_obj);
                                OnClick_NextStep();
                            }, true);
                        SetGuideArrow(_data.obj_arrow, _button_endless.transform);
                    });
                break;
        }
    }
    #endregion

    #region UnlockEliteLevel
    /// <summary>
    /// Open the elite tab through its clone, enter level 1 from entry 0, then a step that only
    /// advances.
    /// </summary>
    void Layout_UnlockEliteLevel(int _step)
    {
        UIGuideUnlockEliteLevel _data = ui_data as UIGuideUnlockEliteLevel;
        GameObject _dialog_obj = null;
        switch (_step)
        {
            case 1:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UILevel>.Instance, UIBase.EN_UIANIWhen.ui_menu_content_show, () =>
                    {
                        _data.panel_01.gameObject.SetActive(true);
                        string _text = CSVHelper.GetText(ETextType.Text_Guide_UnlockEliteLevel_01);
                        _dialog_obj = SetPanelDialog(_data.panel_dialog_01, _text, false);
                        // Elite button clone: the real button's handlers run first, then the guide
                        // advances; the arrow sits below it.
                        Button _button_elite = CloneBtn(SingletonUI<UILevel>.Instance.Mono.button_elite, _data.node_btn_elite, () =>
                            {
                                ReclaimPanelDialog(_dialog_obj);
                                _data.panel_01.gameObject.SetActive(false);
                                OnClick_NextStep();
                            }, true);
                        SetGuideArrow(_data.obj_arrow, _button_elite.transform, 180);
                    });
                break;
            case 2:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UILevel>.Instance, UIBase.EN_UIANIWhen.ui_menu_content_show, () =>
                {
                    _data.panel_02.gameObject.SetActive(true);
                    // Entry index 0 corresponds to level number 1.
                    Transform _level_tr = GetCloneTranform(SingletonUI<UILevel>.Instance.GuideGetLevel(0).transform, _data.node_btn_level, false);
                    Button _button_level = _level_tr.GetComponentInChildren<Button>();
                    SetGuideArrow(_data.obj_arrow, _button_level.transform);
                    AddButtonListen(_button_level, () =>
                    {
                        SingletonUI<UILevel>.Instance.ClickEnterLevel(1);
                        _data.panel_02.gameObject.SetActive(false);
                        OnClick_NextStep();
                    });
                });
                break;
            case 3:
                OnClick_NextStep();
                break;
        }
    }
    #endregion

    #region UnlockPurgatoryLevel
    /// <summary>
    /// Same three-step flow as UnlockEliteLevel, for the purgatory tab.
    /// </summary>
    void Layout_UnlockPurgatoryLevel(int _step)
    {
        UIGuideUnlockPurgatoryLevel _data = ui_data as UIGuideUnlockPurgatoryLevel;
        GameObject _dialog_obj = null;
        switch (_step)
        {
            case 1:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UILevel>.Instance, UIBase.EN_UIANIWhen.ui_menu_content_show, () =>
                {
                    _data.panel_01.gameObject.SetActive(true);
                    string _text = CSVHelper.GetText(ETextType.Text_Guide_UnlockPurgatoryLevel);
                    _dialog_obj = SetPanelDialog(_data.panel_dialog_01, _text, false);
                    Button _button_purgatory = CloneBtn(SingletonUI<UILevel>.Instance.Mono.button_purgatory, _data.node_btn_purgatory, () =>
                    {
                        ReclaimPanelDialog(_dialog_obj);
                        _data.panel_01.gameObject.SetActive(false);
                        OnClick_NextStep();
                    }, true);
                    SetGuideArrow(_data.obj_arrow, _button_purgatory.transform,180);
                });
                break;
            case 2:
                SetGuideBg(_data.image_guide_bg, true, false);
                WaitUIPanelAni(SingletonUI<UILevel>.Instance, UIBase.EN_UIANIWhen.ui_menu_content_show, () =>
                    {
                        _data.panel_02.gameObject.SetActive(true);
                        Transform _level_tr = GetCloneTranform(SingletonUI<UILevel>.Instance.GuideGetLevel(0).transform, _data.node_btn_level, false);
                        Button _button_level = _level_tr.GetComponentInChildren<Button>();
                        SetGuideArrow(_data.obj_arrow, _button_level.transform);
                        AddButtonListen(_button_level, () =>
                        {
                            SingletonUI<UILevel>.Instance.ClickEnterLevel(1);
                            _data.panel_02.gameObject.SetActive(false);
                            OnClick_NextStep();
                        });
                    });
                break;
            case 3:
                OnClick_NextStep();
                break;
        }
    }
    #endregion
}
