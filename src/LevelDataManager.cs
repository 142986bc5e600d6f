/*
 * Tracks the player's level progress by type. Three dictionaries, keyed by chapter ID, hold Level
 * objects built from CSVLevel rows for normal, elite and purgatory levels; Endless shares the
 * normal dictionary. Init rebuilds everything as locked and opens normal level 1, and Load_Data
 * calls Init before replaying the saved passed levels. In play, SetLevelMode and
 * SetTempBattleLevel choose the battle, ReadLevelDropData fills the drop lists, and PassLevel
 * marks the level passed, updates tasks and opens further levels. Elite and purgatory levels open
 * only once a gate level of another type is passed, found by GetLastTypeLevel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Parses a comma-separated list into distinct ints from 1 to 8, kept in first-seen order. For
/// example, "3,1,3,9" gives [3,1], since the second 3 repeats and 9 is out of range.
/// </summary>
public class TacticsData
{
    List<int> info;

    public TacticsData(string _str)
    {
        info = new List<int>();

        // A null or empty string leaves info as an empty list, so IsHaveTactics reports false
        // rather than failing.
        if (string.IsNullOrEmpty(_str))
        {
            return;
        }

        string[] temp = _str.Split(',');

        for (int i = 0; i < temp.Length; i++)
        {
            // An entry read as the fallback -1 fails the range check below and is dropped.
            int cur = Utility.StrToInt(temp[i], -1);
            // The Contains check keeps only the first occurrence of each value; the list never
            // holds more than eight entries.
            if (cur >= 1 && cur <= 8 && (!info.Contains(cur)))
            {
                info.Add(cur);
            }
        }
    }

    public bool IsHaveTactics()
    {
        if (info == null) return false;
        if (info.Count <= 0) return false;
        return true;
    }

    /// <summary>
    /// Returns the internal list itself, so a caller that changes it changes this object.
    /// </summary>
    public List<int> GetTacticsInfo()
    {
        return info;
    }
}

/// <summary>
/// Several methods reach this manager through Singleton&lt;LevelDataManager&gt;.Instance rather
/// than this, so they expect this object to be that instance.
/// </summary>
public class LevelDataManager : Singleton<LevelDataManager>, Local.IPersistentData
{
    /// <summary>
    /// Maps chapter ID to that chapter's levels in the order AddLevel received them. First-level
    /// and last-level lookups treat that list order as play order, and Endless queries also land in
    /// the normal dictionary.
    /// </summary>
    private Dictionary<int, List<Level>> normal_level_dic = new Dictionary<int, List<Level>>();
    private Dictionary<int, List<Level>> elite_level_dic = new Dictionary<int, List<Level>>();
    private Dictionary<int, List<Level>> purgatory_level_dic = new Dictionary<int, List<Level>>();

    /// <summary>
    /// The current IDs are global level IDs, not positions within a chapter; Endless reads and
    /// writes cur_normal_level_id.
    /// </summary>
    private int cur_normal_level_id;

    private int cur_elite_level_id;

    private int cur_Purgatory_level_id;

    /// <summary>
    /// Set by SetLevelMode and read by CurLevelID, MaxChapter, GetChapterTotalStar(int),
    /// PassLevel's task switch and ReadLevelDropData.
    /// </summary>
    ELevelType level_type = ELevelType.Normal;

    /// <summary>
    /// The level of the pending battle. The TempBattle properties and ReadLevelDropData dereference
    /// it, so SetTempBattleLevel must run first.
    /// </summary>
    Level temp_battle_level;

    /// <summary>
    /// Null until ReadLevelDropData fills it.
    /// </summary>
    List<DropItemData> normal_dropItem_list;

    List<RewardData> first_dropItem_list;

    /// <summary>
    /// Set when the plot level is passed; saved and loaded under the key IsPlotPass.
    /// </summary>
    bool is_pass_plot;

    public void SetCurLevelID(ELevelType _type, int _level_id)
    {
        // Level types outside these four cases leave every current ID unchanged.
        switch (_type) {
        case ELevelType.Normal:
        case ELevelType.Endless:
            cur_normal_level_id = _level_id;
            break;
        case ELevelType.Elite:
            cur_elite_level_id = _level_id;
            break;
        case ELevelType.Purgatory:
            cur_Purgatory_level_id = _level_id;
            break;
        }
    }

    public int CurLevelID {
        get {
            return GetCurLevelID(level_type);
        }
    }

    public int GetCurLevelID(ELevelType _type)
    {
        switch (_type) {
        case ELevelType.Normal:
        case ELevelType.Endless:
            return cur_normal_level_id;
        case ELevelType.Elite:
            return cur_elite_level_id;
        case ELevelType.Purgatory:
            return cur_Purgatory_level_id;
        }

        // Any type not listed above gives 0.
        return 0;
    }

    public Level GetCurLevel(ELevelType _type)
    {
        return GetLevel(_type, GetCurLevelID(_type));
    }

    /// <summary>
    /// Gives the 1-based position of the current level within its chapter. With a Chapter_Level_Num
    /// of 10, level ID 23 is in chapter 3, so the result is 23 - 20 = 3.
    /// </summary>
    public int GetCurLevelNum(ELevelType _type)
    {
        int level_id = GetCurLevelID(_type);
        int chapter_id = GetCurChapterID(_type);

        return level_id - ((chapter_id - 1) * UnityDefine.Chapter_Level_Num);
    }

    public int MaxChapter {
        get {
            // Returns the key enumerated last, which for a dictionary filled only by additions is
            // the chapter added last; an empty dictionary makes the indexing throw.
            List<int> keys = new List<int>(GetLevelDic(level_type).Keys);
            return keys[keys.Count - 1];
        }
    }

    public int GetCurChapterID(ELevelType _type)
    {
        int level_id = GetCurLevelID(_type);

        // Integer division groups IDs 1 to 10 into chapter 1 and ID 11 into chapter 2 when
        // Chapter_Level_Num is 10. ID 0 also maps to chapter 1, because -1 / 10 truncates to 0.
        return ((level_id - 1) / UnityDefine.Chapter_Level_Num) + 1;
    }

    public int GetChapterLength(ELevelType _level_type, int _chapter_id)
    {
        Dictionary<int, List<Level>> dic = GetLevelDic(_level_type);

        // An unknown chapter logs an error and reports a length of 0.
        if (!dic.ContainsKey(_chapter_id))
        {
            Debug.LogError("章节ID不存在");
            return 0;
        }
        return dic[_chapter_id].Count;
    }

    public bool IsChapterUnlock(ELevelType _level_type, int _chapter_id)
    {
        // A chapter counts as unlocked when the first level in its list is not Lock; a missing
        // chapter counts as locked.
        Level level = GetChapterFirstLevel(_level_type, _chapter_id);

        if (level == null)
        {
            return false;
        }

        if (level.LevelState == ELevelStateType.Lock)
        {
            return false;
        }

        return true;
    }

    public bool IsChapterLastLevel(Level _level)
    {
        // Compares by reference with the last stored entry, so _level must be the object held in
        // the dictionary. The chapter must exist, or indexing the null list throws.
        List<Level> levellist = GetAllLevelInChapter(_level.LevelType, _level.ChapterID);

        return _level == levellist[levellist.Count - 1];
    }

    public Level GetChapterFirstLevel(ELevelType _level_type, int _chapter_id)
    {
        List<Level> levellist = GetAllLevelInChapter(_level_type, _chapter_id);

        if (levellist == null)
        {
            return null;
        }
        return levellist[0];
    }

    public Level GetChapterLastLevel(ELevelType _level_type, int _chapter_id)
    {
        // The list is not null-checked here, so a missing chapter makes this throw.
        List<Level> levellist = GetAllLevelInChapter(_level_type, _chapter_id);

        return levellist[levellist.Count - 1];
    }

    List<Level> GetAllLevelInChapter(ELevelType _type, int _chapter_id)
    {
        // Returns the stored list itself, so callers see and can alter the live chapter contents.
        Dictionary<int, List<Level>> dic = GetLevelDic(_type);

        if (!dic.ContainsKey(_chapter_id))
        {
            return null;
        }
        return dic[_chapter_id];
    }

    public bool CheckNextChapterOpen(ELevelType _type)
    {
        // Opens the next chapter only when the current level of this type is its chapter's last
        // level and is passed, the type's earned stars reach its OpenStar, and any cross-type gate
        // is passed. It returns true even when the next level was already open; only a Lock next
        // level moves the current ID and is reported.
        Level level = GetLevel(_type, GetCurLevelID(_type));

        if (IsChapterLastLevel(level))
        {//是否章节最后一关
            if (level.LevelState == ELevelStateType.Pass)
            {
                // The last level's OpenStar is the star count needed for the next chapter, checked
                // against this type's stars only.
                if (level.OpenStar > GetTotalStarByType(_type))
                {
                    return false;
                }

                // The next chapter's first ID is ChapterID * Chapter_Level_Num + 1, for example 2
                // * 10 + 1 = 21 after chapter 2.
                Level next_level = GetLevel(_type, level.ChapterID * UnityDefine.Chapter_Level_Num + 1);

                if (next_level != null)
                {
                    // Elite and purgatory chapters also need their gate level, found by
                    // GetLastTypeLevel, to be passed.
                    if (_type != ELevelType.Normal)
                    {
                        Level last_type_level = GetLastTypeLevel(next_level);

                        if (last_type_level == null || last_type_level.LevelState != ELevelStateType.Pass)
                        {
                            return false;
                        }
                    }

                    if (next_level.LevelState == ELevelStateType.Lock)
                    {
                        SetCurLevelID(next_level.LevelType, next_level.LevelID);
                        next_level.SetLevelState(ELevelStateType.UnLock);

                        // Reports the newly unlocked level to the platform agent, the same call
                        // SetLevelStatus and SetUnlockTypeFristLevel make.
                        SingletonMono<LorbeVik.Platform>.Instance.Agent.SendLevelInfo(next_level.LevelShotName, next_level.ID, 1, 0, 0);
                    }

                    return true;
                }
            }
        }
        return false;
    }

    public int GetCurrChapterOpenStar(ELevelType _type)
    {
        // Gives the next level's OpenStar once that level is open, and otherwise the current
        // level's own OpenStar. The next level is the first of the next chapter when the current
        // level ends its chapter, and ID + 1 otherwise.
        Level cur_level = GetLevel(_type, GetCurLevelID(_type));
        Level next_level;
        if (IsChapterLastLevel(cur_level))
        {//是否章节最后一关
            next_level = Singleton<LevelDataManager>.Instance.GetLevel(_type, cur_level.ChapterID * UnityDefine.Chapter_Level_Num + 1);
        }
        else
        {
            next_level = Singleton<LevelDataManager>.Instance.GetLevel(_type, cur_level.LevelID + 1);
        }

        if (next_level != null && next_level.LevelState != ELevelStateType.Lock)
        {
            return next_level.OpenStar;
        }

        return cur_level.OpenStar;
    }

    public Level GetLevel(ELevelType _type, int _level)
    {
        // Special IDs are never stored, so each call builds a new locked Level from the Normal CSV
        // row. Whatever state is set on that object is lost, whatever _type was asked for.
        if (Singleton<LevelDataManager>.Instance.IsSpecialLevel(_level))
        {
            Level level = new Level();
            level.Init(CSVLevel.GetLevel((int)ELevelType.Normal, _level), ELevelStateType.Lock, 0);
            return level;
        }
        // Same chapter formula as GetCurChapterID, followed by a linear search of that chapter for
        // a matching LevelID.
        int chapter_id = ((_level - 1) / UnityDefine.Chapter_Level_Num) + 1;

        List<Level> levellist = GetAllLevelInChapter(_type, chapter_id);

        if (levellist == null)
        {
            return null;
        }

        for (int i = 0; i < levellist.Count; i++)
        {
            if (levellist[i].LevelID == _level)
            {
                return levellist[i];
            }
        }
        return null;
    }

    public Level GetLevel(ELevelType _type, int _chapter_id, int _level_num)
    {
        // Converts a chapter and a position to a global ID: chapter 3, level 4 gives (3 - 1) * 10
        // + 4 = 24 when Chapter_Level_Num is 10.
        return GetLevel(_type, (_chapter_id - 1) * UnityDefine.Chapter_Level_Num + _level_num);
    }

    bool IsLevelUnlock(Level _level)
    {
        // A level that is not Lock counts as unlocked. A locked level is refused only when its
        // chapter's first level has LevelID 0 and its OpenStar exceeds the stars earned across all
        // types.
        if (_level.LevelState != ELevelStateType.Lock)
        {
            return true;
        }

        Level firstLevel = GetChapterFirstLevel(_level.LevelType, _level.ChapterID);
        if (firstLevel.LevelID == 0)
        {
            if (_level.OpenStar > GetTotalStar())
            {
                return false;
            }
        }
        return true;
    }

    Dictionary<int, List<Level>> GetLevelDic(ELevelType _type)
    {
        // Endless shares the normal dictionary. Other values give null, which only the star totals
        // check for.
        switch (_type) {
        case ELevelType.Elite:
            return elite_level_dic;
        case ELevelType.Normal:
            return normal_level_dic;
        case ELevelType.Purgatory:
            return purgatory_level_dic;
        case ELevelType.Endless:
            return normal_level_dic;
        }

        return null;
    }

    public void AddLevel(Level _level)
    {
        // Special IDs are left out of the dictionaries, which is why GetLevel builds them fresh on
        // every call.
        if (IsSpecialLevel(_level.LevelID))
        {
            return;
        }

        // Only these three types are stored; a Level of any other type is dropped.
        switch (_level.LevelType) {
        case ELevelType.Normal:
            if (normal_level_dic.ContainsKey(_level.ChapterID))
            {
                List<Level> levellist = normal_level_dic[_level.ChapterID];
                // Within a chapter, a later level with the same LevelID is ignored, so the first
                // one added wins.
                if (levellist.Find((a) => { return a.LevelID == _level.LevelID; }) == null)
                {
                    levellist.Add(_level);
                }
            }
            else
            {
                List<Level> level_list = new List<Level>();
                level_list.Add(_level);
                normal_level_dic.Add(_level.ChapterID, level_list);
            }
            break;
        case ELevelType.Elite:
            if (elite_level_dic.ContainsKey(_level.ChapterID))
            {
                List<Level> levellist = elite_level_dic[_level.ChapterID];
                if (levellist.Find((a) => { return a.LevelID == _level.LevelID; }) == null)
                {
                    levellist.Add(_level);
                }
            }
            else
            {
                List<Level> level_list = new List<Level>();
                level_list.Add(_level);
                elite_level_dic.Add(_level.ChapterID, level_list);
            }

            break;
        case ELevelType.Purgatory:
            if (purgatory_level_dic.ContainsKey(_level.ChapterID))
            {
                List<Level> levellist = purgatory_level_dic[_level.ChapterID];
                if (levellist.Find((a) => { return a.LevelID == _level.LevelID; }) == null)
                {
                    levellist.Add(_level);
                }
            }
            else
            {
                List<Level> level_list = new List<Level>();
                level_list.Add(_level);
                purgatory_level_dic.Add(_level.ChapterID, level_list);
            }
            break;
        }
    }

    public Level TempBattleLevel {
        get {
            return temp_battle_level;
        }
    }

    public int TempBattleLevelID {
        get {
            return temp_battle_level.LevelID;
        }
    }

    public int TempBattleChapterID {
        get {
            return temp_battle_level.ChapterID;
        }
    }

    public int TempBattleLevelNum {
        get {
            return temp_battle_level.LevelNum;
        }
    }

    /// <summary>
    /// Stores the reference without a null check, so the later reads by PassLevel and
    /// ReadLevelDropData see any changes made to that object.
    /// </summary>
    public void SetTempBattleLevel(Level _level)
    {
        temp_battle_level = _level;
    }


    //结束关卡战斗
    public void PassLevel(Level _level)
    {
        // A null level does nothing. The order is: mark the level passed, open first levels of
        // other modes, update daily and achievement counters, stop for special levels, then open
        // the next level or chapter.
        if (_level == null)
        {
            return;
        }

        // Only an UnLock level becomes Pass, so main-task checks fire on the first clear and not
        // on replays.
        if (_level.LevelState == ELevelStateType.UnLock)
        {
            _level.SetLevelState(ELevelStateType.Pass);
            CheckTaskByType(_level.LevelID, _level.LevelType);
        }
        // Runs on every clear, replays included, so newly unlocked modes get their first level
        // opened at the next battle end.
        CheckNestTypeUnlock(_level.LevelType);

        // Switches on the manager's current mode, not on _level.LevelType; Endless matches no case
        // and updates no counters.
        switch (Singleton<LevelDataManager>.Instance.LevelType) {
        case ELevelType.Normal:
            Singleton<TaskManager>.Instance.CheckDailyTask(EDailyTaskType.LEVEL_NORMAL, new System.Collections.ArrayList() { 1 });
            Singleton<TaskManager>.Instance.CheckAchievement(EAchievementType.LEVEL, new System.Collections.ArrayList() { 1 });  
            break;
        case ELevelType.Elite:
            Singleton<TaskManager>.Instance.CheckDailyTask(EDailyTaskType.LEVEL_ELITE, new System.Collections.ArrayList() { 1 });
            Singleton<TaskManager>.Instance.CheckAchievement(EAchievementType.LEVEL, new System.Collections.ArrayList() { 1 });
            break;
        case ELevelType.Purgatory:
            Singleton<TaskManager>.Instance.CheckDailyTask(EDailyTaskType.LEVEL_PURGATORY, new System.Collections.ArrayList() { 1 });
            Singleton<TaskManager>.Instance.CheckAchievement(EAchievementType.LEVEL, new System.Collections.ArrayList() { 1 });
            break;
        }

        // Special levels have no chapter entries, so the chapter logic below would not find them;
        // passing the plot level sets the saved flag.
        if (IsSpecialLevel(_level.LevelID))
        {
            if (_level.LevelID == PlotLevelID)
            {
                is_pass_plot = true;
            }
            return;
        }

        // Runs before next_level is found, and reads the type's current ID rather than _level, so
        // it opens a chapter only when that ID points at a chapter's last level.
        bool is_open_chapter = CheckNextChapterOpen(_level.LevelType);

        Level next_level;
        if (IsChapterLastLevel(_level))
        {
            next_level = Singleton<LevelDataManager>.Instance.GetLevel(_level.LevelType, _level.ChapterID * UnityDefine.Chapter_Level_Num + 1);
        }
        else
        {
            next_level = Singleton<LevelDataManager>.Instance.GetLevel(_level.LevelType, _level.LevelID + 1);
        }

        if (next_level != null)
        {
            // A passed next level keeps its state. An already unlocked one goes through
            // SetLevelStatus again, which moves the current ID to it and reports it again.
            if (next_level.LevelState != ELevelStateType.Pass)
            {
                if (!IsChapterLastLevel(_level))
                {
                    SetLevelStatus(next_level);
                }
                else if (is_open_chapter)
                {
                    SetLevelStatus(next_level);
                }
            }
        }
    }

    void SetLevelStatus(Level _next_level)
    {
        // Non-normal levels stay locked until their gate level is passed; a missing gate also
        // blocks.
        if (_next_level.LevelType != ELevelType.Normal)
        {
            Level last_type_level = GetLastTypeLevel(_next_level);

            if (last_type_level == null || last_type_level.LevelState != ELevelStateType.Pass)
            {
                return;
            }
        }

        Singleton<LevelDataManager>.Instance.SetCurLevelID(_next_level.LevelType, _next_level.LevelID);
        _next_level.SetLevelState(ELevelStateType.UnLock);
        SingletonMono<LorbeVik.Platform>.Instance.Agent.SendLevelInfo(_next_level.LevelShotName, _next_level.ID, 1, 0, 0);
    }

    void CheckTaskByType(int id, ELevelType type)
    {
        // Sends the level ID to the main-task check matching the level type; Endless sends
        // nothing.
        switch (type) {
        case ELevelType.Normal:
            Singleton<TaskManager>.Instance.CheckMainTask(EMainTaskType.ID_1, new System.Collections.ArrayList() { id });
            break;
        case ELevelType.Elite:
            Singleton<TaskManager>.Instance.CheckMainTask(EMainTaskType.ID_8, new System.Collections.ArrayList() { id });
            break;
        case ELevelType.Purgatory:
            Singleton<TaskManager>.Instance.CheckMainTask(EMainTaskType.ID_9, new System.Collections.ArrayList() { id });
            break;
        }
    }

    void CheckNestTypeUnlock(ELevelType _level_type)
    {
        // Clearing a normal or Endless level can open the first levels of both purgatory and
        // elite, and clearing an elite level can open purgatory. Clearing purgatory opens neither.
        // Each opening needs its system unlock status to be UNLOCK.
        if (_level_type == ELevelType.Purgatory)
            return;

        if (Singleton<SystemUnlockManager>.Instance.GetSysUnlockStatus(ESystemUnlockType.level_purgatory).status == EUnlockStatus.UNLOCK)
        {
            SetUnlockTypeFristLevel(ELevelType.Purgatory);
        }

        if (_level_type == ELevelType.Elite)
            return;

        if (Singleton<SystemUnlockManager>.Instance.GetSysUnlockStatus(ESystemUnlockType.level_elite).status == EUnlockStatus.UNLOCK)
        {
            SetUnlockTypeFristLevel(ELevelType.Elite);
        }
    }

    void SetUnlockTypeFristLevel(ELevelType _level_type)
    {
        Level level = GetLevel(_level_type, 1, 1);

        // Only a Lock level changes, so repeated calls after it opens never pull the current ID
        // back to 1.
        if (level != null && level.LevelState == ELevelStateType.Lock)
        {
            level.SetLevelState(ELevelStateType.UnLock);
            // ID 1 is chapter 1, level 1, since (1 - 1) * Chapter_Level_Num + 1 = 1.
            SetCurLevelID(_level_type, 1);
            SingletonMono<LorbeVik.Platform>.Instance.Agent.SendLevelInfo(level.LevelShotName, level.ID, 1, 0, 0);
        }
    }

    public List<DropItemData> GetDropItem()
    {
        // Returns the internal list, not a copy.
        return normal_dropItem_list;
    }

    public List<RewardData> GetFirstDropItem()
    {
        return first_dropItem_list;
    }

    public void ReadLevelDropData()
    {
        // Normal, elite and purgatory copy the lists of TempBattleLevel, which must be set.
        // Endless builds lists from the reward table, and any other mode keeps the previous lists.
        if (level_type == ELevelType.Normal || level_type == ELevelType.Elite || level_type == ELevelType.Purgatory)
        {
            normal_dropItem_list = new List<DropItemData>(TempBattleLevel.DropItemList);
            first_dropItem_list = new List<RewardData>(TempBattleLevel.FirstPassRewordList);
        }
        else if (level_type == ELevelType.Endless)
        {
            normal_dropItem_list = new List<DropItemData>();
            // For Endless the first-pass list stays empty, including when the reading below stops
            // early.
            first_dropItem_list = new List<RewardData>();

            CSVEndless_reward ret = null;
            // The first row whose inclusive lv_min to lv_max range holds the player's level wins.
            foreach (ulong id in CSVEndless_reward.data_list.Keys)
            {
                CSVEndless_reward endless_lv = CSVEndless_reward.GetEndless_reward((int)id);
                if (Global.MyPlayer.Lv >= endless_lv.lv_min && Global.MyPlayer.Lv <= endless_lv.lv_max)
                {
                    ret = endless_lv;
                    break;
                }
            }

            if (ret == null)
            {
                Debug.LogError("读取CSVEndless_reward表错误,Lv:" + Global.MyPlayer.Lv);
                return;
            }

            string get_reward = ret.reward;

            // Rewards are read as "id:num" pairs separated by semicolons, for example "101:5;
            // 202:1" gives two drops.
            string[] reward_list = get_reward.Split(';');

            if (reward_list == null || reward_list.Length == 0)
            {
                Debug.LogError("解析CSVEndless_reward表错误,奖励数据为空,ID:" + ret.id);
                return;
            }

            for (int i = 0; i < reward_list.Length; i++)
            {
                string cur_reward = reward_list[i].Trim();

                if (string.IsNullOrEmpty(cur_reward))
                {
                    continue;
                }

                string[] reward = cur_reward.Split(':');

                // Blank entries, entries without exactly one colon and item IDs missing from
                // CSVItem are skipped.
                if (reward.Length != 2)
                {
                    continue;
                }

                int cur_id = Utility.StrToInt(reward[0].Trim(), -1);
                int cur_num = Utility.StrToInt(reward[1].Trim(), -1);

                CSVItem item = CSVItem.GetItem(cur_id);

                if (item == null)
                {
                    continue;
                }

                // Rebuilds the entry from the parsed ints, so " 101 : 5 " becomes "101:5".
                DropItemData new_item = new DropItemData(string.Format("{0}:{1}", cur_id, cur_num));

                normal_dropItem_list.Add(new_item);
            }
        }
    }

    public int GetTotalStar()
    {
        int total_star = 0;
        // Sums Star over every stored level of every type; a type whose dictionary is null is
        // skipped.
        foreach(ELevelType type in Enum.GetValues(typeof(ELevelType))){
            Dictionary<int, List<Level>> cur_dic = GetLevelDic(type);
            // Endless is skipped because its dictionary is the normal one, which would otherwise
            // be counted twice.
            if (cur_dic == null || type == ELevelType.Endless)
                continue;

            foreach (int chapter_id in cur_dic.Keys)
            {
                List<Level> levels = cur_dic[chapter_id];
                for (int i = 0; i < levels.Count; i++)
                {
                    total_star += levels[i].Star;
                }
            }
        }
        return total_star;
    }

    public int GetTotalStarByType(ELevelType _type)
    {
        Dictionary<int, List<Level>> cur_dic = GetLevelDic(_type);
        // Endless gives 0 rather than the normal total.
        if (cur_dic == null || _type == ELevelType.Endless)
            return 0;

        int total = 0;
        foreach (int chapter_id in cur_dic.Keys)
        {
            List<Level> levels = cur_dic[chapter_id];
            for (int i = 0; i < levels.Count; i++)
            {
                total += levels[i].Star;
            }
        }
        return total;
    }

    public int GetChapterTotalStar(ELevelType _type, int _chapter_id)
    {
        int chaper_star = 0;
        // A missing chapter throws KeyNotFoundException from the indexer.
        List<Level> levels = GetLevelDic(_type)[_chapter_id];
        for (int i = 0; i < levels.Count; i++)
        {
            chaper_star += levels[i].Star;
        }
        return chaper_star;
    }

    public int GetChapterTotalStar(int _chapter_id)
    {
        return GetChapterTotalStar(level_type, _chapter_id);
    }

    public int GetChapterAllStar(ELevelType _type, int _chapter_id)
    {
        List<Level> levels = GetLevelDic(_type)[_chapter_id];
        // Counts three stars per level, so a chapter of 10 levels gives 30.
        return levels.Count * 3;
    }

    public int TestLevelID {
        get {
            return 9999;
        }
    }

    public int PlotLevelID {
        get {
            return 8888;
        }
    }

    public bool IsSpecialLevel(int _level_id)
    {
        // Special IDs are 9999, 8888 and any ID strictly between 1000 and 1999, that is 1001 to
        // 1998.
        return _level_id == TestLevelID || _level_id == PlotLevelID || (_level_id > 1000 && _level_id < 1999);
    }

    public bool isPassPlot {
        get {
            return is_pass_plot;
        }
        // Lets outside code change the flag that Save_Data writes as IsPlotPass.
        set {
            is_pass_plot = value;
        }
    }

    public ELevelType LevelType {
        get {
            return level_type;
        }
    }
    public void SetLevelMode(ELevelType _type)
    {
        level_type = _type;
    }

    public void Init()
    {
        // Both Load_Data and InitLogin_Data start here, so loading never keeps progress from
        // earlier in the session.
        normal_level_dic.Clear();
        elite_level_dic.Clear();
        purgatory_level_dic.Clear();

        List<CSVLevel> csv_list = new List<CSVLevel>(CSVLevel.data_list.Values);
        for (int i = 0; i < csv_list.Count; i++)
        {
            Level level = new Level();
            // Every CSV row becomes a new locked Level with 0 passed as the third argument;
            // AddLevel drops special IDs and duplicates.
            level.Init(csv_list[i], ELevelStateType.Lock, 0);
            AddLevel(level);
        }

        cur_normal_level_id = 1;
        cur_elite_level_id = 1;
        cur_Purgatory_level_id = 1;
        is_pass_plot = false;
        // The first normal level is open from the start.
        Level first_level = GetLevel(ELevelType.Normal, 1);
        if (first_level != null) first_level.SetLevelState(ELevelStateType.UnLock);
    }

    public bool IsPassLevel(ELevelType _type, int _level_id)
    {
        // The plot level is answered from the flag, because GetLevel builds a new locked object
        // for it. Other special IDs therefore always report not passed.
        if (_level_id == PlotLevelID)
            return is_pass_plot;

        Level data = GetLevel(_type, _level_id);

        if (data == null)
        {
            return false;
        }
        return data.LevelState == ELevelStateType.Pass;
    }

    public Level GetNextLevel(Level _level)
    {
        List<Level> levellist = GetAllLevelInChapter(_level.LevelType, _level.ChapterID);
        if (levellist == null)
            return null;

        // If _level is not the stored object, FindIndex gives -1 and the method returns the
        // chapter's first level.
        int cur_idx = levellist.FindIndex(a => a == _level);

        if (cur_idx + 1 < levellist.Count)
        {
            return levellist[cur_idx + 1];
        }

        // Only the chapter with the next ID is tried. With no such chapter the method returns
        // _level itself, never null.
        List<Level> nextChapterList = GetAllLevelInChapter(_level.LevelType, _level.ChapterID + 1);
        if (nextChapterList != null)
        {
            return nextChapterList[0];
        }

        return _level;

    }

    public List<Level> GetAllLevelList(ELevelType _type)
    {
        var cur_dic = GetLevelDic(_type);

        // Chapters are concatenated in key enumeration order. A type with a null dictionary throws
        // here.
        List<int> chapters = new List<int>(cur_dic.Keys);

        List<Level> ret_list = new List<Level>();

        for (int i = 0; i < chapters.Count; i++)
        {
            int chapter = chapters[i];

            ret_list.AddRange(cur_dic[chapter]);
        }

        return ret_list;
    }

    public List<Level> GetLevelList(ELevelType _type, int _chapter_id)
    {
        var cur_dic = GetLevelDic(_type);

        // Returns the stored list; a missing chapter throws.
        return cur_dic[_chapter_id];
    }

    public void EnterPlotLevel()
    {
        // Builds the plot level from the normal CSV row and sets the mode to Normal before the
        // battle is requested.
        Level level = GetLevel(ELevelType.Normal, this.PlotLevelID);
        this.SetLevelMode(ELevelType.Normal);
        Singleton<CClientSendMessage>.Instance.SendCreateNormalBattle(level);
    }

    public void ClearGotoLevelData()
    {
        // 0 and ELevelType.None are written back as the values for no pending level jump.
        Singleton<DataCenter>.Instance.GotoLevel = 0;
        Singleton<DataCenter>.Instance.GotoLevelType = ELevelType.None;
    }

    Level GetLastTypeLevel(Level _level)
    {
        switch (_level.LevelType) {
        case ELevelType.Purgatory:
            return GetLevel(ELevelType.Elite, _level.LevelID);
        case ELevelType.Elite:
            // An Elite level is gated by the Normal level ten IDs later, i.e. one chapter ahead; a
            // Purgatory level is gated by the Elite level with the same ID. Other types, and a
            // gate level that does not exist, give null, which the callers take as not passed.
            return GetLevel(ELevelType.Normal, _level.LevelID + UnityDefine.Chapter_Level_Num);
        }

        return null;
    }

    public void Save_Data(LitJson.JsonData writer)
    {
        // Writes one object per stored type plus the plot flag. LoadLevelData reads the same key
        // names back.
        try
        {
            writer["NormalLevelData"] = new JsonData();
            JsonData normal_data = writer["NormalLevelData"];
            SaveLevelData(ELevelType.Normal, "cur_normal_level_id", normal_data);

            writer["EliteLevelData"] = new JsonData();
            JsonData elite_data = writer["EliteLevelData"];
            SaveLevelData(ELevelType.Elite, "cur_elite_level_id", elite_data);

            writer["PurgatoryLevelData"] = new JsonData();
            JsonData Purgatory_data = writer["PurgatoryLevelData"];
            SaveLevelData(ELevelType.Purgatory, "cur_purgatory_level_id", Purgatory_data);

            writer["IsPlotPass"] = is_pass_plot;
        }
        catch
        {
            // Any exception inside is replaced by this generic one, so the original message is
            // lost.
            throw new Exception("Save Level Error");
        }
    }

    private void SaveLevelData(ELevelType type, string str, JsonData data)
    {
        // Writes the current ID under str, then Level_0 to Level_{n-1} for each passed level in
        // GetAllLevelList order, then level_count = n. Unlocked but unpassed levels are not saved;
        // loading reopens them.
        List <Level> levels = GetAllLevelList(type);

        data[str] = GetCurLevelID(type);

        int level_count = 0;
        for (int i = 0; i < levels.Count; i++)
        {
            var cur_level = levels[i];
            if (cur_level.LevelState == ELevelStateType.Pass)
            {
                string str_level = string.Format("Level_{0}", level_count);
                data[str_level] = new JsonData();
                JsonData level = data[str_level];

                // Stores ID, not LevelID, and LoadLevelData matches on ID.
                level["id"] = cur_level.ID;
                level["star"] = cur_level.Star;
                level["curr_limit_count"] = cur_level.CurrLimitCount;
                level["curr_buy_count"] = cur_level.CurrBuyCount;
                level["last_buy_time"] = cur_level.BuyTime;
                level["last_attack_time"] = cur_level.AttackTime;

                level_count++;
            }
        }

        data["level_count"] = level_count;
    }

    public void Load_Data(LitJson.JsonData reader)
    {
        // Init resets every level and ID, so the load only has to add passed levels and the next
        // open one.
        Init();

        {
            JsonData normal_data = Utility.FixJsonData(reader, "NormalLevelData");
            LoadLevelData(normal_data, "cur_normal_level_id", ELevelType.Normal);

            JsonData elite_data = Utility.FixJsonData(reader, "EliteLevelData");
            LoadLevelData(elite_data, "cur_elite_level_id", ELevelType.Elite);

            JsonData Purgatory_data = Utility.FixJsonData(reader, "PurgatoryLevelData");
            LoadLevelData(Purgatory_data, "cur_purgatory_level_id", ELevelType.Purgatory);

            is_pass_plot = Utility.FixJsonDataToBool(reader,"IsPlotPass",true);
        }
    }

    void LoadLevelData(JsonData data, string str, ELevelType type)
    {
        // Sets the saved current ID first; a resolved last entry later overrides it.
        int curLevelId = Utility.FixJsonDataToInt(data, str, 0);
        SetCurLevelID(type, curLevelId);

        var allLevelList = GetAllLevelList(type);

        int level_num = Utility.FixJsonDataToInt(data, "level_count", 0);
        for (int i = 0; i < level_num; i++)
        {
            string cur_str_level = string.Format("Level_{0}", i);
            JsonData cur_level = Utility.FixJsonData(data, cur_str_level);

            int id = Utility.FixJsonDataToInt(cur_level, "id", 0);
            int star = Utility.FixJsonDataToInt(cur_level, "star", 0);
            int curr_limit_count = Utility.FixJsonDataToInt(cur_level, "curr_limit_count", 0);
            int curr_buy_count = Utility.FixJsonDataToInt(cur_level, "curr_buy_count", 0);
            string last_buy_time = Utility.FixJsonDataToString(cur_level, "last_buy_time");
            string last_attack_time = Utility.FixJsonDataToString(cur_level, "last_attack_time");

            // Entries whose id matches no stored level are skipped. When the last entry is
            // skipped, no next level opens and the current ID stays as saved.
            Level new_level = allLevelList.Find(a => { return a.ID == id; });

            if (new_level != null)
            {
                new_level.InitSetValue(ELevelStateType.Pass, star, curr_limit_count, curr_buy_count, last_buy_time, last_attack_time);

                // Only the last saved entry goes on to open a next level, so earlier passes never
                // reopen levels.
                if (i != level_num - 1)
                    continue;

                Level next_level = null;
                if (IsChapterLastLevel(new_level))
                {//是否章节最后一关
                    next_level = Singleton<LevelDataManager>.Instance.GetLevel(type, new_level.ChapterID * UnityDefine.Chapter_Level_Num + 1);
                }
                else
                {
                    next_level = Singleton<LevelDataManager>.Instance.GetLevel(type, new_level.LevelID + 1);
                }

                if (next_level != null)
                {
                    if (next_level.LevelType != ELevelType.Normal)
                    {
                        Level last_type_level = GetLastTypeLevel(next_level);

                        if (last_type_level != null)
                        {
                            if (last_type_level.LevelState == ELevelStateType.Pass)
                            {
                                // For a chapter's last level, OpenStar is compared with the type's
                                // stars after all saved entries are loaded, following the rule
                                // CheckNextChapterOpen uses.
                                if (!IsChapterLastLevel(new_level) || new_level.OpenStar <= GetTotalStarByType(new_level.LevelType))
                                {
                                    next_level.InitSetValue(ELevelStateType.UnLock, 0, 0, 0, null, null);
                                    // Reassigning new_level makes the current ID below point at
                                    // the newly opened level.
                                    new_level = next_level;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (!IsChapterLastLevel(new_level) || new_level.OpenStar <= GetTotalStarByType(new_level.LevelType))
                        {
                            next_level.InitSetValue(ELevelStateType.UnLock, 0, 0, 0, null, null);
                            new_level = next_level;
                        }
                    }
                }

                // Reopens the first levels of other modes whose systems are unlocked, as PassLevel
                // does after a clear.
                CheckNestTypeUnlock(type);
                SetCurLevelID(type,new_level.LevelID);
            }
        }
    }

    public void InitLogin_Data()
    {
        // A login starts from the same fresh state as Init, with no saved progress applied.
        Init();
    }

}
