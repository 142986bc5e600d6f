/*
 * Story wraps one CSVStory row with typed getters, and StoryManager holds the dialogue groups
 * still waiting to be shown. Init reads every row in ascending key order, drops rows for the test
 * level or for normal levels already passed, and groups the rest by group_id. Game code then calls
 * CheckStory with a trigger type and, for level-bound dialogue, a Level. The first matching group
 * is handed to UIStory, and most groups are removed once shown. UIStory sets IsInStory while it
 * plays, and this blocks further CheckStory calls.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Read-only view over a CSVStory row; the enum getters cast the numbers stored in the row.
/// </summary>
public class Story
{
    CSVStory table;
    public Story(CSVStory _table)
    {
        table = _table;
    }
    /// <summary>
    /// 当前对话类型
    /// </summary>
    public EStoryType StoryType
    {
        get{return (EStoryType)table.Type;}
    }
    /// <summary>
    /// 关卡ID
    /// </summary>
    public int LevelID
    {
        get{return table.level_id;}
    }
    /// <summary>
    /// 角色类型
    /// </summary>
    public EStoryActorType ActorType
    {
        get { return (EStoryActorType)table.actor_type; }
    }
    /// <summary>
    /// 延迟时间
    /// </summary>
    public int DelayTime
    {
        get { return table.delay_time; }
    }
    /// <summary>
    /// 分组编号
    /// </summary>
    public int GroupID
    {
        get { return table.group_id; }
    }
    /// <summary>
    /// 当前分组内序号
    /// </summary>
    public int PlayIndex
    {
        get { return table.index; }
    }
    /// <summary>
    /// 说话位置序号 
    /// </summary>
    public int SpeakPositionIndex
    {
        get { return table.position; }
    }
    /// <summary>
    /// Y偏移量
    /// </summary>
    public float OffsetY
    {
        get { return table.offsetY; }
    }
    /// <summary>
    /// 角色名字
    /// </summary>
    public string SpeakerName
    {
        get { return table.actor_name; }
    }
    /// <summary>
    /// 角色头像资源ID
    /// </summary>
    public int SpeakerIcoAssetID
    {
        get { return table.actor_icon_assetID; }
    }
    /// <summary>
    /// 角色头像图片名字
    /// </summary>
    public string SpeakerIcoSpriteName
    {
        get { return table.actor_icon_spriteName; }
    }
    /// <summary>
    /// 说话文字
    /// </summary>
    public string SpeakString
    {
        get { return table.talk; }
    }
}

public class StoryManager : Singleton<StoryManager>
{
    /// <summary>
    /// 是否在故事中
    /// </summary>
    bool is_inStory = false;
    /// <summary>
    /// Set to true by UIStory.OpenStory and back to false once the dialogue and its callback have
    /// finished.
    /// </summary>
    public bool IsInStory
    {
        get { return is_inStory; }
        set { is_inStory = value; }
    }

    /// <summary>
    /// 是否有故事需要播
    /// </summary>
    bool is_needStory = false;
    public bool IsNeedStory
    {
        get{return is_needStory; }
    }

    /// <summary>
    /// 故事数据
    /// </summary>
    Dictionary<int, List< Story>> story_dic;
    /// <summary>
    /// Group ids in story_dic, sorted ascending by CheckIsNeedStory so that CheckStory tries lower
    /// groups first.
    /// </summary>
    List<int> story_keys;

    #region 读表
    /// <summary>
    /// 所有故事的KEY列表
    /// </summary>
    List<ulong> keys_list;
    #endregion

    /// <summary>
    /// Sorts all row keys in ascending order; Init relies on this order when it fills the groups.
    /// </summary>
    void ReadCSV()
    {
        keys_list = new List<ulong>(CSVStory.data_list.Keys);
        //key值排序
        keys_list.Sort((a, b) => { return a.CompareTo(b); });
    }
    /// <summary>
    /// Returns one flag per row in key order, joined by semicolons, where 1 means the row's group
    /// is still pending. Rows in groups 5, 5 and 7 with only 7 pending give 0;0;1.
    /// </summary>
    string GetStoryStr()
    {
        System.Text.StringBuilder _storyStr = new System.Text.StringBuilder();
        for (int i = 0; i < keys_list.Count; i++)
        {
            CSVStory _story_team = CSVStory.data_list[keys_list[i]];
            if (story_dic.ContainsKey(_story_team.group_id))
            {
                _storyStr.Append("1");
            }
            else
            {
                _storyStr.Append("0");
            }
            if (i != keys_list.Count - 1)
            {
                _storyStr.Append(";");
            }
        }
        return _storyStr.ToString();
    }
    void AddStory(int _story_id)
    {
        CSVStory _table = CSVStory.GetStory(_story_id);
        if (_table == null)
        {
            return;
        }
        // Rows for the test level, or for normal levels already passed, are never loaded.
        if (_table.level_id == Singleton<LevelDataManager>.Instance.TestLevelID)
        {
            return;
        }
        if (Singleton<LevelDataManager>.Instance.IsPassLevel(ELevelType.Normal, _table.level_id))
        {
            return;
        }
        // Rows join their group in key order, so play order inside a group follows the row keys,
        // not PlayIndex.
        Story _story = new Story(_table);
        if (story_dic.ContainsKey(_table.group_id))
        {
            List<Story> _story_list = story_dic[_table.group_id];
            _story_list.Add(_story);
        }
        else
        {
            List<Story> _story_list = new List<Story>();
            _story_list.Add(_story);
            story_dic.Add(_table.group_id, _story_list);
            // story_keys gets each group id once, when that group is created.
            story_keys.Add(_table.group_id);
        }
    }
    void CheckIsNeedStory()
    {
        // Only this call sets is_needStory to true. With no groups it stays false, and CheckStory
        // returns at once.
        if (story_dic.Count > 0)
        {
            is_needStory = true;
            story_keys.Sort((int a, int b) => { return a.CompareTo(b); });//根据key从小到大排序
        }
    }
    /// <summary>
    /// 移除指定组内数据
    /// </summary>
    /// <param name="_key"></param>
    void RemoveData(int _key)
    {
        // Removing the last group turns is_needStory off.
        story_dic.Remove(_key);
        story_keys.Remove(_key);
        if (story_dic.Count < 1)
        {
            is_needStory = false;
        }
    }
    #region 解锁故事
    /// <summary>
    /// 打开故事
    /// </summary>
    /// <param name="_story_list"></param>
    void OpenStory(List< Story> _story_list, System.Action _over_action)
    {
        if (SingletonUI<UIStory>.Instance == null)
        {
            // The story UI is created on demand.
            Singleton<UIHandler>.Instance.CreateUI<UIStory, UIStoryMono>(EUIDepth.MainFront);
        }
        // Moving it to the last sibling draws it above its siblings.
        SingletonUI<UIStory>.Instance.Story_Mono.transform.SetAsLastSibling();
        SingletonUI<UIStory>.Instance.OpenStory(_story_list, _over_action);
        return;
    }
    /// <summary>
    /// 当前打开的故事类型
    /// </summary>
    EStoryType cur_open_storyType;
    /// <summary>
    /// 获取当前打开的故事的类型
    /// </summary>
    /// <returns></returns>
    public EStoryType GetCurOpenStoryType()
    {
        return cur_open_storyType;
    }
    #endregion
    /// <summary>
    /// Must run before CheckStory or JumpAllStory, which both use story_dic.
    /// </summary>
    public void Init()
    {
        ReadCSV();
        story_dic = new Dictionary<int, List<Story>>();
        story_keys = new List<int>();
        int _size = keys_list.Count;
        for (int i = 0; i < _size; i++)
        {
            // The ulong row key is cast to int before lookup.
            AddStory((int)keys_list[i]);
        }
        CheckIsNeedStory();
    }
    /// <summary>
    /// 检查是否有故事
    /// </summary>
    /// <param name="_type">对话发生的时机</param>
    /// <param name="_data_obj">参数，类型不同参数不同</param>
    public bool CheckStory(EStoryType _type, object _data_obj = null, System.Action _over_action = null)
    {
        if (!is_needStory)
        {
            return false;
        }
        if (is_inStory)
        {
            //为了防止遮罩还没来得及消失但是UI已经打开了。
            return false;
        }
        bool _find = false;
        List<Story> _play_list = null;//要播放的对话
        int _enable_key = 0;//对话可开启的key
        // Only the first story of each group decides a match, and the loop stops at the first
        // match in ascending group id.
        for (int i = 0; i < story_keys.Count; i++)
        {
            _enable_key = story_keys[i];
            _play_list = story_dic[_enable_key];
            if (_play_list.Count > 0 && _play_list[0].StoryType == _type)
            {
                Story _need_story = _play_list[0];
                // Level-bound stories are skipped when no data object is given.
                if (_need_story.LevelID > 0 && _data_obj == null)
                {
                    continue;
                }
                if (_data_obj is Level)
                {

                    Level _level_data = _data_obj as Level;
                    // Level data matches only in normal levels. Except for select_level, the level
                    // must also be the one currently being fought.
                    if (Singleton<LevelDataManager>.Instance.LevelType != ELevelType.Normal)
                    {
                        continue;
                    }
                    if (_type != EStoryType.select_level && _level_data.LevelID != Singleton<LevelDataManager>.Instance.TempBattleLevelID)
                    {
                        continue;
                    }
                    //选择关卡界面的故事需要不同判断
                    if (_need_story.LevelID != _level_data.LevelID)
                    {
                        continue;
                    }
                }
                _find = true;
                break;
            }
        }
        if (!_find)
        {
            return false;
        }
        // Battle dialogue waits until MakeMonsterTime passes the story's DelayTime. The group
        // stays pending, so a later call can still play it.
        if (_type == EStoryType.battle && Global.CurBattle.MakeMonsterTime <= _play_list[0].DelayTime)
        {
            //属于多怪物时刷怪前的对话
            return false;
        }
        if (_play_list[0].LevelID > 0 && _data_obj == null)
        {
            return false;
        }
        if (_data_obj is Level)
        {
            Level _level_data = _data_obj as Level;
            // If the level is already passed, the group is discarded without being played.
            if (Singleton<LevelDataManager>.Instance.IsPassLevel(_level_data.LevelType, _level_data.LevelID))
            {
                RemoveData(_enable_key);
                return false;
            }
            // Battle types are removed when played. Other types given a Level, such as
            // select_level, stay pending and show again on each matching call until the level is
            // passed.
            if (_type == EStoryType.battle_player_combo || _type == EStoryType.battle || _type == EStoryType.battle_after)
            {
                RemoveData(_enable_key);
            }
        }
        else
        {
            // Groups found without Level data are removed as soon as they play.
            RemoveData(_enable_key);
        }
        // Set before OpenStory because the UIStory constructor reads it to decide on the mask when
        // the UI is first created.
        cur_open_storyType = _type;
        OpenStory(_play_list, _over_action);
        return true;
    }
    /// <summary>
    /// 跳过全部故事
    /// </summary>
    public void JumpAllStory()
    {
        // Closes any open story UI and drops every pending group; after that, CheckStory returns
        // false.
        if(SingletonUI<UIStory>.Instance != null)
        {
            SingletonUI<UIStory>.Instance.Close();
        }
        story_dic.Clear();
        is_needStory = false;
    }
    public void ChacheUI()
    {
        // Creates the UI hidden ahead of use and asks ResourceManager to load an asset in advance.
        if (SingletonUI<UIStory>.Instance == null)
        {
            Singleton<UIHandler>.Instance.CreateUI<UIStory, UIStoryMono>(EUIDepth.MainFront);
            SingletonUI<UIStory>.Instance.SetVisibleStatus(false);
        }
        Singleton<ResourceManager>.Instance.LoadAsset(8020013);
    }
}
