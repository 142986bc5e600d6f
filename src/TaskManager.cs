/*
 * Keeps task and achievement progress in memory and moves it to and from a JSON save. Init
 * rebuilds every structure from the CSV tables. It groups main tasks by task type, and groups
 * achievements both by group id and by small type, so the same AchievementData objects can be
 * reached either way. Progress calls update the matching entries and record the reported values in
 * per-small-type finish-count lists. Save_Data writes those lists, the finished ids and the game
 * achievement counters as flat keys, and Load_Data calls Init before reading the same keys back,
 * so the key formats on both sides must stay in step.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Local;
using UnityEngine;

/// <summary>
/// Its structures stay empty until Init, Load_Data or InitLogin_Data runs, and game_achieve_dic is
/// null until then.
/// </summary>
public class TaskManager : Singleton<TaskManager>, IPersistentData
{
    /// <summary>
    /// Tasks grouped by task type. Each list is created with its first task, so no list held here
    /// is ever empty; SortTask and TaskSmallTypeLastData index into the lists on that basis.
    /// </summary>
    Dictionary<ETaskType, List<TaskData>> task_dic = new Dictionary<ETaskType, List<TaskData>>();
    /// <summary>
    /// Condition records for main tasks, keyed by the int value of EMainTaskType. SetFinishCountDic
    /// fills it, SaveDataByType writes it and LoadDataByType rebuilds it.
    /// </summary>
    Dictionary<int, List<TaskCondition>> main_task_finish_count = new Dictionary<int, List<TaskCondition>>();

    /// <summary>
    /// Achievements grouped by TaskID. Every entry in a group shares that TaskID and differs by
    /// PartID, and SortAchievementData orders each group by PartID.
    /// </summary>
    Dictionary<int, List<AchievementData>> achievement_dic = new Dictionary<int, List<AchievementData>>();
    /// <summary>
    /// Holds the same AchievementData objects as achievement_dic, indexed by small type instead, so
    /// a state change made through one dictionary shows through the other.
    /// </summary>
    Dictionary<EAchievementType, List<AchievementData>> achievement_check_dic = new Dictionary<EAchievementType, List<AchievementData>>();
    /// <summary>
    /// Condition records for achievements, keyed by the int value of EAchievementType; it mirrors
    /// main_task_finish_count.
    /// </summary>
    Dictionary<int, List<TaskCondition>> achievement_finish_count = new Dictionary<int, List<TaskCondition>>();

    /// <summary>
    /// Created in GameAchievementInit, so CheckGameAchieve throws on this null field if it is
    /// called before Init.
    /// </summary>
    private Dictionary<EGameAchievementType, GameAchievementInfo> game_achieve_dic;


    public TaskManager()
    {
    }
    
    /// <summary>
    /// Returns the live dictionary rather than a copy, so any change a caller makes to it alters
    /// this manager's state.
    /// </summary>
    public Dictionary<int, List<AchievementData>> AchievementDic
    {
        get {return achievement_dic;}
    }

    /// <summary>
    /// Clears every structure first, so calling this a second time does not duplicate entries, and
    /// it drops all progress held in memory.
    /// </summary>
    public void Init()
    {
        task_dic.Clear();
        main_task_finish_count.Clear();
        achievement_dic.Clear();
        achievement_check_dic.Clear();
        achievement_finish_count.Clear();
        TaskInit();
        AchievementInit();
        GameAchievementInit();
    }

    /// <summary>
    /// Returns null for a type that has no tasks, but an empty list when every task of that type is
    /// filtered out. A task is listed when it is not finished and either has PreID 0 or has a
    /// predecessor in the same type list that is finished. A task whose PreID matches no TaskID in
    /// that list is never listed.
    /// </summary>
    public List<TaskData> TaskList(ETaskType _type)
    {
        if (!task_dic.ContainsKey(_type))
        {
            return null;
        }
        List<TaskData> _list = new List<TaskData>();

        for (int i = 0; i < task_dic[_type].Count; i++)
        {
            TaskData _task = task_dic[_type][i];
            if (_task.PreID == 0)
            {
                if (_task.TaskState != TaskData.Enum_TaskState.finish)
                {
                    _list.Add(_task);
                }
            }
            else
            {
                TaskData _pre_task = task_dic[_type].Find(a => a.TaskID == _task.PreID);
                if (null != _pre_task && _pre_task.TaskState == TaskData.Enum_TaskState.finish && _task.TaskState != TaskData.Enum_TaskState.finish)
                {
                    _list.Add(_task);
                }
            }
        }

        return _list;
    }

    /// <summary>
    /// Stops at the first task in canReceive state, so the result is 0 or 1 and never a count. An
    /// unknown type throws KeyNotFoundException because the dictionary is indexed without a check.
    /// </summary>
    public int TaskCanReceive(ETaskType _type)
    {
        int _num = 0;
        List<TaskData> _list = task_dic[_type];
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].TaskState == TaskData.Enum_TaskState.canReceive)
            {
                _num++;
                break;
            }
        }
        return _num;
    }

    /// <summary>
    /// Counts groups rather than entries. A group with any canReceive entry adds exactly 1; for
    /// example, groups holding 2, 0 and 1 such entries give 2.
    /// </summary>
    public int AchievementCanReceive()
    {
        int _num = 0;
        foreach (int key in achievement_dic.Keys)
        {
            List<AchievementData> _list = achievement_dic[key];
            for (int i = 0; i < _list.Count; i++)
            {
                if (_list[i].TaskState == TaskData.Enum_TaskState.canReceive)
                {
                    _num++;
                    break;
                }
            }
        }
        return _num;
    }

    /// <summary>
    /// Like AchievementCanReceive, but a group counts once when any entry is in canReceive or
    /// finish state.
    /// </summary>
    public int AchievementFinished()
    {
        int _num = 0;
        foreach (int key in achievement_dic.Keys)
        {
            List<AchievementData> _list = achievement_dic[key];
            for (int i = 0; i < _list.Count; i++)
            {
                if (_list[i].TaskState == TaskData.Enum_TaskState.canReceive || _list[i].TaskState == TaskData.Enum_TaskState.finish)
                {
                    _num++;
                    break;
                }
            }
        }
        return _num;
    }

    /// <summary>
    /// Copies the keys first and then reads each row by key. Every task starts in normal state with
    /// 0 passed as its starting value, and saved progress is applied later by LoadDataByType.
    /// </summary>
    void TaskInit()
    {
        List<ulong> key_list = new List<ulong>(CSVTask.data_list.Keys);
        for (int i = 0; i < key_list.Count; i++)
        {
            CSVTask _data = CSVTask.data_list[key_list[i]];
            TaskData _temp_data = new TaskData();
            _temp_data.Init(_data, TaskData.Enum_TaskState.normal, 0);
            AddTask(_temp_data);
        }
        SortTask();
    }

    /// <summary>
    /// Creates the type's list on first use, which keeps every stored list non-empty.
    /// </summary>
    void AddTask(TaskData _data)
    {
        if (null == _data)
        {
            return ;
        }
        if (task_dic.ContainsKey(_data.Type))
        {
            task_dic[_data.Type].Add(_data);
        }
        else
        {
            List<TaskData> _list = new List<TaskData>();
            _list.Add(_data);
            task_dic.Add(_data.Type, _list);
        }
    }

    /// <summary>
    /// Orders the type groups by the SortIndex of each group's first task and re-adds them in that
    /// order after Clear. Only the order of the groups changes; the order of tasks inside each list
    /// is left as it was read.
    /// </summary>
    void SortTask()
    {
        List<KeyValuePair<ETaskType, List<TaskData>>> sortedList = new List<KeyValuePair<ETaskType, List<TaskData>>>(task_dic);
        sortedList.Sort(delegate (KeyValuePair<ETaskType, List<TaskData>> a, KeyValuePair<ETaskType, List<TaskData>> b)
            {
                return a.Value[0].SortIndex.CompareTo(b.Value[0].SortIndex);
            });
        task_dic.Clear();
        foreach (KeyValuePair<ETaskType, List<TaskData>> kvp in sortedList)
        {
            task_dic.Add(kvp.Key, kvp.Value);
        }

    }

    /// <summary>
    /// Updates the tasks first and then records the condition. No condition is recorded when there
    /// are no main tasks, which keeps main_task_finish_count empty in that case.
    /// </summary>
    public void CheckMainTask(EMainTaskType _type, ArrayList _arr_data)
    {
        CheckTask(ETaskType.MainTask,(int)_type, _arr_data);
        if (!task_dic.ContainsKey(ETaskType.MainTask))
        {
            return;
        }
        SetFinishCountDic(1, (int)_type, _arr_data);
    }

    public void CheckDailyTask(EDailyTaskType _type, ArrayList _arr_data)
    {
    }

    /// <summary>
    /// These overloads wrap a single int in an ArrayList, so a lone value reaches
    /// SetTaskConditionString as a one-element list.
    /// </summary>
    public void CheckMainTask(EMainTaskType _type, int _value) { CheckMainTask(_type, new ArrayList() { _value }); }
    public void CheckDailyTask(EDailyTaskType _type, int _value) { CheckDailyTask(_type, new ArrayList() { _value }); }
    public void CheckAchievement(EAchievementType _type, int _value) { CheckAchievement(_type, new ArrayList() { _value }); }

    /// <summary>
    /// _group_type is compared with each task's SmallType, so only tasks of that small type receive
    /// the data. Tasks are updated whatever their current state, including finished ones.
    /// </summary>
    public void CheckTask(ETaskType _task_type, int _group_type, ArrayList _arr_data)
    {
        if (!task_dic.ContainsKey(_task_type))
        {
            return;
        }
        List<TaskData> _list = task_dic[_task_type];
        foreach (TaskData _task_data in _list)
        {
            if (_task_data.SmallType != _group_type)
            {
                continue;
            }
            _task_data.UpdataTaskInfo(_arr_data);
        }
    }

    /// <summary>
    /// Compares the ID of the last task in the type's list, after loading order, with _dataId. It
    /// returns false for an unknown type.
    /// </summary>
    public bool TaskSmallTypeLastData(ETaskType _type, int _dataId)
    {
        if (!task_dic.ContainsKey(_type))
        {
            return false;
        }
        if (task_dic[_type][task_dic[_type].Count - 1].ID == _dataId)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds both achievement indexes through AddAchievement and then sorts, so the sorting sees
    /// every group complete.
    /// </summary>
    void AchievementInit()
    {
        List<ulong> key_list = new List<ulong>(CSVAchieve.data_list.Keys);
        for (int i = 0; i < key_list.Count; i++)
        {
            CSVAchieve _data = CSVAchieve.data_list[key_list[i]];
            AchievementData _temp_data = new AchievementData();
            _temp_data.Init(_data, TaskData.Enum_TaskState.normal, 0);
            AddAchievement(_temp_data);
        }
        SortAchievementData();
    }

    /// <summary>
    /// Adds the same object to both dictionaries. The small type is cast to EAchievementType, so an
    /// int value outside the enum still gets its own key.
    /// </summary>
    void AddAchievement(AchievementData _data)
    {
        if (null == _data)
        {
            return;
        }
        if (achievement_dic.ContainsKey(_data.TaskID))
        {
            achievement_dic[_data.TaskID].Add(_data);
        }
        else
        {
            List<AchievementData> _list = new List<AchievementData>();
            _list.Add(_data);
            achievement_dic.Add(_data.TaskID, _list);
        }

        EAchievementType _type = (EAchievementType)_data.SmallType;
        if (achievement_check_dic.ContainsKey(_type))
        {
            achievement_check_dic[_type].Add(_data);
        }
        else
        {
            List<AchievementData> _list = new List<AchievementData>();
            _list.Add(_data);
            achievement_check_dic.Add(_type, _list);
        }
    }

    /// <summary>
    /// First orders the entries inside each group by PartID, which puts PartID 0 first whenever it
    /// is the lowest. It then orders the groups by the SortIndex of that first entry and re-adds
    /// them after Clear.
    /// </summary>
    void SortAchievementData()
    {
        List<int> key_list = new List<int>(achievement_dic.Keys);
        for (var i = 0; i < key_list.Count; i++)
        {
            List<AchievementData> _list = achievement_dic[key_list[i]];
            _list.Sort(delegate (AchievementData a, AchievementData b)
            {
                return a.PartID.CompareTo(b.PartID);
            });
        }
        List<KeyValuePair<int, List<AchievementData>>> sortedList = new List<KeyValuePair<int, List<AchievementData>>>(achievement_dic);
        sortedList.Sort(delegate (KeyValuePair<int, List<AchievementData>> a, KeyValuePair<int, List<AchievementData>> b)
            {
                return a.Value[0].SortIndex.CompareTo(b.Value[0].SortIndex);
            });
        achievement_dic.Clear();
        foreach (KeyValuePair<int, List<AchievementData>> kvp in sortedList)
        {
            achievement_dic.Add(kvp.Key, kvp.Value);
        }
        
    }

    /// <summary>
    /// Only entries still in normal state are updated, so entries that are already claimable or
    /// finished are left alone. The platform agent is told about each entry that this call moves
    /// into canReceive state. The condition is recorded under achievement key 0 even when no entry
    /// was updated.
    /// </summary>
    public void CheckAchievement(EAchievementType _type, ArrayList _arr_data)
    {
        if (!achievement_check_dic.ContainsKey(_type))
        {
            return;
        }
        List<AchievementData> _list = achievement_check_dic[_type];
        foreach (var _achievement_data in _list)
        {
            if (_achievement_data.TaskState != TaskData.Enum_TaskState.normal)
            {
                continue;
            }
            _achievement_data.UpdataAchievement(_arr_data);
            if (_achievement_data.TaskState == TaskData.Enum_TaskState.canReceive)
            {                
                SingletonMono<LorbeVik.Platform>.Instance.Agent.SendFinishAchievement(_achievement_data.ID, _achievement_data.TaskName, _achievement_data.RewardStr);               
            }
        }
        SetFinishCountDic(0, (int)_type, _arr_data);
    }

    /// <summary>
    /// With _small_type true it counts entries minus one per group; for example, groups of 4 and 3
    /// entries give 3 + 2 = 5. Otherwise it returns the number of groups.
    /// </summary>
    public int GetAchieveCount(bool _small_type = false)
    {
        if (_small_type)
        {
            int _num = 0;
            List<int> _keys = new List<int>();
            foreach (var item in achievement_dic.Keys)
            {
                _keys.Add(item);
            }
            for (int i = 0; i < _keys.Count; i++)
            {
                _num += achievement_dic[_keys[i]].Count - 1;
            }
            return _num;
        }
        else
        {
            return achievement_dic.Count;
        }
    }

    /// <summary>
    /// Returns the entries whose PartID is not 0, in PartID order once sorted, and an empty list
    /// for an unknown key.
    /// </summary>
    public List<AchievementData> GetChildAchieveData(int _key)
    {
        Dictionary<int, List<AchievementData>> _dic = AchievementDic;
        List<AchievementData> _list = new List<AchievementData>();
        if (!_dic.ContainsKey(_key))
        {
            return _list;
        }
        
        for (int i = 0; i < _dic[_key].Count; i++)
        {
            if (_dic[_key][i].PartID != 0)
            {
                _list.Add(_dic[_key][i]);
            }
        }
        return _list;
    }

    /// <summary>
    /// Returns the first entry with PartID 0, or null when the key is missing or the group has no
    /// such entry.
    /// </summary>
    public AchievementData GetMainAchieveData(int _key)
    {
        Dictionary<int, List<AchievementData>> _dic = AchievementDic;
        AchievementData _data = null;
        if (!_dic.ContainsKey(_key))
        {
            return _data;
        }

        for (int i = 0; i < _dic[_key].Count; i++)
        {
            if (_dic[_key][i].PartID == 0)
            {
                return _dic[_key][i];
            }
        }

        return null;
    }

    /// <summary>
    /// Replaces the dictionary with a fresh one that holds one zeroed entry per enum value, so
    /// every EGameAchievementType key exists afterwards.
    /// </summary>
    void GameAchievementInit()
    {
        game_achieve_dic = new Dictionary<EGameAchievementType, GameAchievementInfo>();

        foreach (var type in System.Enum.GetValues(typeof(EGameAchievementType)))
        {
            game_achieve_dic.Add((EGameAchievementType)type, new GameAchievementInfo(0, null));
        }
    }

    /// <summary>
    /// A counter plus an id list for one game achievement. Accumulating kinds use Value, and
    /// WeaponMaster uses List.
    /// </summary>
    public class GameAchievementInfo
    {
        public GameAchievementInfo(int _value, List<int> _list)
        {
            SetValue(_value);
            SetList(_list);
        }

        private int value;
        public int Value { get { return value; } }
        public void SetValue(int _value)
        {
            value = _value;
        }

        private List<int> list;
        public List<int> List { get { return list; } }
        /// <summary>
        /// Stores a copy of the given list, or an empty list for null, so List is never null and
        /// the caller's list is not kept.
        /// </summary>
        public void SetList(List<int> _list)
        {
            list = null != _list ? new List<int>(_list) : new List<int>();
        }
    }


    /// <summary>
    /// Returns early for an unknown type, or when no target row was found. A target is looked up
    /// only when the platform agent is the Android one, so on any other agent nothing is counted or
    /// sent. The earn message is sent on every call that reaches the target, not just the first
    /// time.
    /// </summary>
    public void CheckGameAchieve(EGameAchievementType _type, int _value = 0, object _obj = null)
    {
        if (!game_achieve_dic.ContainsKey(_type))
        {
            return;
        }

        object _achieve_data = null;
        int _targetValue = 0;
        if(SingletonMono<LorbeVik.Platform>.Instance.Agent is LorbeVik.AndroidPlatform)
        {
            // The target value comes from arg1 of the row keyed by the int value of the enum; a
            // missing row ends the call.
            CSVAchieve_google_play _data = CSVAchieve_google_play.GetAchieve_google_play((int)_type);
            if (_data == null)
                return;
            _achieve_data = _data;
            _targetValue = _data.arg1;
        }

        if (_achieve_data == null)
            return;

        bool _add_suc = false;
        GameAchievementInfo _info = game_achieve_dic[_type];
        switch (_type)
        {
            // Counts distinct item small types. For example, with a target of 3 and types 1 and 4
            // already stored, an item of type 7 makes the count 3 and succeeds, while another item
            // of type 4 changes nothing and sends nothing.
            case EGameAchievementType.WeaponMaster:
                if (_obj != null)
                {
                    if (_obj is ItemActor)
                    {
                        ItemActor _item_actor = _obj as ItemActor;
                        List<int> _temp_list = _info.List;
                        // _temp_list is the info's own list, so Add changes it in place, and
                        // SetList then swaps it for a copy.
                        if (!_temp_list.Contains(_item_actor.ItemData.SmallType))
                        {
                            _temp_list.Add(_item_actor.ItemData.SmallType);
                            _info.SetList(_temp_list);
                            if (_info.List.Count >= _targetValue)
                            {
                                _add_suc = true;
                            }
                        }
                    }
                }
                break;
            // This case, Activist and Spendthrift add _value to the running total. For example, a
            // total of 80 plus 30 reaches a target of 100.
            case EGameAchievementType.ManOfWealth:
                _info.SetValue(_value + _info.Value);
                if (_info.Value >= _targetValue)
                {
                    _add_suc = true;
                }
                break;
            case EGameAchievementType.Activist:
                _info.SetValue(_value + _info.Value);
                if (_info.Value >= _targetValue)
                {
                    _add_suc = true;
                }
                break;
            // Keeps the largest value seen instead of a sum, so a call with a lower value never
            // reduces progress.
            case EGameAchievementType.IncredibleFirepower:
                _info.SetValue(Mathf.Max(_info.Value, _value));
                if (_info.Value >= _targetValue)
                {
                    _add_suc = true;
                }
                break;
            case EGameAchievementType.Spendthrift:
                _info.SetValue(_value + _info.Value);
                if (_info.Value >= _targetValue)
                {
                    _add_suc = true;
                }
                break;
            default:
                break;
        }

        if (_add_suc)
        {
            Singleton<CClientSendMessage>.Instance.SendEarnGameAchievement(_type);
        }

    }

    

    /// <summary>
    /// Joins the values with ':', so a list of 3 and 12 gives "3:12". A single value returns just
    /// its own string, and an empty list returns null.
    /// </summary>
    string SetTaskConditionString(ArrayList _arr_data)
    {
        string _condition = null;
        if (_arr_data.Count > 0)
        {
            if (_arr_data.Count == 1)
            {
                return _arr_data[0].ToString();
            }
            for (int i = 0; i < _arr_data.Count; i++)
            {
                if (i == 0)
                {
                    _condition = _arr_data[i].ToString();
                }
                else
                {
                    _condition = _condition + ":" + _arr_data[i];
                }
            }
        }
        return _condition;
    }

    //types:EMainTaskType EAchievementType
    void SetFinishCountDic(int _task_type, int _small_type, ArrayList _arr_data)
    {
        string _condition = SetTaskConditionString(_arr_data);
        TaskCondition _condition_data = new TaskCondition(_condition);
        // On the first report of a small type a new list is created, holding only this condition.
        bool _contain = _task_type == 0 ? achievement_finish_count.ContainsKey(_small_type) : main_task_finish_count.ContainsKey(_small_type);
        if (!_contain)
        {
            List<TaskCondition> _list = new List<TaskCondition>();
            _list.Add(_condition_data);
            if (_task_type == 0)
            {
                achievement_finish_count.Add(_small_type, _list);
            }
            else
            {
                main_task_finish_count.Add(_small_type, _list);
            }
        }
        else
        {
            List<TaskCondition> _list = _task_type == 0 ? achievement_finish_count[_small_type] : main_task_finish_count[_small_type];
            for (int i = 0; i < _list.Count; i++)
            {
                // Stops at the first match and returns, so at most one stored entry is changed per
                // call.
                if (_list[i].ConditionID1 == _condition_data.ConditionID1 && _list[i].ConditionID2 == _condition_data.ConditionID2)
                {

                    if (_task_type == 0)
                    {
                        switch ((EAchievementType)_small_type)
                        {
                            // For these kinds the stored count is added to the new one before
                            // replacing it. For example, a stored ConditionNum of 5 and a new one
                            // of 2 put 7 in element 0, and the string is then rebuilt and parsed
                            // again.
                            case EAchievementType.BuyMoney1:
                            case EAchievementType.CostMoney1:
                            case EAchievementType.CostMoney3:
                            case EAchievementType.FinishNormal:
                            case EAchievementType.FinishDailyTask:
                            case EAchievementType.FinishEndless:
                            case EAchievementType.ThereStar:
                            case EAchievementType.LossLess:
                            case EAchievementType.BuyEnergy:
                            case EAchievementType.BuyMoney3:
                            case EAchievementType.ObtainEnergy:
                            case EAchievementType.CostEnergy:
                            case EAchievementType.ObtainMoney3:
                            case EAchievementType.ObtainMoney1:
                            case EAchievementType.BuyGift:
                            case EAchievementType.BuySecret:
                            case EAchievementType.KillBoss:
                            case EAchievementType.WeaponKillMonster:
                                int _condition_num = _condition_data.ConditionNum + achievement_finish_count[_small_type][i].ConditionNum;
                                ArrayList _condition_list = _condition_data.ToArrayList();
                                _condition_list[0] = _condition_num;
                                _condition_data = new TaskCondition(SetTaskConditionString(_condition_list));
                                break;
                            // These kinds fall through to a plain replacement, so the newest
                            // reported values overwrite the stored ones.
                            case EAchievementType.ObtainWeapon:
                                break;
                            case EAchievementType.IntensifyWeapon:
                                break;
                            case EAchievementType.AttackPower:
                                break;
                            case EAchievementType.ObtainPlane:
                                break;
                            case EAchievementType.CollectWeapon:
                                break;
                            default:
                                break;
                        }
                        achievement_finish_count[_small_type][i] = _condition_data;
                    }
                    else
                    {
                        main_task_finish_count[_small_type][i] = _condition_data;
                    }
                    return;
                }
            }
            // No stored entry matched on both ids, so the condition is kept as a separate record.
            if (_task_type == 0)
            {
                achievement_finish_count[_small_type].Add(_condition_data);
            }
            else
            {
                main_task_finish_count[_small_type].Add(_condition_data);
            }
        }
    }

    #region Save_Load

    /// <summary>
    /// Everything goes under a fresh "TaskData" object, so earlier task keys in the writer are
    /// discarded.
    /// </summary>
    public void Save_Data(JsonData writer)
    {
        writer["TaskData"] = new JsonData();
        JsonData _d_task = writer["TaskData"];

        SaveDataByType(ETaskType.MainTask, _d_task);

        // Covers achievement small types from 0 through CollectWeapon; Load_Data walks the same
        // range and reads the same key shapes back.
        for (EAchievementType _small_type = 0; _small_type <= EAchievementType.CollectWeapon; _small_type++)
        {
            if (achievement_finish_count.ContainsKey((int)_small_type))
            {
                List<TaskCondition> _list = achievement_finish_count[(int)_small_type];
                // The list length is written first so that load knows how many indexed condition
                // strings, numbered from 0, to read.
                _d_task["achievement_finish_count_type_count" + (int)_small_type] = _list.Count;
                for (int i = 0; i < _list.Count; i++)
                {
                    string _s = string.Format("achievement_finish_count_{0}_{1}", (int)_small_type, i);
                    string _val = _list[i].ToString();
                    _d_task[_s] = _val;
                }
            }

            if (achievement_check_dic.ContainsKey(_small_type))
            {
                List<AchievementData> _list = achievement_check_dic[_small_type];
                int _finish_count = 0;
                // Finished ids are numbered from 1, and the total goes under
                // "achievement_finish_count" followed by the small type.
                for (int i = 0; i < _list.Count; i++)
                {
                    if (_list[i].TaskState == TaskData.Enum_TaskState.finish)
                    {
                        _finish_count++;
                        string _s = string.Format("achievement_finish_id_{0}_{1}", (int)_small_type, _finish_count);
                        _d_task[_s] = _list[i].ID;
                    }
                }
                _d_task["achievement_finish_count" + (int)_small_type] = _finish_count;
            }
        }

        int _part0_count = 0;
        List<int> _task_id_list = new List<int>();
        foreach (var item in achievement_dic.Keys)
        {
            _task_id_list.Add(item);
        }
        // For each group only the first finished entry with PartID 0 is written. The group's
        // TaskID is stored beside it so that load can find the group before searching for the id.
        for (int i = 0; i < _task_id_list.Count; i++)
        {
            List<AchievementData> _list = achievement_dic[_task_id_list[i]];
            foreach (var item in _list)
            {
                if (item.PartID == 0 && item.TaskState == TaskData.Enum_TaskState.finish)
                {
                    _part0_count++;
                    string _s = string.Format("achievement_finish_part0_id_{0}", _part0_count);
                    _d_task[_s] = item.ID;
                    string _s1 = string.Format("achievement_finish_part0_taskid_{0}", _part0_count);
                    _d_task[_s1] = _task_id_list[i];
                    break;
                }
            }

        }

        // This count is written as 0 every time.
        int _can_receive_count = 0;
        _d_task["achievement_finish_part0_count"] = _part0_count;
        _d_task["achievement_can_receive_part0_count"] = _can_receive_count;


        // Each game achievement writes its value and list length under keys built from the enum
        // name. The list items go under "game_achievement_" plus a number from 1, and those keys
        // carry no enum name.
        foreach (var type in System.Enum.GetValues(typeof(EGameAchievementType)))
        {
            if (game_achieve_dic.ContainsKey((EGameAchievementType)type))
            {
                string _key_value = string.Format("game_achievement_{0}_value", ((EGameAchievementType)type).ToString());
                string _key_count = string.Format("game_achievement_{0}_count", ((EGameAchievementType)type).ToString());

                _d_task[_key_value] = game_achieve_dic[(EGameAchievementType)type].Value;
                List<int> _temp_list = game_achieve_dic[(EGameAchievementType)type].List;
                _d_task[_key_count] = _temp_list.Count;

                for (int i = 0; i < _temp_list.Count; i++)
                {
                    _d_task[string.Format("game_achievement_{0}", i + 1)] = _temp_list[i];
                }
            }
        }
    }

    /// <summary>
    /// Writes only main task data; other task types write nothing here.
    /// </summary>
    void SaveDataByType(ETaskType _type, JsonData _data)
    {
        if (_type == ETaskType.MainTask)
        {
            if (!task_dic.ContainsKey(_type))
            {
                return;
            }
            // Covers EMainTaskType values 0 through GUID. Condition keys start with the task type
            // number, so with a type value of 1 and small type 2 the count key reads
            // "1finish_count_type_count2".
            for (EMainTaskType _small_type = 0; _small_type <= EMainTaskType.GUID; _small_type++)
            {
                if (main_task_finish_count.ContainsKey((int)_small_type))
                {
                    List<TaskCondition> _list = main_task_finish_count[(int)_small_type];
                    _data[(int)_type + "finish_count_type_count" + (int)_small_type] = _list.Count;
                    for (int i = 0; i < _list.Count; i++)
                    {
                        string _s = string.Format("task_finish_count_{0}_{1}_{2}", (int)_type, (int)_small_type, i);
                        string _val = _list[i].ToString();
                        _data[_s] = _val;
                    }
                }

                // Each finished main task is written under its own small type, so on load it takes
                // only that type's conditions.
                List<TaskData> _task_list = task_dic[_type];

                // Finished ids are numbered from 1 within each small type, and their total is
                // saved even when it is 0.
                int _finish_count = 0;
                for (int i = 0; i < _task_list.Count; i++)
                {
                    if (_task_list[i].TaskState == TaskData.Enum_TaskState.finish && _task_list[i].SmallType == (int)_small_type)
                    {
                        _finish_count++;
                        string _s = string.Format("task_finish_id_{0}_{1}_{2}", (int)_type, (int)_small_type, _finish_count);
                        _data[_s] = _task_list[i].ID;
                    }
                }
                string _s1 = string.Format("task_finish_count_{0}_{1}", (int)_type, (int)_small_type);
                _data[_s1] = _finish_count;
            }
        }
    }
    /// <summary>
    /// Calls Init before restoring anything, so the values read here land on a freshly built state
    /// and replace any progress already in memory.
    /// </summary>
    public void Load_Data(JsonData reader)
    {
        JsonData task_data = Utility.FixJsonData(reader, "TaskData", null);
        Init();
        // Walks the task types from 0 to Achievement and loads only those present in task_dic.
        for (ETaskType _type = 0; _type <= ETaskType.Achievement; _type++)
        {
            if (task_dic.ContainsKey(_type))
            {
                LoadDataByType(_type, task_data);
            }
        }

        // Cleared because the conditions are rebuilt from the save here, even though Init has
        // already emptied this dictionary.
        achievement_finish_count.Clear();
        for (EAchievementType _small_type = 0; _small_type <= EAchievementType.CollectWeapon; _small_type++)
        {
            List<TaskCondition> _condition_list = new List<TaskCondition>();
            // A missing key yields no records for that small type, and no dictionary key is added
            // for it.
            int finish_count = Utility.FixJsonDataToInt(task_data, "achievement_finish_count_type_count" + (int)_small_type);
            if (finish_count > 0)
            {
                for (int i = 0; i < finish_count; i++)
                {
                    string _s = string.Format("achievement_finish_count_{0}_{1}", (int)_small_type, i);
                    string _val = Utility.FixJsonDataToString(task_data, _s);
                    TaskCondition _condition_data = new TaskCondition(_val);
                    _condition_list.Add(_condition_data);
                }
                achievement_finish_count.Add((int)_small_type, _condition_list);
            }

            if (!achievement_check_dic.ContainsKey(_small_type))
            {
                continue;
            }
            List<AchievementData> _list = achievement_check_dic[_small_type];
            // The conditions are given to every achievement of the small type in normal state. The
            // finished ids below run afterwards, so those entries end up finished.
            if (_condition_list.Count > 0)
            {
                for (int i = 0; i < _list.Count; i++)
                {
                    _list[i].InitSetValue(TaskData.Enum_TaskState.normal, 0, _condition_list);
                }
            }

            int _finish_count = Utility.FixJsonDataToInt(task_data, "achievement_finish_count" + (int)_small_type);
            if (_finish_count > 0)
            {
                for (int i = 0; i < _finish_count; i++)
                {
                    string _s = string.Format("achievement_finish_id_{0}_{1}", (int)_small_type, (i + 1));
                    int _id = Utility.FixJsonDataToInt(task_data, _s);
                    // An id that matches no achievement of this small type is skipped.
                    AchievementData _data = _list.Find(a => a.ID == _id);
                    if (null != _data)
                    {
                        if (_condition_list.Count <= 0)
                        {
                            _data.InitSetValue(TaskData.Enum_TaskState.finish);
                        }
                        else
                        {
                            _data.InitSetValue(TaskData.Enum_TaskState.finish, 0, _condition_list);
                        }
                    }
                }
            }
        }
        // These entries are set finished through ChangeTaskState, with no conditions passed, after
        // the per-small-type pass.
        int _part0_count = Utility.FixJsonDataToInt(task_data, "achievement_finish_part0_count");
        if (_part0_count > 0)
        {
            for (int i = 1; i <= _part0_count; i++)
            {
                string _s1 = string.Format("achievement_finish_part0_taskid_{0}", i);
                int _taskid = Utility.FixJsonDataToInt(task_data, _s1);
                if (!achievement_dic.ContainsKey(_taskid))
                {
                    continue;
                }
                List<AchievementData> _list = achievement_dic[_taskid];
                string _s = string.Format("achievement_finish_part0_id_{0}", i);
                int _id = Utility.FixJsonDataToInt(task_data, _s);
                AchievementData _data = _list.Find(a => a.ID == _id);
                if (null != _data)
                {
                    _data.ChangeTaskState(TaskData.Enum_TaskState.finish);
                }
            }
        }


        // Values and counts fall back to 0 when absent. List items fall back to -1, and only ids
        // greater than 0 are kept.
        foreach (var type in System.Enum.GetValues(typeof(EGameAchievementType)))
        {
            string _key_value = string.Format("game_achievement_{0}_value", ((EGameAchievementType)type).ToString());
            string _key_count = string.Format("game_achievement_{0}_count", ((EGameAchievementType)type).ToString());
            int _value = Utility.FixJsonDataToInt(task_data, _key_value, 0);
            int _count = Utility.FixJsonDataToInt(task_data, _key_count, 0);

            List<int> _temp_list = new List<int>();
            for (int i = 0; i < _count; i++)
            {
                int _temp_id = Utility.FixJsonDataToInt(task_data, string.Format("game_achievement_{0}", i + 1), -1);
                if (_temp_id > 0)
                {
                    _temp_list.Add(_temp_id);
                }
            }

            // Init has already created every enum key, so this usually updates the existing entry
            // in place.
            if (game_achieve_dic.ContainsKey((EGameAchievementType)type))
            {
                game_achieve_dic[(EGameAchievementType)type].SetValue(_value);
                game_achieve_dic[(EGameAchievementType)type].SetList(_temp_list);
            }
            else
            {
                game_achieve_dic.Add((EGameAchievementType)type, new GameAchievementInfo(_value, _temp_list));
            }
        }
    }

    /// <summary>
    /// Restores main task progress only. Conditions are handed to the tasks of the matching small
    /// type, and the saved ids then set their tasks finished.
    /// </summary>
    void LoadDataByType(ETaskType _type, JsonData _data)
    {
        List<TaskData> _task_list = task_dic[_type];
        if (_type == ETaskType.MainTask)
        {
            // Cleared before refilling so each small type key is added just once.
            main_task_finish_count.Clear();
            for (EMainTaskType _small_type = 0; _small_type <= EMainTaskType.GUID; _small_type++)
            {
                List<TaskCondition> _condition_list = new List<TaskCondition>();
                int finish_count = Utility.FixJsonDataToInt(_data, (int)_type + "finish_count_type_count" + (int)_small_type);
                if (finish_count > 0)
                {

                    for (int i = 0; i < finish_count; i++)
                    {
                        string _s = string.Format("task_finish_count_{0}_{1}_{2}", (int)_type, (int)_small_type, i);
                        string _val = Utility.FixJsonDataToString(_data, _s);
                        TaskCondition _condition_data = new TaskCondition(_val);
                        _condition_list.Add(_condition_data);
                    }
                    main_task_finish_count.Add((int)_small_type, _condition_list);
                }

                if (_condition_list.Count > 0)
                {
                    for (int i = 0; i < _task_list.Count; i++)
                    {
                        if (_task_list[i].SmallType == (int)_small_type)
                        {
                            _task_list[i].InitSetValue(TaskData.Enum_TaskState.normal, 0, _condition_list);
                        }
                    }
                }
                
                // The finished ids are read with numbers starting at 1, matching the numbering
                // SaveDataByType uses.
                string _s1 = string.Format("task_finish_count_{0}_{1}", (int)_type, (int)_small_type);
                int finish_count1 = Utility.FixJsonDataToInt(_data, _s1);
                if (finish_count1 > 0)
                {
                    for (int i = 0; i < finish_count1; i++)
                    {

                        string _s = string.Format("task_finish_id_{0}_{1}_{2}", (int)_type, (int)_small_type, (i + 1));
                        int _id = Utility.FixJsonDataToInt(_data, _s);
                        TaskData _task_data = _task_list.Find(a => a.ID == _id);
                        if (null != _task_data)
                        {
                            if (_condition_list.Count <= 0)
                            {
                                _task_data.InitSetValue(TaskData.Enum_TaskState.finish);
                            }
                            else
                            {
                                _task_data.InitSetValue(TaskData.Enum_TaskState.finish, 0, _condition_list);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gives a login with no save data the same freshly initialised state that Load_Data starts
    /// from.
    /// </summary>
    public void InitLogin_Data()
    {
        Init();
    }

    #endregion
}
