/*
 * Shows a group of Story lines one after another through UIStoryMono. OpenStory copies the list,
 * marks StoryManager as being in a story, and pauses monster spawning for battle_before. Each
 * finished line calls back to show the next one. After the last line, the UI hides, spawning
 * resumes, the callback runs and IsInStory is cleared.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 界面故事
/// </summary>
public class UIStory : SingletonUI<UIStory>
{
    
    
    List<Story> story_curPlay_list;

    bool is_visible = false;
    /// <summary>
    /// 是否可见
    /// </summary>
    public bool IsVisible
    {
        get { return is_visible; }
    }
    EStoryType story_type;
    /// <summary>
    /// 剧情结束后执行的方法
    /// </summary>
    System.Action over_action;
    UIStoryMono story_mono;
    /// <summary>
    /// 当前Mono
    /// </summary>
    public UIStoryMono Story_Mono
    {
        get
        {
            // The mono is fetched on first access and then cached.
            if (story_mono == null) { story_mono = this.GetUIMono<UIStoryMono>(); }
            return story_mono;
        }
    }

    /// <summary>
    /// The mask setting reads StoryManager's current type, so it depends on the type set when the
    /// UI is first built; ChacheUI can build it before any story opens.
    /// </summary>
    public UIStory()
    {
        assetName = "UI_Story";
        type = EUIType.Story;

        //这里和选择关卡的对话需要作为特殊情况处理一下
        EStoryType _curOpenStoryType = Singleton<StoryManager>.Instance.GetCurOpenStoryType();
        if (_curOpenStoryType == EStoryType.select_level)
        {
            IsNeedMask = true;
        }
        else
        {
            IsNeedMask = false;
        }
    }

    protected override void DoStart()
    {
        if (Story_Mono == null)
        {
            return;
        }
        Init();
        EventRegister(true);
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

    void EventRegister(bool _register)
    {
        if (_register)
        {
        }
        else
        {
        }
    }

    void Init()
    {
    }

    /// <summary>
    /// Showing asks UIHandler to readjust all UI, and hiding clears the mono's display before
    /// deactivating.
    /// </summary>
    public void SetVisibleStatus(bool _isVisible)
    {
        is_visible = _isVisible;
        if (_isVisible)
        {
            SetActive(true);
            Singleton<UIHandler>.Instance.AdjustAllUI();
        }
        else
        {
            Story_Mono.HideAll();
            SetActive(false);
        }
    }

    #region 故事相关
    /// <summary>
    /// 打开故事
    /// </summary>
    /// <param name="_story_list"></param>
    public void OpenStory(List<Story> _story_list, System.Action _over_action)
    {
        // A null or empty list returns before IsInStory is set, so _over_action is never called.
        if (_story_list == null || _story_list.Count < 1)
        {
            return;
        }
        Singleton<StoryManager>.Instance.IsInStory = true;
        story_type = _story_list[0].StoryType;
        switch (story_type)
        {
            case EStoryType.battle_before:
                Global.CurBattle.SetMakeMonsterStatus(false);
                break;
        }
        // Copied so that removing played lines does not change the manager's stored list.
        story_curPlay_list = new List<Story>(_story_list);
        over_action = _over_action;
        SetVisibleStatus(true);
        PlayStory();
    }
    /// <summary>
    /// 一个故事播完了
    /// </summary>
    void OnStoryPlayOver()
    {
        // Passed to Story_Mono as the callback for each line; an empty queue means the whole group
        // is done.
        if (story_curPlay_list.Count < 1)
        {
            SetVisibleStatus(false);
            StoryCheckOver();
        }
        else
        {
            PlayStory();
        }
    }
    /// <summary>
    /// 播放故事
    /// </summary>
    void PlayStory()
    {
        // The first line is handed to the mono with OnStoryPlayOver as its callback, then removed
        // from the queue.
        Story_Mono.UpdateStoryUI(story_curPlay_list[0], OnStoryPlayOver);
        story_curPlay_list.RemoveAt(0);
    }
    /// <summary>
    /// 所有故事播放完了
    /// </summary>
    void StoryCheckOver()
    {
        switch (story_type)
        {
            case EStoryType.battle_before:
                // Resumes monster spawning that OpenStory paused for battle_before dialogue.
                Global.CurBattle.SetMakeMonsterStatus(true);
                break;
        }
        if (over_action != null)
        {
            over_action();
        }
        // Cleared after over_action, so a CheckStory call made inside the callback still returns
        // false.
        Singleton<StoryManager>.Instance.IsInStory = false;
    }
    #endregion
}
