/*
 * Builds a persistent UI root from Resources, then creates windows on demand and tracks them as
 * open windows. CreateUI takes a prefab from a small name-keyed cache or loads it, instantiates
 * it, and pairs it with its UIMono component. It places the window under the canvas chosen by its
 * depth and registers it, and each register or remove re-sorts the list and moves the single
 * background mask. Per-frame ticks go to every window, and back handling closes the topmost
 * closable window for the current game state. Init must run first, because the canvases and
 * cameras come from the root's UIConfig.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton owning every open window: the list is ordered by canvas, then by sibling index, so the
/// last entry is the topmost window.
/// </summary>
public class UIHandler : Singleton<UIHandler>
{
    /// <summary>
    /// CheckCacheUI acts only once the cache holds more entries than this, so adding the sixth
    /// cached prefab is the first that triggers it.
    /// </summary>
    private const int CACHE_UI_COUNT = 5;

    private GameObject ui_root;

    private UIConfig ui_config;

    /// <summary>
    /// Each entry's mono must sit under a canvas, because MaskUI sorts by the parent's sibling
    /// index.
    /// </summary>
    private List<UIBase> ui_list = new List<UIBase>();

    /// <summary>
    /// Keeps loaded prefabs so that creating the same window again skips Resources.Load.
    /// CloseCacheUI empties it.
    /// </summary>
    private List<CacheInfo> ui_cache_list = new List<CacheInfo>();

    public List<UIBase> UIList
    {
        get
        {
            return this.ui_list;
        }
    }
    public UnityEngine.Camera UICamera_Background
    {
        get
        {
            return this.ui_config.camera_canvas_bg;
        }
    }
    public UnityEngine.Camera UICamera_MainBack
    {
        get
        {
            return this.ui_config.camera_canvas_main_back;
        }
    }
    public UnityEngine.Camera UICamera_MainFront
    {
        get
        {
            return this.ui_config.camera_canvas_main_front;
        }
    }
    public UnityEngine.Camera UICamera_Transitions
    {
        get
        {
            return this.ui_config.camera_canvas_transitions;
        }
    }

    /// <summary>
    /// Until this runs, ui_config is null and CreateUI and the camera properties cannot work.
    /// </summary>
    public void Init()
    {
        this.CreateUIRoot();
    }

    private void CreateUIRoot()
    {
        UnityEngine.Object root_prefab = Resources.Load("UI/[UIRoot]");
        if (root_prefab == null)
        {
            Debug.LogError(string.Empty);
            return;
        }

        this.ui_root = UnityEngine.Object.Instantiate(root_prefab) as GameObject;
        // Places the root 100000 units up on y, away from scene objects near the origin.
        this.ui_root.transform.position = new Vector3(0f, 100000f, 0f);
        // The windows parented under the root's canvases also survive scene loads.
        UnityEngine.Object.DontDestroyOnLoad(this.ui_root);
        this.ui_config = this.ui_root.GetComponent<UIConfig>();
        if (this.ui_config == null)
        {
            Debug.LogError(string.Empty);
        }
    }

    private void Insert(UIBase ui)
    {
        this.ui_list.Add(ui);
        // Every insertion re-sorts the list and reassigns the mask, so the new window's order is
        // settled at once.
        this.AdjustAllUI();
    }

    public void Remove(UIBase ui)
    {
        this.ui_list.Remove(ui);
        this.AdjustAllUI();
    }

    /// <summary>
    /// Walks from the top down so that, if a close removes its own entry, the indices still to
    /// visit don't shift. Main windows stay open unless isCloseMain is true. IsDontDestroy windows
    /// always stay open.
    /// </summary>
    public void CloseAllUI(bool isCloseMain = false)
    {
        for (int i = this.ui_list.Count - 1; i >= 0; i--)
        {
            UIBase ui = this.ui_list[i];
            if (!isCloseMain && ui.IsMain)
            {
                continue;
            }
            if (ui.IsDontDestroy)
            {
                continue;
            }
            ui.ForceClose();
        }
    }
    public void CloseCacheUI()
    {
        // Drops only the cached prefab references. Open windows are untouched.
        this.ui_cache_list.Clear();
    }
    /// <summary>
    /// Uses list order alone, so the topmost entry closes even if it is inactive. BackUpperUI, by
    /// contrast, skips inactive windows.
    /// </summary>
    public void CloseTopUI()
    {
        if (this.ui_list.Count <= 0)
        {
            return;
        }
        UIBase ui = this.ui_list[this.ui_list.Count - 1];
        if (ui == null)
        {
            return;
        }
        ui.Close();
    }
    /// <summary>
    /// Does nothing while a guide runs. It closes the top closable window, and only when there is
    /// none does it ask to quit from the world screen or forward back to the level screen. Both can
    /// fire if both windows exist.
    /// </summary>
    public void BackUpperUI() {

        if (Singleton<GuideManager>.Instance.IsInGuideing)
        {
            return;
        }
        UIBase tmp_top_ui = this.GetTopCanCloseUI();
        if (tmp_top_ui != null)
        {
            tmp_top_ui.Close();

        }
        else
        {
            //回退world uI双重确认退出
            if (SingletonUI<UIWorldMain>.Instance != null)
            {
                // The game quits only after the player confirms the prompt.
                Singleton<MessageManager>.Instance.AddTwiceConfirm(CSVHelper.GetText(ETextType.Text_IsExitGame), delegate
                {
                    MainManager.OnApplicationQuit();
                }, null, true);
            }            
            if (SingletonUI<UILevel>.Instance != null)
            {
                SingletonUI<UILevel>.Instance.ClickBack();
            }
            
        }

    }
    public void CloseUI(EUIType _type)
    {
        UIBase ui = this.GetUIByType(_type);
        if (ui == null)
        {
            return;
        }
        ui.Close();
    }

    /// <summary>
    /// Forwards the tick to the windows from bottom to top.
    /// </summary>
    public void DoUpdate(int _delta_time) {
        for (int i = 0; i < this.ui_list.Count; i++)
        {
            this.ui_list[i]._DoUpdate(_delta_time);
        }
    }
    public void LateUpdate()
    {
        for (int i = 0; i < this.ui_list.Count; i++)
        {
            this.ui_list[i]._DoLateUpdate();
        }
    }
    public UIBase GetTopUI()
    {
        if (this.ui_list.Count <= 0)
        {
            return null;
        }
        return this.ui_list[this.ui_list.Count - 1];
    }
    /// <summary>
    /// Skips any window whose mono is disabled or sits in an inactive hierarchy.
    /// </summary>
    public UIBase GetTopUIActived()
    {
        for (int i = this.ui_list.Count - 1; i >= 0; i--)
        {
            if (!this.ui_list[i].GetUIMono().isActiveAndEnabled)
            {
                continue;
            }
            return this.ui_list[i];
        }
        return null;
    }
    /// <summary>
    /// Back can close something only in the world and level states. The fixed base windows of each
    /// state are passed over. In world state, bottom to top [UIWorldMain, UIPlane, shop] returns
    /// the shop, while [UIWorldMain, UIPlane] alone returns null.
    /// </summary>
    public UIBase GetTopCanCloseUI()
    {
        LorbeVik.StateManager.StateDefine currentState = Singleton<LorbeVik.StateManager>.Instance.GetStateType();
        if (currentState != LorbeVik.StateManager.StateDefine.STATE_WORLD && currentState != LorbeVik.StateManager.StateDefine.STATE_LEVEL)
        {
            return null;
        }
        for (int i = this.ui_list.Count - 1; i >= 0; i--)
        {
            UIBase ui = this.ui_list[i];
            if (!ui.GetUIMono().isActiveAndEnabled)
            {
                continue;
            }
            switch (currentState)
            {
                case LorbeVik.StateManager.StateDefine.STATE_WORLD:
                    if (!(ui is UIPlayerBar) && !(ui is UIPlane) && !(ui is UIWorldMain))
                    {
                        return ui;
                    }
                    break;
                case LorbeVik.StateManager.StateDefine.STATE_LEVEL:
                    if (!(ui is UILevel))
                    {
                        return ui;
                    }
                    break;
            }
        }
        return null;
    }
    /// <summary>
    /// Scans bottom-up and returns the first match, so of two windows sharing a type the lower one
    /// is returned.
    /// </summary>
    public UIBase GetUIByType(EUIType type)
    {
        for (int i = 0; i < this.ui_list.Count; i++)
        {
            if (this.ui_list[i].Type == type)
            {
                return this.ui_list[i];
            }
        }
        return null;
    }
    public bool IsHasUI(EUIType type)
    {
        return this.GetUIByType(type) != null;
    }
    public T1 CreateUI<T1, T2>() where T1 : SingletonUI<T1> where T2 : UIMono {
        return this.CreateUI<T1, T2>(EUIDepth.MainBack, EUISubType.None);
    }
    public T1 CreateUI<T1, T2>(EUIDepth _depth) where T1 : SingletonUI<T1> where T2 : UIMono {
        return this.CreateUI<T1, T2>(_depth, EUISubType.None);
    }
    /// <summary>
    /// Builds the logic object, gets a prefab, instantiates it, links it to its T2 component and
    /// validates it. It then parents it to the depth canvas, initializes it and registers it. On a
    /// failure after instantiation the object is destroyed, and on any failure it returns null.
    /// </summary>
    public T1 CreateUI<T1, T2>(EUIDepth _depth, EUISubType _subType) where T1 : SingletonUI<T1> where T2 : UIMono
    {
        // A window of type T1 that already exists is returned instead of building a second one.
        if (SingletonUI<T1>.Instance != null)
        {
            return SingletonUI<T1>.Instance;
        }

        var tmp_ui = Activator.CreateInstance<T1>();

        UnityEngine.Object tmp_object = this.GetUIPrefab(tmp_ui.AssetName, tmp_ui.IsNoNeedCache);
        if (tmp_object == null)
        {
            Debug.LogError(string.Empty);
            return default(T1);
        }
        GameObject tmp_o = UnityEngine.Object.Instantiate(tmp_object) as GameObject;
        if (tmp_o == null)
        {
            Debug.LogError(string.Empty);
            return default(T1);
        }
        // If the prefab lacks T2, the component is added at runtime. Check then fails if T2
        // declares public reference fields, since those start unassigned.
        T2 ui_mono = tmp_o.GetComponent<T2>();
        if (ui_mono == null)
        {
            ui_mono = tmp_o.AddComponent<T2>();
        }
        UIUtility.ReferenceUIAndMono<T1, T2>(tmp_ui, ui_mono);
        if (!ui_mono.Check())
        {
            Debug.LogError("UIMono检查不合格!", tmp_o);
            UnityEngine.Object.Destroy(tmp_o);
            return default(T1);
        }

        GameObject tmp_canvas = this.ui_config.GetCanvas(_depth);
        if (tmp_canvas == null)
        {
            UnityEngine.Object.Destroy(tmp_o);
            return default(T1);
        }
        // Activating the canvas makes sure a hidden depth layer shows the new window.
        tmp_canvas.SetActive(true);
        tmp_o.transform.SetParent(tmp_canvas.transform);
        tmp_o.transform.localPosition = new Vector3(0f, 0f, 0f);
        tmp_o.transform.localScale = Vector3.one;
        RectTransform ui_rect = tmp_o.GetComponent<RectTransform>();
        if (ui_rect != null)
        {
            ui_rect.sizeDelta = Vector2.one;
        }
        // Runs before Insert, so the window is set up before MaskUI reads Visible and IsNeedMask.
        tmp_ui.SetInitParam(tmp_o, _subType);
        this.Insert(tmp_ui);
        return tmp_ui;
    }
    public T1 AsyncCreateUI<T1, T2>(EUISubType subType = EUISubType.None) where T1 : SingletonUI<T1> where T2 : UIMono
    {
        return null;
    }
    public void AdjustAllUI()
    {
        this.MaskUI();
    }
    /// <summary>
    /// Leaves at most one mask on. Scanning from the top, the first visible window that needs a
    /// mask gets it, and every other window's mask is switched off. With all three windows visible,
    /// bottom to top [A needs mask, B needs mask, C doesn't], C is off, B is on and A is off.
    /// </summary>
    private void MaskUI()
    {
        bool mask_shown = false;
        this.ui_list.Sort(delegate (UIBase x, UIBase y)
        {
            // Canvases are drawn in their sibling order under the root, then each canvas's windows.
            int canvas = x.GetUIMono().transform.parent.GetSiblingIndex().CompareTo(y.GetUIMono().transform.parent.GetSiblingIndex());
            return canvas != 0 ? canvas : x.GetUIMono().transform.GetSiblingIndex().CompareTo(y.GetUIMono().transform.GetSiblingIndex());
        });
        for (int i = this.ui_list.Count - 1; i >= 0; i--)
        {
            UIBase ui = this.ui_list[i];
            if (ui == null)
            {
                continue;
            }
            if (ui.Visible && ui.IsNeedMask && !mask_shown)
            {
                this.ui_list[i].SetMaskEffect(true);
                mask_shown = true;
            }
            else
            {
                this.ui_list[i].SetMaskEffect(false);
            }
        }
    }
    /// <summary>
    /// Checks the cache first. On a miss it loads through the path from UIUtility.GetUIUrl and
    /// caches the result unless _noNeedCache is set.
    /// </summary>
    private UnityEngine.Object GetUIPrefab(string _name, bool _noNeedCache = false)
    {
        UnityEngine.Object prefab = Singleton<UIHandler>.Instance.GetCacheUI(_name);
        if (prefab == null)
        {
            prefab = Resources.Load<GameObject>(UIUtility.GetUIUrl(_name));
            if (prefab == null)
            {
                Debug.LogError("无法加载UI");
                return null;
            }
            if (!_noNeedCache)
            {
                Singleton<UIHandler>.Instance.AddCacheUI(prefab);
            }
        }
        return prefab;
    }
    private UnityEngine.Object GetCacheUI(string name)
    {
        for (int i = 0; i < this.ui_cache_list.Count; i++)
        {
            CacheInfo cacheInfo = this.ui_cache_list[i];
            // Matching is by the prefab object's name, so a hit needs AssetName to equal that
            // name. Use is called on every hit.
            if (cacheInfo != null && cacheInfo.Prefab.name == name)
            {
                cacheInfo.Use();
                return cacheInfo.Prefab;
            }
        }
        return null;
    }
    private void AddCacheUI(UnityEngine.Object ui)
    {
        CacheInfo item = new CacheInfo(ui, -1);
        this.ui_cache_list.Add(item);
        this.CheckCacheUI();
    }
    private void CheckCacheUI()
    {
        // CacheInfo.RemoveFreeCache decides which entries are dropped.
        if (this.ui_cache_list.Count > CACHE_UI_COUNT)
        {
            CacheInfo.RemoveFreeCache(this.ui_cache_list);
        }
    }
    public UIConfig GetUIConfigCom()
    {
        return this.ui_config;
    }
    /// <summary>
    /// Warms the cache: loads and caches the prefab, then instantiates it inactive and destroys it
    /// right away, leaving only the cached prefab.
    /// </summary>
    public void TempCacheUI(string _ui_name)
    {
        UnityEngine.Object prefab = this.GetUIPrefab(_ui_name, false);
        if (prefab == null)
        {
            Debug.LogError(string.Empty);
            return;
        }
        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        if (go == null)
        {
            Debug.LogError(string.Empty);
            return;
        }
        go.SetActive(false);
        UnityEngine.Object.Destroy(go);
    }
}
