using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world screen: the buttons to the battles, the pack, the plane's weapons, the hangar, the
/// handbook, the tasks, the shop and the community, and the music and sound switches. It brings up
/// the plane (UIPlane) with it, slides its panels away while a full screen window is open, and starts
/// the guide of the main view once it is shown.
/// </summary>
public class UIWorldMain : SingletonUI<UIWorldMain>
{
    private UIWorldMainMono mono;
    private bool is_panels_show = true;
    private Vector3 panel_left_pos;
    private Vector3 panel_right_pos;
    private Vector3 panel_bottom_pos;

    public UIWorldMain()
    {
        assetName = "UI_WorldMain";
        type = EUIType.None;
        IsMain = true;
    }

    public UIWorldMainMono Mono
    {
        get
        {
            if (mono == null)
            {
                mono = GetUIMono<UIWorldMainMono>();
            }
            return mono;
        }
    }

    protected override void DoStart()
    {
        mono = GetUIMono<UIWorldMainMono>();
        if (mono == null)
        {
            return;
        }
        Init();
        EventRegister(true);
    }

    protected override void DoPanelAniOver(bool _is_open)
    {
        if (!_is_open || ShowNewUnlock())
        {
            return;
        }
        if (Singleton<GuideManager>.Instance.CheckGuide(EGuideCheckWhen.Pop_MainViewUI))
        {
            return;
        }
        // While the novice gift is not bought yet, the world offers it each time it opens.
        ShopData _novice_gift = Singleton<ShopDataManager>.Instance.NoviceGift;
        if (_novice_gift != null && _novice_gift.BuyCount < _novice_gift.LimitBuy)
        {
            Singleton<UIHandler>.Instance.CreateUI<UINoviceGift, UINoviceGiftMono>(EUIDepth.MainFront);
        }
    }

    /// <summary>
    /// A system opened since the world was last shown flies its world button (arg1 of its
    /// system_unlock.csv row) into place; the opening goes on when it lands. Systems with no button
    /// here are passed over.
    /// </summary>
    private bool ShowNewUnlock()
    {
        CSVSystem_unlock _table;
        while ((_table = Singleton<SystemUnlockManager>.Instance.TakeNewUnlock()) != null)
        {
            ButtonUnlockAni _btn = System.Array.Find(mono.GetComponentsInChildren<ButtonUnlockAni>(true), a => a.name == _table.arg1);
            if (_btn != null)
            {
                UINewOptionUnlock _ui = Singleton<UIHandler>.Instance.CreateUI<UINewOptionUnlock, UINewOptionUnlockMono>(EUIDepth.MainFront);
                _ui.Init(_btn, () => { _ui.Close(); DoPanelAniOver(true); }, null);
                return true;
            }
        }
        return false;
    }

    protected override void DoClose()
    {
        EventRegister(false);
    }

    private void EventRegister(bool _register)
    {
        if (_register)
        {
            Singleton<EventManager>.Instance.RefreshAllTaskData += RefreshTaskRedPoint;
            Singleton<EventManager>.Instance.TaskGetReward += OnTaskGetReward;
            Singleton<EventManager>.Instance.AchieveGetReward += OnAchieveGetReward;
            Singleton<EventManager>.Instance.RefreshShopRedPoint += RefreshShopRedPoint;
            Singleton<EventManager>.Instance.KTplayHasNotification += RefreshKTplayRedPoint;
        }
        else
        {
            Singleton<EventManager>.Instance.RefreshAllTaskData -= RefreshTaskRedPoint;
            Singleton<EventManager>.Instance.TaskGetReward -= OnTaskGetReward;
            Singleton<EventManager>.Instance.AchieveGetReward -= OnAchieveGetReward;
            Singleton<EventManager>.Instance.RefreshShopRedPoint -= RefreshShopRedPoint;
            Singleton<EventManager>.Instance.KTplayHasNotification -= RefreshKTplayRedPoint;
        }
    }

    private void Init()
    {
        Register(mono.button_battle, ClickBattle);
        Register(mono.button_pack, ClickPack);
        Register(mono.button_weapon, ClickWeapon);
        Register(mono.button_handbook, ClickHandbook);
        Register(mono.button_achievement, ClickAchievement);
        Register(mono.button_rotate_all_gun, ClickRotateAllWeapon);
        Register(mono.button_shop, ClickShop);
        Register(mono.button_ktplay, () => SingletonMono<LorbeVik.Platform>.Instance.Agent.ShowKTplay());
        Register(mono.button_music, () => SingletonMono<AudioManager>.Instance.ToggleMusic());
        Register(mono.button_sound, () => SingletonMono<AudioManager>.Instance.ToggleSound());
        Singleton<UITool>.Instance.IntBtnSystemUnlcok(mono.button_tech_lab, ESystemUnlockType.techLab, ClickHanger, false);
        Singleton<UITool>.Instance.IntBtnSystemUnlcok(mono.button_endless, ESystemUnlockType.endless, ClickEndless, false);
        mono.button_ktplay.gameObject.SetActive(SingletonMono<LorbeVik.Platform>.Instance.KTPlayAvailable);

        panel_left_pos = mono.panel_left.localPosition;
        panel_right_pos = mono.panel_right.localPosition;
        panel_bottom_pos = mono.panel_bottom.localPosition;
        mono.obj_rotate_all_gun_on.SetActive(false);

        // The plane and its weapon slots belong to the world screen.
        Singleton<UIHandler>.Instance.CreateUI<UIPlane, UIPlaneMono>(EUIDepth.MainFront);

        RefreshTaskRedPoint();
        RefreshShopRedPoint();
        RefreshKTplayRedPoint();
    }

    #region Click
    /// <summary>
    /// The level screen of the chapters; it starts on the normal chapters, so a mode left at endless is
    /// cleared first (the level screen keeps an endless mode and opens its panel).
    /// </summary>
    public void ClickBattle()
    {
        Singleton<LevelDataManager>.Instance.SetLevelMode(ELevelType.None);
        Singleton<CClientSendMessage>.Instance.SendCreateLevel();
    }

    /// <summary>
    /// The level screen opened on its endless panel.
    /// </summary>
    public void ClickEndless()
    {
        Singleton<LevelDataManager>.Instance.SetLevelMode(ELevelType.Endless);
        Singleton<CClientSendMessage>.Instance.SendCreateLevel();
    }

    public void ClickPack()
    {
        Singleton<UIHandler>.Instance.CreateUI<UIPack, UIPackMono>(EUIDepth.MainFront);
    }

    /// <summary>
    /// The hangar covers the screen, so the world panels slide away until it closes.
    /// </summary>
    public void ClickHanger()
    {
        TweenPanels(false);
        Singleton<UIHandler>.Instance.CreateUI<UIHangar, UIHangarMono>(EUIDepth.MainFront);
    }

    /// <summary>
    /// The equipment window opens beside the plane; the world panels slide away until it closes.
    /// </summary>
    public void ClickWeapon()
    {
        if (SingletonUI<UIPlane>.Instance == null)
        {
            return;
        }
        TweenPanels(false);
        Singleton<UIHandler>.Instance.CreateUI<UIEquipMain, UIEquipMainMono>(EUIDepth.MainFront);
    }

    /// <summary>
    /// Turns the rotation of all the plane's weapons on or off; the button shows the mode.
    /// </summary>
    public void ClickRotateAllWeapon()
    {
        if (SingletonUI<UIPlane>.Instance == null)
        {
            return;
        }
        bool _is_rotate = SingletonUI<UIPlane>.Instance.ClickRotateAllWeapon();
        mono.obj_rotate_all_gun_on.SetActive(_is_rotate);
    }

    public void ClickHandbook()
    {
        Singleton<UIHandler>.Instance.CreateUI<UIHandbook, UIHandbookMono>(EUIDepth.MainFront);
    }

    public void ClickAchievement()
    {
        Singleton<UIHandler>.Instance.CreateUI<UITask, UITaskMono>(EUIDepth.MainFront);
    }

    public void ClickShop()
    {
        Global.MyPlayer.ShopRedPointClick = true;
        RefreshShopRedPoint();
        Singleton<UIHandler>.Instance.CreateUI<UIShop, UIShopMono>(EUIDepth.MainFront);
    }
    #endregion

    /// <summary>
    /// Slides the world panels out (false) or back to their places (true).
    /// </summary>
    public void TweenPanels(bool _show)
    {
        if (root == null || is_panels_show == _show)
        {
            return;
        }
        is_panels_show = _show;
        TweenPanel(mono.panel_left, panel_left_pos, EUIAppearType.PopRight, _show);
        TweenPanel(mono.panel_right, panel_right_pos, EUIAppearType.PopLeft, _show);
        TweenPanel(mono.panel_bottom, panel_bottom_pos, EUIAppearType.PopUp, _show);
    }

    private void TweenPanel(Transform _panel, Vector3 _pos, EUIAppearType _type, bool _show)
    {
        if (_show)
        {
            // The slide in ends where the panel rests, so it starts from there.
            _panel.localPosition = _pos;
        }
        UIUtility.OpenUI(_panel, _type, _show, null);
    }

    #region RedPoint
    private void RefreshTaskRedPoint()
    {
        if (root == null)
        {
            return;
        }
        TaskManager _task = Singleton<TaskManager>.Instance;
        List<TaskData> _main_list = _task.TaskList(ETaskType.MainTask);
        bool _can_receive = _task.AchievementCanReceive() > 0;
        if (_main_list != null)
        {
            _can_receive = _can_receive || _main_list.Exists(a => a.TaskState == TaskData.Enum_TaskState.canReceive);
        }
        UIUtility.SetRedPoint(mono.button_achievement, _can_receive);
    }

    private void OnTaskGetReward(TaskData _data)
    {
        RefreshTaskRedPoint();
    }

    private void OnAchieveGetReward(AchievementData _data)
    {
        RefreshTaskRedPoint();
    }

    private void RefreshShopRedPoint()
    {
        if (root == null || Global.MyPlayer == null)
        {
            return;
        }
        UIUtility.SetRedPoint(mono.button_shop, !Global.MyPlayer.ShopRedPointClick);
    }

    private void RefreshKTplayRedPoint()
    {
        if (root == null)
        {
            return;
        }
        UIUtility.SetRedPoint(mono.button_ktplay, SingletonMono<LorbeVik.Platform>.Instance.KTplayHasMessage);
    }
    #endregion
}
