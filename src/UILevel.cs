/*
 * Drives the level-select window. It picks a play mode (normal, elite, purgatory or endless),
 * builds a page of level buttons for one chapter, slides between chapters, and shows the star and
 * chapter reward chests. DoStart finds the view, then Init picks the starting mode from a battle
 * result or a jump request and wires the buttons. SelectMode loads the mode art and calls
 * InitChapter. InitChapter builds a chapter page and, when a page is already shown, tweens both
 * pages and swaps them in MoveChapterOver. In endless mode the chapter panel is hidden and the
 * purchase items are laid out in two columns.
 */
using LorbeVik;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILevel : SingletonUI<UILevel>
{
    Player player;
    /// <summary>
    /// Level ID that InitChapter() starts from; the chapter to show is worked out from it.
    /// </summary>
    int current_select_level = 1;
    /// <summary>
    /// Chapter whose page is on screen. During a slide it still holds the old chapter until
    /// MoveChapterOver sets it, and InitChapter(int) compares against it to choose the slide
    /// direction.
    /// </summary>
    int current_select_chapter_id = 0;
    /// <summary>
    /// Page now on screen. When it is null, InitChapter(int) places the next page straight away
    /// with no slide; InitChapter() nulls it on a mode change for that reason.
    /// </summary>
    UIChapter current_ui_chapter;
    /// <summary>
    /// Highlighted mode button. SelectMode does nothing when asked for this same button again;
    /// ClickEndless clears it so a later chapter mode is not skipped.
    /// </summary>
    public Button current_select_mode_btn;
    /// <summary>
    /// False while two chapter pages are tweening. InitChapter(int) ignores every request until
    /// MoveChapterOver sets it back, so arrow clicks during a slide do nothing.
    /// </summary>
    bool is_move_over = true;
    LevelDataManager level_data_manager;
    /// <summary>
    /// The single unlock-marker effect. It is created once and reparented onto the unlocked level
    /// button of each page built.
    /// </summary>
    GameObject effect_go;

    /// <summary>
    /// Endless purchase items built by InitEndless; stays null until the first build.
    /// </summary>
    List<Lib_Endless> lib_endless;

    /// <summary>
    /// Row height of the two-column endless item grid, in UI units.
    /// </summary>
    private int _lab_height = 140;
    /// <summary>
    /// Padding kept above and below the endless item grid.
    /// </summary>
    private int _top_height = 10;

    /// <summary>
    /// Set only when this window asked for an ad, so only that request's finish event buys the free
    /// wish.
    /// </summary>
    bool _wait_watch_ad = false;

    /// <summary>
    /// Created in Init with an empty list; RefreshGamepadAgent later gives it the buttons to
    /// navigate.
    /// </summary>
    private UIGamepadAgent gamepad_agent;

	public UILevel()
        : base()
    {
        assetName = "UI_Level";
        type = EUIType.Level;
        IsMain = true;
    }

    UILevelMono mono;
    /// <summary>
    /// Fetches the view component lazily; most of the class reads the field mono, which DoStart
    /// fills first.
    /// </summary>
    public UILevelMono Mono
    {
        get
        {
            if (mono == null)
            {
                mono = GetUIMono<UILevelMono>();
            }
            return mono;
        }
    }

    /// <summary>
    /// With no view component, DoStart returns before Init or event registration runs.
    /// </summary>
    protected override void DoStart()
    {
        mono = GetUIMono<UILevelMono>();

        if (mono == null)
            return;


        Init();
        // Registration comes after Init because EventRegister uses gamepad_agent, which Init
        // creates.
        EventRegister(true);
    }

    /// <summary>
    /// When the open animation finishes, it runs the guide check that matches the mode, endless or
    /// chapter.
    /// </summary>
    protected override void DoPanelAniOver(bool _is_open)
    {
        if (_is_open)
        {
            if (level_data_manager.LevelType == ELevelType.Endless)
                Singleton<GuideManager>.Instance.CheckGuide(EGuideCheckWhen.Pop_LevelViewUI_Endless, null);
            else
                Singleton<GuideManager>.Instance.CheckGuide(EGuideCheckWhen.Pop_LevelViewUI_Normal, null);
        }
    }

    protected override void DoUpdate(int _delta_time)
    {
    }

    protected override void DoLateUpdate()
    {
        
    }

    protected override void DoClose()
    {
        EventRegister(false);
    }

    /// <summary>
    /// One method both adds and removes the three event handlers, so subscription and
    /// unsubscription stay paired. The gamepad agent gets the same flag.
    /// </summary>
    private void EventRegister(bool _register)
    {
        gamepad_agent.EventRegister(_register);
        if (_register)
        {
            Singleton<EventManager>.Instance.RefreshChapterReward += RefreshRewardUI;
            Singleton<EventManager>.Instance.WatchAdFinished += OnWatchAdFinished;
            Singleton<EventManager>.Instance.RefreshWatchAd += RefreshWatchAd;
        }
        else
        {
            Singleton<EventManager>.Instance.RefreshChapterReward -= RefreshRewardUI;
            Singleton<EventManager>.Instance.WatchAdFinished -= OnWatchAdFinished;
            Singleton<EventManager>.Instance.RefreshWatchAd -= RefreshWatchAd;
        }
    }

    /// <summary>
    /// Order matters. The gamepad agent must exist before any chapter page refreshes it, and the
    /// effect must be loaded before any page is built, because InitChapter(int) reads effect_go.
    /// After that, one starting branch runs, and only then are the buttons wired.
    /// </summary>
    private void Init()
    {
        List<Button> buttons = new List<Button>();
        gamepad_agent = new UIGamepadAgent(this, buttons);
        gamepad_agent.Init();

        level_data_manager = Singleton<LevelDataManager>.Instance;
        // The mode outlives the window; a chapter mode is picked afresh below so its first page is built.
        if (level_data_manager.LevelType != ELevelType.Endless) level_data_manager.SetLevelMode(ELevelType.None);
        // The test button starts hidden.
        mono.button_test.gameObject.SetActive(false);
        // Sets whether the free-wish button shows before any mode view is built.
        RefreshWatchAd();
        // Must run before ClickNormal or GoLevelType, because those reach InitChapter(int), which
        // reads effect_go.activeSelf.
        LoadUIEffect();
        // Priority of starting branches: the next level after a battle first, then an endless mode
        // kept from before, then a jump to a level, and otherwise normal mode.
        if (Singleton<DataCenter>.Instance.IsClickNextLevel)
        {
            //从战斗结算后选择下一关过来
            GoLevelType(level_data_manager.TempBattleLevel.LevelType);
            // If there is no next level, or it is locked, only the chapter page is shown and no
            // explain popup opens.
            Level next_level = level_data_manager.GetNextLevel(level_data_manager.TempBattleLevel);
            if(next_level != null)
            {
                if(next_level.LevelState != ELevelStateType.Lock)
                {
                    ClickEnterLevel(next_level);
                }
            }
        }
        else if (level_data_manager.LevelType == ELevelType.Endless)
        {
            mono.button_test.gameObject.SetActive(false);
            // Opens the endless panel; the pending jump data is then cleared so it is not applied
            // later.
            ClickEndless();
            ClearGotoData();
        }
        else if(Singleton<DataCenter>.Instance.GotoLevel != 0)
        {//从装备ob剧本跳转选择关卡
            // Switching to the level's mode reaches InitChapter(), which reads GotoLevel to choose
            // the chapter and then clears it. A locked level only shows a tip.
            Level level = level_data_manager.GetLevel(Singleton<DataCenter>.Instance.GotoLevelType, Singleton<DataCenter>.Instance.GotoLevel);
            GoLevelType(level.LevelType);
            if(level.LevelState != ELevelStateType.Lock)
            {
                ClickEnterLevel(level);
            }else
            {
                Singleton<MessageManager>.Instance.AddTips(CSVHelper.GetText(ETextType.Text_Need_Pass_Front_Level));
            }
        }
        else
        {
            // Default: normal mode, opening the chapter of the current level ID.
            ClickNormal();
        }
        Register(mono.button_left,ClickLeftButton);
        Register(mono.button_right,ClickRightButton);
        Register(mono.button_back,ClickBack);
        Register(mono.button_test,ClickEnterTestLevel);
        Register(mono.button_normal,ClickNormal);
        Register(mono.button_purgatory, ClickPurgatory);
        Register(mono.button_start_endless, ClickStartEndless);
        Register(mono.button_chapter_reward, ClickChapterReward);
        Register(Mono.button_free_wish, ClickFreeWish);
        // The loop index is copied to index so each lambda captures its own slot. A lambda
        // capturing i itself would see its final value, the list count.
        for(int i=0;i < mono.button_star_reward_list.Count; i++)
        {
            int index = i;
            Register(mono.button_star_reward_list[i], () => { ClickStarReward(index); });
        }

        // These mode buttons go through the system-unlock helper, each with its own click handler.
        Singleton<UITool>.Instance.IntBtnSystemUnlcok(mono.button_elite, ESystemUnlockType.level_elite, ClickElite, false);
        Singleton<UITool>.Instance.IntBtnSystemUnlcok(mono.button_purgatory, ESystemUnlockType.level_purgatory, ClickPurgatory, false);
        Singleton<UITool>.Instance.IntBtnSystemUnlcok(mono.button_endless, ESystemUnlockType.endless, ClickEndless, false);
    }

    /// <summary>
    /// Maps a level type to its mode click handler. Endless, None and any other value fall to
    /// default and change nothing.
    /// </summary>
    void GoLevelType(ELevelType type)
    {
        switch(type)
        {
            case ELevelType.Normal:
                ClickNormal();
                break;
            case ELevelType.Elite:
                ClickElite();
                break;
            case ELevelType.Purgatory:
                ClickPurgatory();
                break;
            default:break;
        }
    }

    /// <summary>
    /// Clears the jump request; a GotoLevel of zero is what Init and InitChapter() treat as no
    /// jump.
    /// </summary>
    void ClearGotoData()
    {
        Singleton<DataCenter>.Instance.GotoLevel = 0;
        Singleton<DataCenter>.Instance.GotoLevelType = ELevelType.None;
    }

    /// <summary>
    /// Steps back one chapter; InitChapter(int) checks range, lock and empty chapters.
    /// </summary>
    public void ClickLeftButton()
    {
        InitChapter(current_select_chapter_id - 1);
    }

    /// <summary>
    /// Steps forward one chapter, with the same checks in InitChapter(int).
    /// </summary>
    public void ClickRightButton()
    {
        InitChapter(current_select_chapter_id + 1);
    }

    public void ClickBack()
    {
        // Returns to the world state.
        Singleton<LorbeVik.StateTransform>.Instance.TransformState(StateManager.StateDefine.STATE_WORLD);
    }

    public void ClickEnterLevel(Level _level)
    {//点击关卡后进入
        // When CheckStory returns true, opening the explain popup is left to the callback passed
        // to it; otherwise the popup opens here at once. Both paths run the same Init(_level).
        if(Singleton<StoryManager>.Instance.CheckStory(EStoryType.select_level,_level,()=> {
            var explain = Singleton<UIHandler>.Instance.CreateUI<UILevelExplain, UILevelExplainMono>(EUIDepth.MainFront);
            explain.Init(_level);
        }))
        {//有剧本
        }else
        {//没有剧本
            var explain = Singleton<UIHandler>.Instance.CreateUI<UILevelExplain, UILevelExplainMono>(EUIDepth.MainFront);
            explain.Init(_level);
        }
    }

    public void ClickEnterLevel(int _level_id)
    {
        // Looks up the ID in the currently selected mode, so the same ID means a different level
        // in each mode.
        Level level = Singleton<LevelDataManager>.Instance.GetLevel(Singleton<LevelDataManager>.Instance.LevelType, _level_id);
        ClickEnterLevel(level);
    }

    public void ClickEnterTestLevel()
    {//点击后直接进入战斗
        // Skips the explain popup. It sets normal mode and asks the server for a battle on the
        // level numbered TestLevelID.
        Level _level = level_data_manager.GetLevel(ELevelType.Normal, level_data_manager.TestLevelID);
        level_data_manager.SetLevelMode(ELevelType.Normal);
        Singleton<CClientSendMessage>.Instance.SendCreateNormalBattle(_level);
    }

    /// <summary>
    /// 初始化chapter信息
    /// </summary>
    public void InitChapter()
    {
        // Chooses the start level from the next-level request, the jump request or the current
        // level, in that order. Each one-shot request is cleared once used.
        if (Singleton<DataCenter>.Instance.IsClickNextLevel)
        {
            current_select_level = level_data_manager.GetNextLevel(level_data_manager.TempBattleLevel).LevelID;
            Singleton<DataCenter>.Instance.IsClickNextLevel = false;
        }
        else if(Singleton<DataCenter>.Instance.GotoLevel != 0)
        {//从跳转进来，关卡
            current_select_level = Singleton<DataCenter>.Instance.GotoLevel;
            ClearGotoData();
        }
        else
        {
            current_select_level = level_data_manager.CurLevelID;
        }
        // Converts a 1-based level ID into a 1-based chapter number. With 10 levels per chapter,
        // level 10 gives (9/10)+1 = 1 and level 11 gives (10/10)+1 = 2.
        current_select_chapter_id = (current_select_level - 1) / UnityDefine.Chapter_Level_Num + 1;
        // Rewards are refreshed for the new chapter ID before its page is built.
        RefreshRewardUI();
        // Recycling and nulling the old page makes InitChapter(int) place the new page directly,
        // so a mode change does not slide.
        if (current_ui_chapter != null)
        {
            current_ui_chapter.Recycle();
            current_ui_chapter = null;
        }
        InitChapter(current_select_chapter_id);
    }

    public void InitChapter(int _chapter)
    {
        // Requests that arrive during a slide are dropped, not queued.
        if (!is_move_over)
            return;
        // The effect is hidden here and shown again by the tween callback of the unlocked level,
        // if this page has one.
        if(effect_go.activeSelf)
        {
            effect_go.SetActive(false);
        }
        int _cur_level = level_data_manager.GetCurLevelID(level_data_manager.LevelType);
        Level cur_level = level_data_manager.GetLevel(level_data_manager.LevelType, _cur_level);
        // The next-chapter hint shows only on the chapter that holds the current level, when that
        // level ends the chapter and total stars are below the opening requirement. The text
        // reads, for example, 12/15.
        if (cur_level.ChapterID == _chapter && level_data_manager.IsChapterLastLevel(cur_level))
        {
            int _total_star = level_data_manager.GetTotalStarByType(level_data_manager.LevelType);
            int _open_star = level_data_manager.GetCurrChapterOpenStar(level_data_manager.LevelType);
            mono.obj_next_chapter.SetActive(_total_star < _open_star);
            mono.text_star_count.text = _total_star + "/" + _open_star;
        }
        else
        {
            mono.obj_next_chapter.SetActive(false);
        }
        // Arrow visibility is set before the range and lock checks below. The right arrow needs a
        // next chapter that is within MaxChapter, unlocked and not empty.
        mono.button_left.gameObject.SetActive(_chapter > 1);
        bool _right = _chapter < level_data_manager.MaxChapter && level_data_manager.IsChapterUnlock(level_data_manager.LevelType, _chapter + 1) && level_data_manager.GetChapterLength(level_data_manager.LevelType,_chapter + 1) != 0;
        mono.button_right.gameObject.SetActive(_right);
        // Chapter numbers are 1-based; anything outside 1..MaxChapter builds nothing.
        if (_chapter > level_data_manager.MaxChapter || _chapter <= 0)
            return;
        if (!level_data_manager.IsChapterUnlock(level_data_manager.LevelType,_chapter))
        {
            Singleton<MessageManager>.Instance.AddTips(CSVHelper.GetText(ETextType.Text_ChapterLock));
            return;
        }

        // An empty chapter stops here with no tip.
        if (level_data_manager.GetChapterLength(level_data_manager.LevelType,_chapter) == 0)
        {
            return;
        }
        Vector3 _level_pos = new Vector3(-525f, 2.4f, 0);
        // Buttons sit 116 units apart. The first one moves right by half the width of the unused
        // slots so a short chapter stays centred. With 2 unused slots, x = -525 + 2*116/2 = -409.
        _level_pos = new Vector3(_level_pos.x + (UnityDefine.Chapter_Level_Num - level_data_manager.GetChapterLength(level_data_manager.LevelType,_chapter)) * 116 / 2, _level_pos.y, 0);
        GameObject _chapter_go = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate(8000002);
        _chapter_go.transform.SetParent(mono.transform_level);
        _chapter_go.transform.localPosition = Vector3.zero;
        _chapter_go.transform.localScale = Vector3.one;
        UIChapter _ui_chapter = _chapter_go.GetComponent<UIChapter>();
        _ui_chapter.Init(_chapter);
        SetChapterBg(_chapter);
        
        // True when going to a lower chapter. Then the new page enters from -1210 and the buttons
        // pop from the right with reversed order indices. On the first build the two IDs are
        // equal, so it is false.
        bool _is_right = current_select_chapter_id > _chapter;
        List<Level> list = level_data_manager.GetLevelList(level_data_manager.LevelType, _chapter);
        // Runs once per page. It is attached to the button given the highest order index: the
        // first button when going back, the last otherwise.
        var action = new System.Action(() =>{ CheckUIAniCallBack(EN_UIANIWhen.ui_menu_content_show); });
        for (int i = 0; i < list.Count; i++)
        {
            Level _level_data = list[i];           
            UILevelBase _ui_level = InitLevel(_level_data, new Vector3(_level_pos.x + i * 116, _level_pos.y, _level_pos.z), _chapter_go.transform);
            _ui_chapter.AddLevel(_ui_level);
            System.Action ac = null;
            // The one effect object is moved onto an unlocked level. If several are unlocked, the
            // last one in the list keeps it.
            if (_level_data.LevelState == ELevelStateType.UnLock)
            {
                effect_go.transform.SetParent(_ui_level.transform);
                effect_go.transform.localPosition = new Vector3(0, 0, -0.01f);
                effect_go.transform.localScale = Vector3.one;
                ac += () => { effect_go.SetActive(true); };
            }

            if (_is_right)
            {
                if (i == 0)
                    ac += action;
                UIUtility.TweenScrollItem(EUIAppearType.PopRight, _ui_level.GetComponent<RectTransform>(), 10 - i, 10, 0.4f, 0.2f, 2.0f, 0.05f, ac);
            }
            else
            {
                if (i == list.Count - 1)
                    ac += action;
                UIUtility.TweenScrollItem(EUIAppearType.PopLeft, _ui_level.GetComponent<RectTransform>(), i, 10, 0.4f, 0.2f, 2.0f, 0.05f, ac);
            }
            
        }
        // With a page already shown, both pages slide 1210 units and further requests are locked
        // out. Only the old page's tween calls MoveChapterOver to finish the swap.
        if (current_ui_chapter != null)
        {
            is_move_over = false;
            if (_is_right)
            {
                _chapter_go.transform.localPosition = new Vector3(-1210, 0, 0);
                Singleton<TweenManager>.Instance.ChangeTransform(EN_TransformTweenerType.LocalPosition, EN_TweenerPlayMode.Once, _chapter_go.transform,
                    new Vector3(0, 0, 0), 0.5f, null, 0, 0, 0, false, true, true);
                Singleton<TweenManager>.Instance.ChangeTransform(EN_TransformTweenerType.LocalPosition, EN_TweenerPlayMode.Once, current_ui_chapter.transform,
                    new Vector3(1210, 0, 0), 0.5f, () => { MoveChapterOver(_ui_chapter, _chapter); }, 0, 0, 0, false, true, true);
            }
            else
            {
                _chapter_go.transform.localPosition = new Vector3(1210, 0, 0);
                Singleton<TweenManager>.Instance.ChangeTransform(EN_TransformTweenerType.LocalPosition, EN_TweenerPlayMode.Once, _chapter_go.transform,
                    new Vector3(0, 0, 0), 0.5f, null, 0, 0, 0, false, true, true);
                Singleton<TweenManager>.Instance.ChangeTransform(EN_TransformTweenerType.LocalPosition, EN_TweenerPlayMode.Once, current_ui_chapter.transform,
                    new Vector3(-1210, 0, 0), 0.5f, () => { MoveChapterOver(_ui_chapter, _chapter); }, 0, 0, 0, false, true, true);
            }
        }
        // 当前关卡ui切换
        else
        {
            // First page: it becomes current at once. current_select_chapter_id already equals
            // _chapter here, because InitChapter() set it.
            current_ui_chapter = _ui_chapter;
            Level level = level_data_manager.GetChapterFirstLevel(level_data_manager.LevelType, current_select_chapter_id);
            if (level != null)
            {
                mono.text_chapter_name.text = level.ChapterName;
            }
            RefreshGamepadAgent();
        }
    }

    /// <summary>
    /// Gamepad order is left arrow, the page's buttons, right arrow, then back. Arrows hidden in
    /// the hierarchy are left out.
    /// </summary>
    void RefreshGamepadAgent()
    {
        List<Button> buttons = new List<Button>();
        if (mono.button_left.gameObject.activeInHierarchy)
        {
            buttons.Add(mono.button_left);
        }
        buttons.AddRange(current_ui_chapter.GetAllButton());
        if (mono.button_right.gameObject.activeInHierarchy)
        {
            buttons.Add(mono.button_right);
        }
        buttons.Add(mono.button_back);
        
        gamepad_agent.RefreshButton(buttons);
    }

    /// <summary>
    /// Only chapters 1 to 5 change the background; above 5 the previous sprite stays. Normal uses
    /// the chapter's own number, while elite and purgatory use the next number with a tint, so
    /// elite chapter 2 loads Map_Level_sence03. Other modes leave container null.
    /// </summary>
    void SetChapterBg(int chapter)
    {
        if (chapter > 5)
            return;
        string container = null;
        Color color = new Color(0, 0, 0);
        switch (level_data_manager.LevelType)
        {
            case ELevelType.Normal:
                color = Color.white;
                container = string.Format("Map_Level_sence{0:D2}", chapter);
                break;
            case ELevelType.Elite:
                color = new Color(130.0f / 255, 134.0f / 255, 1);
                container = string.Format("Map_Level_sence{0:D2}", chapter + 1);
                break;
            case ELevelType.Purgatory:
                color = new Color(1, 130.0f / 255, 194.0f / 255);
                container = string.Format("Map_Level_sence{0:D2}", chapter + 1);
                break;
        }

        UIUtility.TweenScrollItem(EUIAppearType.FadeIn, mono.image_chapter_bg.rectTransform, 0, 10, 0.4f, 0.2f, 2.0f, 0.05f);
        mono.image_chapter_bg.sprite = Singleton<ResourceManager>.Instance.LoadSprite("UI/Map", container);
        UIUtility.SetSpriteColor(mono.image_chapter_bg, color);
    }

    /// <summary>
    /// Called when the old page's slide ends. It recycles the old page, adopts the new one with its
    /// chapter ID, refreshes rewards and the title, lifts the slide lock and rebuilds gamepad
    /// navigation.
    /// </summary>
    void MoveChapterOver(UIChapter _ui_chapter, int _chapter)
    {        
        current_ui_chapter.Recycle();
        current_ui_chapter = _ui_chapter;
        current_select_chapter_id = _chapter;
        RefreshRewardUI();
        is_move_over = true;
        Level level = level_data_manager.GetChapterFirstLevel(level_data_manager.LevelType, current_select_chapter_id);
        if(level != null)
        {
            mono.text_chapter_name.text = level.ChapterName;
        }
        RefreshGamepadAgent();
    }

    /// <summary>
    /// Instantiates one level button under the page at the given local position, initialises it
    /// from the level data and hooks its click to ClickEnterLevel.
    /// </summary>
    public UILevelBase InitLevel(Level _level, Vector3 _pos, Transform _parent)
    {
        GameObject _go = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate(8000001);
        _go.transform.SetParent(_parent);
        _go.transform.localPosition = _pos;
        _go.transform.localScale = Vector3.one;
        UILevelBase _level_base = _go.GetComponent<UILevelBase>();
        _level_base.Init(_level);
        _level_base.action_click_level += ClickEnterLevel;
        return _level_base;
    }

    void ClickNormal()
    {
        // Already in normal mode means nothing to rebuild; otherwise the endless panel is hidden
        // before the mode is applied.
        if(level_data_manager.LevelType == ELevelType.Normal)
        {
            return;
        }
        SetEndlessModeActive(false);
        SelectMode(ELevelType.Normal, mono.button_normal);
    }

    void ClickPurgatory()
    {
        // Ignored until purgatory is unlocked or while it is already the mode.
        SystemUnlockStatusData unlock_status = Singleton<SystemUnlockManager>.Instance.GetSysUnlockStatus(ESystemUnlockType.level_purgatory);
        if (unlock_status.status != ESystemUnlockStatusType.UnLock)
        {
            return;
        }
        if (level_data_manager.LevelType == ELevelType.Purgatory)
        {
            return;
        }
        SetEndlessModeActive(false);
        SelectMode(ELevelType.Purgatory, mono.button_purgatory);
    }

    public void ClickElite()
    {
        // Ignored until elite is unlocked or while it is already the mode.
        SystemUnlockStatusData unlock_status = Singleton<SystemUnlockManager>.Instance.GetSysUnlockStatus(ESystemUnlockType.level_elite);
        if (unlock_status.status != ESystemUnlockStatusType.UnLock)
        {
            return;
        }

        if (level_data_manager.LevelType == ELevelType.Elite)
        {
            return;
        }
        SetEndlessModeActive(false);
        SelectMode(ELevelType.Elite, mono.button_elite);
    }

    void ClickEndless()
    {
        // Clearing the selected button lets the next chapter-mode click pass SelectMode's
        // same-button check.
        level_data_manager.SetLevelMode(ELevelType.Endless);
        current_select_mode_btn = null;
        SetEndlessModeActive(true);
    }

    void SelectMode(ELevelType _type,Button _btn)
    {
        // The mode is stored before RefreshUI and InitChapter, because both read LevelType from
        // the level data manager.
        if (_btn == current_select_mode_btn)
            return;
        level_data_manager.SetLevelMode(_type);
        current_select_mode_btn = _btn;
        SetBtnBg(_btn);
        if (current_ui_chapter != null)
        {
            current_ui_chapter.RefreshUI();
        }

        string chapter_name_bg = string.Empty;
        string button_left_and_right = string.Empty;
        string container = string.Empty;
        switch (_type)
        {
            case ELevelType.Normal:
                mono.image_map_bg.sprite = Singleton<ResourceManager>.Instance.LoadSprite(8040001);
                chapter_name_bg = "spr_level_chapter_name_bg";
                button_left_and_right = "spr_common_arrows02";
                container = "spr_level_bg";
                break;
            case ELevelType.Elite:
                mono.image_map_bg.sprite = Singleton<ResourceManager>.Instance.LoadSprite(8040002);
                mono.image_level_bg.sprite = Singleton<ResourceManager>.Instance.LoadSprite(8020007, "spr_level_mask");
                chapter_name_bg = "spr_level_chapter_name_bg";
                button_left_and_right = "spr_common_arrows02";
                container = "spr_level_bg";
                break;
            case ELevelType.Purgatory:
                mono.image_map_bg.sprite = Singleton<ResourceManager>.Instance.LoadSprite(8040003);
                chapter_name_bg = "spr_level_chapter_name_bg_boss";
                button_left_and_right = "spr_common_arrows03";
                container = "spr_level_bg02";
                break;
        }

        // Each mode's sprite names go into the shared background, title plate and arrows; names
        // left empty fall through the switch unchanged.
        mono.image_level_bg.sprite = Singleton<ResourceManager>.Instance.LoadSprite(8020007, container);
        mono.panel_scale_bg.FindChild("image_chapter_name_bg").GetComponent<Image>().sprite = Singleton<ResourceManager>.Instance.LoadSprite(8020007, chapter_name_bg);
        mono.button_left.GetComponent<Image>().sprite = Singleton<ResourceManager>.Instance.LoadSprite(8020003, button_left_and_right);
        mono.button_right.GetComponent<Image>().sprite = Singleton<ResourceManager>.Instance.LoadSprite(8020003, button_left_and_right);

        // Rebuilds the chapter page and rewards for the new mode.
        InitChapter();
    }

    /// <summary>
    /// Among the three chapter-mode buttons, only the matching one shows its highlight child; the
    /// others show the normal background.
    /// </summary>
    void SetBtnBg(Button currButton)
    {
        List<Button> btns = new List<Button>();
        btns.Add(mono.button_normal);
        btns.Add(mono.button_elite);
        btns.Add(mono.button_purgatory);

        foreach (var btn in btns)
        {
            if (btn == currButton)
            {
                btn.transform.FindChild("image_normal_bg").gameObject.SetActive(false);
                btn.transform.FindChild("image_heigh_light_bg").gameObject.SetActive(true);
            }
            else
            {
                btn.transform.FindChild("image_normal_bg").gameObject.SetActive(true);
                btn.transform.FindChild("image_heigh_light_bg").gameObject.SetActive(false);
            }
        }
    }

    void LoadUIEffect()
    {
        // Created once and kept for the window's life; pages only reparent it.
        if (effect_go != null)
        {
            return;
        }
        //特效
        effect_go = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate(8050002);
    }

    void ClickStartEndless()
    {
        // Asks the server to create an endless battle; this window does not change anything
        // itself.
        Singleton<CClientSendMessage>.Instance.SendCreateEndlessBattle();
    }

    void RefreshWatchAd()
    {
        // The free-wish button shows only while the player has not bought it and an ad is
        // available.
        bool is_free_valid = CheckFreeWish();
        Singleton<UITool>.Instance.SetButtonActive(mono.button_free_wish, is_free_valid, EAudioClip.ButtonClick);
    }

    bool CheckFreeWish()
    {
        if (Global.MyPlayer.HasBuyFreeWish)
        {
            return false;
        }
        if (!SingletonMono<Platform>.Instance.AdAvailable)
        {
            return false;
        }
        return true;
    }

    void OnWatchAdFinished()
    {
        // Ad events from other windows are ignored. The flag is cleared before the buy request so
        // a repeated event does not buy twice.
        if (!_wait_watch_ad)
        {
            return;
        }
        _wait_watch_ad = false;
        Singleton<CClientSendMessage>.Instance.SendBuyEndLessFreeWish();
    }

    void ClickFreeWish()
    {
        // The wait flag is set before the ad request so OnWatchAdFinished accepts the result.
        _wait_watch_ad = true;
        int unitid = 3;
        SingletonMono<Platform>.Instance.Agent.SendWatchAD(unitid);
    }

    /// <summary>
    /// Swaps the endless and chapter panels, fills the high-score text and, when showing, the
    /// title. The items are rebuilt on every call, including when the panel is hidden.
    /// </summary>
    void SetEndlessModeActive(bool _active)
    {
        mono.panel_endless.SetActive(_active);
        mono.text_max_score.text = Global.MyPlayer.EndLessScoreRecord.ToString();
        mono.panel_normal.gameObject.SetActive(!_active);
        if (_active) { Mono.text_chapter_name.text = CSVHelper.GetText(ETextType.Text_Endless); }
        InitEndless();
    }

    void InitEndless()
    {
        mono.text_endless_tips.text = CSVHelper.GetText(ETextType.Text_Endless_Tips);
        mono.text_endless_high_point_text.text = CSVHelper.GetText(ETextType.Text_High_Point_Text);
        //加载物品并创建
        Dictionary<ulong, CSVEndless_buy> dic = CSVEndless_buy.data_list;
        int _total_count = dic.Count;
        // An empty item table stops before any old items are destroyed or the layout is changed.
        if (_total_count <= 0)
            return;
        List<CSVEndless_buy> list = new List<CSVEndless_buy>();
        foreach (CSVEndless_buy _value in dic.Values)
            list.Add(_value);

        if (lib_endless == null)
            lib_endless = new List<Lib_Endless>();
        else // each mode switch builds the items again, so the old ones go first
        { lib_endless.ForEach(_lib => Object.Destroy(_lib.gameObject)); lib_endless.Clear(); }
        //设置背景大小
        Vector2 _container_size = mono.image_endless_bg.GetComponent<RectTransform>().sizeDelta;
        // Height is the row count times 140, plus 20 of padding. Five items make 3 rows: 3*140 +
        // 20 = 440.
        int _endless_container_height = (_total_count % 2 == 0 ? _lab_height * (_total_count / 2) : _lab_height * (_total_count / 2 + 1)) + 2 * _top_height;
        mono.image_endless_bg.GetComponent<RectTransform>().sizeDelta = new Vector2(_container_size.x, _endless_container_height);
        // With a height of 440, the background anchor sits at 140 - 440 = -300.
        mono.image_endless_bg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, _lab_height - _endless_container_height);
        //创建物品
        for (int i = 0; i < _total_count; i++)
        {
            GameObject _go = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate(8000019, false);
            _go.transform.SetParent(Mono.image_endless_bg.transform);
            _go.transform.localScale = Vector3.one;
            // Even indices go in the left column (x -260) and odd ones in the right (x 260), on
            // row i/2. With a height of 440, y = 150 - 140*row - 10, so the rows sit at 140, 0 and
            // -140.
            _go.transform.localPosition = i % 2 == 0 ? new Vector3(-260f, (_endless_container_height - _lab_height) / 2.0f - _lab_height * (i / 2) - _top_height) : new Vector3(260, (_endless_container_height - _lab_height) / 2.0f - _lab_height * (i / 2) - _top_height);
            Lib_Endless _lib = _go.transform.GetComponent<Lib_Endless>();
            _lib.Init(list[i]);
            lib_endless.Add(_lib);
        }
        RefreshEndlessItemUI();
    }

    /// <summary>
    /// Refreshes each item and counts non-luck items that are at their cap. When every item except
    /// one is capped, the free wish is hidden, and the luck item's buy button is disabled if there
    /// is one. For example, 6 items with 5 capped gives 5 == 6-1.
    /// </summary>
    public void RefreshEndlessItemUI()
    {
        if (lib_endless == null)
        {
            return;
        }
        Lib_Endless lib_luck = null;
        int _over_laycount = 0;
        for (int i = 0; i < lib_endless.Count; i++)
        {
            Lib_Endless lib = lib_endless[i];
            lib.RefreshUI();
            if (lib.type == EEndLessBuyItemType.Luck)
            {
                lib_luck = lib;
            }
            else
            {
                if (lib.IsOverLay)
                {
                    _over_laycount++;
                }
            }
        }

        if (lib_luck != null && _over_laycount == lib_endless.Count - 1)
        {
            lib_luck.SetBuyButtonStatus(false);
        }

        if (_over_laycount == lib_endless.Count - 1)
        {
            //hide free wish
            Singleton<UITool>.Instance.SetButtonActive(mono.button_free_wish, false, EAudioClip.ButtonClick);
        }
    }

    /// <summary>
    /// Star thresholds come from the keys of StarRewardDic in its enumeration order.
    /// HasGetStarReward is read with the same index, and buttons beyond the key count are hidden.
    /// Unclaimed chests whose threshold is met shake and shine. Claimed chests use the a sprites
    /// and move by (15,15). The last chest has its own sprite, and the first has its own too.
    /// </summary>
    void RefreshRewardUI()
    {
        ChapterRewardData _chapter_data = Singleton<ChapterRewardDataManager>.Instance.GetChapterRewardData(level_data_manager.LevelType, current_select_chapter_id);
        int chapter_total_star = level_data_manager.GetChapterTotalStar(current_select_chapter_id);
        mono.text_collect_star.text = string.Format("{0}/{1}", chapter_total_star, level_data_manager.GetChapterAllStar(level_data_manager.LevelType, current_select_chapter_id));
        List<int> _star_id = new List<int>(_chapter_data.StarRewardDic.Keys);
        for (int i = 0; i < mono.button_star_reward_list.Count; i++)
        {
            Button button = mono.button_star_reward_list[i];
            if (i < _chapter_data.StarRewardDic.Count)
            {
                button.gameObject.SetActive(true);
                bool has_get = _chapter_data.HasGetStarReward[i];
                int star_count = _star_id[i];
                Image image_chest_color = button.transform.FindChild("image_chest").GetComponent<Image>();
                Image image_shine = button.transform.FindChild("image_chest/image_shine").GetComponent<Image>();
                image_shine.gameObject.SetActive(false);
                string _sprite = string.Empty;
                Vector3 has_get_vec = Vector3.zero;
                if (!has_get)
                {
                    if (chapter_total_star >= star_count)
                    {
                        image_shine.gameObject.SetActive(true);
                        image_chest_color.GetComponent<Animator>().Play("Shake");
                    }
                    else
                    {
                        image_shine.gameObject.SetActive(false);
                        image_chest_color.GetComponent<Animator>().Play("Idle");
                    }
                    if(i == _chapter_data.StarRewardDic.Count-1)
                    {
                        _sprite = "spr_level_star_reward07";
                    }else
                    {
                        _sprite = i == 0 ? "spr_level_star_reward01" : "spr_level_star_reward02";
                    }
                }
                else
                {
                    if (i == _chapter_data.StarRewardDic.Count - 1)
                    {
                        _sprite = "spr_level_star_reward07a";
                    }
                    else
                    {
                        _sprite = i == 0 ? "spr_level_star_reward01a" : "spr_level_star_reward02a";
                    }
                    has_get_vec = new Vector3(15, 15, 0);
                    image_shine.gameObject.SetActive(false);
                    image_chest_color.GetComponent<Animator>().Play("Idle");
                }
                image_chest_color.sprite = Singleton<ResourceManager>.Instance.LoadSprite(8020007, _sprite);
                image_chest_color.SetNativeSize();
                image_chest_color.transform.localPosition = has_get_vec;
                button.transform.FindChild("text_star_num").GetComponent<Text>().text = _star_id[i].ToString();
            }
            else
            {
                button.gameObject.SetActive(false);
            }
        }
        // The chapter chest shakes only when the chapter's last level is passed and its reward is
        // unclaimed; otherwise it idles, using the claimed sprite if it has been taken.
        Level _last_level = level_data_manager.GetChapterLastLevel(level_data_manager.LevelType, current_select_chapter_id);
        Image chapter_reward_image = mono.button_chapter_reward.image;
        GameObject image_shine_chest = chapter_reward_image.transform.FindChild("image_shine").gameObject;
        if (!_chapter_data.HasGetChapterReward && _last_level.LevelState == ELevelStateType.Pass)
        {
            chapter_reward_image.sprite = Singleton<ResourceManager>.Instance.LoadSprite(8020007, "spr_level_pass_reward02");
            mono.button_chapter_reward.GetComponent<Animator>().Play("Shake");
            image_shine_chest.SetActive(true);
        }
        else
        {
            string sprite = _chapter_data.HasGetChapterReward ? "spr_level_pass_reward02a" : "spr_level_pass_reward02";
            chapter_reward_image.sprite = Singleton<ResourceManager>.Instance.LoadSprite(8020007, sprite);
            mono.button_chapter_reward.GetComponent<Animator>().Play("Idle");
            image_shine_chest.SetActive(false);
        }
        
        chapter_reward_image.SetNativeSize();

    }

    void ClickChapterReward()
    {
        // Claims the chapter reward when it can be taken; otherwise it only previews the reward
        // list.
        ChapterRewardData _chapter_data = Singleton<ChapterRewardDataManager>.Instance.GetChapterRewardData(level_data_manager.LevelType, current_select_chapter_id);
        if (level_data_manager.GetChapterLastLevel(level_data_manager.LevelType, current_select_chapter_id).LevelState == ELevelStateType.Pass && !_chapter_data.HasGetChapterReward)
        {
            Singleton<CClientSendMessage>.Instance.SendGetChapterReward(level_data_manager.LevelType, current_select_chapter_id);
        }
        else
        {
            Singleton<UIHandler>.Instance.CreateUI<UIChestReward, UIChestRewardMono>(EUIDepth.MainFront);
            SingletonUI<UIChestReward>.Instance.Init(_chapter_data.ChapterRewardList);
        }
    }

    void ClickStarReward(int _index)
    {
        // Uses the same key order as RefreshRewardUI, so _index matches the chest the button
        // shows. It claims the reward when the star count is reached and unclaimed, otherwise it
        // previews it.
        ChapterRewardData _chapter_data = Singleton<ChapterRewardDataManager>.Instance.GetChapterRewardData(level_data_manager.LevelType, current_select_chapter_id);
        int chapter_total_star = level_data_manager.GetChapterTotalStar(current_select_chapter_id);
        List<int> _star_id = new List<int>(_chapter_data.StarRewardDic.Keys);
        int star_count = _star_id[_index];
        if (chapter_total_star >= star_count && !_chapter_data.HasGetStarReward[_index])
        {
            Singleton<CClientSendMessage>.Instance.SendGetStarReward(level_data_manager.LevelType, current_select_chapter_id, _index);
        }
        else
        {
            Singleton<UIHandler>.Instance.CreateUI<UIChestReward, UIChestRewardMono>(EUIDepth.MainFront);
            SingletonUI<UIChestReward>.Instance.Init((_chapter_data.StarRewardDic[star_count]));
        }
    }

    /// <summary>
    /// Gives the guide the level button at _index on the current page, or null when no page or no
    /// such level exists.
    /// </summary>
    public GameObject GuideGetLevel(int _index)
    {
        if (current_ui_chapter == null)
            return null;
        UILevelBase _level = current_ui_chapter.GetLevel(_index);
        if (_level == null)
            return null;
        return _level.gameObject;
    }
}
