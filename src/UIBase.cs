/*
 * Defines the base of every window and the enums that name windows, their layers and their appear
 * effects. UIHandler gives a window its root and mono, then SetInitParam builds the mask,
 * publishes the instance, runs DoStart and plays the opening effect. Close plays the closing
 * effect first when there is one. ForceClose then tears the window down: subclass cleanup, removal
 * from UIHandler, destroying the root, clearing the instance and firing the ui_close callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public enum EUIDepth
{
    Background,
    MainBack,
    MainFront,
    Transitions,
}

public enum EUISubType
{
    None,
}

public enum EUIAppearType
{
    None,
    PopUp,
    PopDown,
    PopLeft,
    PopRight,
    TransformBig,
    Expand,
    FadeIn,
    FadeOut,
}

public enum EUIType
{
    None,
    Battle,
    BuySweepCard,
    ChestReward,
    Handbook,
    Hangar,
    ItemInfo,
    Level,
    MessageBox,
    MonsterIntroduce,
    NewItemIntroduce,
    NewOptionUnlock,
    NoviceGift,
    OwnItem,
    Pack,
    PauseGame,
    Plane,
    Shop,
    Story,
    Task,
    TransitionsFade,
    TwiceConfirm,
}

/// <summary>
/// A window: UIHandler builds it from its prefab, links its mono and runs DoStart at once; it closes
/// through Close (with its closing effect) or ForceClose.
/// </summary>
public abstract class UIBase
{
    /// <summary>
    /// Named moments of a window's animations. The base class reports only ui_open and ui_close; a
    /// subclass reports the others itself, as the endless result does with ui_menu_content_show
    /// once its opening ends.
    /// </summary>
    public enum EN_UIANIWhen
    {
        ui_open,
        ui_close,
        ui_menu_content_show,
        ui_second_panel_show,
        ui_second_panel_hide,
        ui_third_panel_show,
        ui_third_panel_hide,
        ui_number_add_effect,
        ui_menu_upgrade_ask_show,
        ui_menu_upgrade_ask_close,
        ui_battle_level,
        ui_battle_result,
    }

    /// <summary>
    /// A call made when the window reaches a moment of its animations; a once call is dropped after it runs.
    /// </summary>
    public class UIAniEventCallBack
    {
        public EN_UIANIWhen when;
        public bool is_once;
        public Action action;

        public UIAniEventCallBack(EN_UIANIWhen _when, bool _is_once, Action _action)
        {
            when = _when;
            is_once = _is_once;
            action = _action;
        }
    }

    protected string assetName;
    protected EUIType type = EUIType.None;
    /// <summary>
    /// With None, PlayOpenEffect runs its callback at once and Close goes straight to ForceClose,
    /// so opening and closing finish within the same call.
    /// </summary>
    protected EUIAppearType appear_type = EUIAppearType.None;
    protected GameObject root;

    private UIMono ui_mono;
    private GameObject mask_obj;
    private bool is_visible = false;
    /// <summary>
    /// Set while the closing effect plays, so a second Close (such as a second tap on the mask)
    /// starts no second effect; ForceClose still works meanwhile.
    /// </summary>
    private bool is_closing = false;
    private List<UIAniEventCallBack> ani_callback_list = new List<UIAniEventCallBack>();

    public bool IsMain { get; protected set; }
    public bool IsNeedMask { get; protected set; }
    public bool IsNoNeedCache { get; protected set; }
    public bool IsDontDestroy { get; protected set; }
    public bool IsNeedMaskClose { get; protected set; }
    public bool IsNoStartOpenUI { get; protected set; }
    public bool IsNoEndOpenUI { get; protected set; }

    public string AssetName
    {
        get { return assetName; }
    }

    public EUIType Type
    {
        get { return type; }
    }

    /// <summary>
    /// True only while the window was last shown and its root still exists and is active itself.
    /// </summary>
    public bool Visible
    {
        get { return is_visible && root != null && root.activeSelf; }
    }

    public void SetUIMono(UIMono _mono)
    {
        ui_mono = _mono;
    }

    public UIMono GetUIMono()
    {
        return ui_mono;
    }

    public T GetUIMono<T>() where T : UIMono
    {
        return ui_mono as T;
    }

    /// <summary>
    /// Called by UIHandler once the window's object sits on its canvas: DoStart runs at once, then the
    /// opening effect.
    /// </summary>
    public void SetInitParam(GameObject _root, EUISubType _sub_type)
    {
        // The root must be set before CreateMask, which parents the mask to it, and Instance is
        // published before DoStart so that code run from DoStart can already reach the window.
        // CreateMask reads IsNeedMaskClose here, so a subclass must set that flag in its
        // constructor; setting it later does not hook the mask.
        root = _root;
        is_visible = true;
        CreateMask();
        SetInstance(true);
        DoStart();
        // With IsNoStartOpenUI, none of the opening effect, DoPanelAniOver(true) or the ui_open
        // callbacks run for this opening.
        if (IsNoStartOpenUI)
        {
            return;
        }
        PlayOpenEffect(true, () =>
        {
            DoPanelAniOver(true);
            CheckUIAniCallBack(EN_UIANIWhen.ui_open);
        });
    }

    protected virtual void SetInstance(bool _open)
    {
    }

    public void _DoUpdate(int _delta_time)
    {
        if (root == null)
        {
            return;
        }
        DoUpdate(_delta_time);
    }

    public void _DoLateUpdate()
    {
        if (root == null)
        {
            return;
        }
        DoLateUpdate();
    }

    protected virtual void DoStart()
    {
    }

    protected virtual void DoUpdate(int _delta_time)
    {
    }

    protected virtual void DoLateUpdate()
    {
    }

    protected virtual void DoClose()
    {
    }

    protected virtual void DoPanelAniOver(bool _is_open)
    {
    }

    /// <summary>
    /// Plays the closing effect (unless the window has none), then closes for good.
    /// </summary>
    public virtual void Close()
    {
        if (root == null || is_closing)
        {
            return;
        }
        // A window with appear_type TransformBig and IsNoEndOpenUI unset takes the effect path
        // below; with None or with IsNoEndOpenUI it closes at once.
        if (IsNoEndOpenUI || appear_type == EUIAppearType.None)
        {
            ForceClose();
            return;
        }
        is_closing = true;
        PlayOpenEffect(false, () =>
        {
            DoPanelAniOver(false);
            ForceClose();
        });
    }

    public void ForceClose()
    {
        if (root == null)
        {
            return;
        }
        // DoClose runs first, while the root and Instance are still in place for the subclass's
        // cleanup. The ui_close callbacks run last, after the window has left UIHandler and its
        // instance is cleared.
        DoClose();
        Singleton<UIHandler>.Instance.Remove(this);
        UnityEngine.Object.Destroy(root);
        root = null;
        is_visible = false;
        SetInstance(false);
        CheckUIAniCallBack(EN_UIANIWhen.ui_close);
    }

    public void SetActive(bool _active)
    {
        if (root == null)
        {
            return;
        }
        root.SetActive(_active);
        is_visible = _active;
        Singleton<UIHandler>.Instance.AdjustAllUI();
    }

    /// <summary>
    /// Shows or hides the window with its appear effect; a hidden window stays alive for its next use.
    /// </summary>
    protected void SetOpenEffect(bool _open, Action _over_action = null)
    {
        if (root == null)
        {
            return;
        }
        if (_open)
        {
            root.SetActive(true);
            is_visible = true;
            Singleton<UIHandler>.Instance.AdjustAllUI();
            PlayOpenEffect(true, () =>
            {
                DoPanelAniOver(true);
                CheckUIAniCallBack(EN_UIANIWhen.ui_open);
                Utility.DoAction(_over_action);
            });
        }
        else
        {
            PlayOpenEffect(false, () =>
            {
                // The window may have been force closed while the effect played, which leaves root
                // null.
                if (root != null)
                {
                    root.SetActive(false);
                }
                is_visible = false;
                Singleton<UIHandler>.Instance.AdjustAllUI();
                DoPanelAniOver(false);
                Utility.DoAction(_over_action);
            });
        }
    }

    private void PlayOpenEffect(bool _open, Action _over_action)
    {
        // Without a mono there is nothing to animate, so the effect counts as finished at once.
        if (appear_type == EUIAppearType.None || ui_mono == null)
        {
            Utility.DoAction(_over_action);
            return;
        }
        UIUtility.OpenUI(ui_mono.transform, appear_type, _open, _over_action);
    }

    /// <summary>
    /// The mask behind the window: shown while it is the top window that needs one; a tap on it closes
    /// the window when IsNeedMaskClose.
    /// </summary>
    private void CreateMask()
    {
        mask_obj = new GameObject("mask");
        RectTransform _rect = mask_obj.AddComponent<RectTransform>();
        // Black at 0.6 alpha dims what lies behind. The Image takes the taps so they stop at the
        // mask, and the Button turns them into clicks.
        mask_obj.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.6f);
        Button _button = mask_obj.AddComponent<Button>();
        _rect.SetParent(root.transform, false);
        _rect.SetAsFirstSibling();
        _rect.sizeDelta = new Vector2(Screen.width, Screen.height);
        if (IsNeedMaskClose)
        {
            // Close is virtual, so the subclass override runs: on the endless result, a tap on the
            // mask leaves the battle through ClickExit.
            _button.onClick.AddListener(Close);
        }
        mask_obj.SetActive(false);
    }

    public void SetMaskEffect(bool _active)
    {
        if (mask_obj == null)
        {
            return;
        }
        mask_obj.SetActive(_active);
    }

    public GameObject GetMaskObj()
    {
        return mask_obj;
    }

    protected void Register(Button _button, UnityAction _action)
    {
        if (_button == null || _action == null)
        {
            return;
        }
        _button.onClick.AddListener(_action);
    }

    public void SetUIAniCallBack(UIAniEventCallBack _callback)
    {
        if (_callback == null)
        {
            return;
        }
        ani_callback_list.Add(_callback);
    }

    protected void CheckUIAniCallBack(EN_UIANIWhen _when)
    {
        // Iterates a copy because a callback may register new callbacks while the loop runs. A
        // once callback is removed before it runs, so a nested report of the same moment does not
        // run it again.
        List<UIAniEventCallBack> _list = new List<UIAniEventCallBack>(ani_callback_list);
        foreach (UIAniEventCallBack _callback in _list)
        {
            if (_callback.when != _when)
            {
                continue;
            }
            if (_callback.is_once)
            {
                ani_callback_list.Remove(_callback);
            }
            Utility.DoAction(_callback.action);
        }
    }
}
