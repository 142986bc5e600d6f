/// <summary>
/// Whether a feature is open, by its system_unlock.csv row: unlock_condition_type 1 needs the
/// player's level lv_condition, 2 needs the normal level level_num_condition of chapter
/// level_chapter_condition passed; a feature with no row or no condition is open.
/// </summary>
public class SystemUnlockManager : Singleton<SystemUnlockManager>
{
    private System.Collections.Generic.List<int> known_unlock_list;

    /// <summary>
    /// One system that has opened since it was last asked, or null; the first call only notes the
    /// systems open already, so just those opened during play are told.
    /// </summary>
    public CSVSystem_unlock TakeNewUnlock()
    {
        bool _first = known_unlock_list == null;
        if (_first)
        {
            known_unlock_list = new System.Collections.Generic.List<int>();
        }
        foreach (CSVSystem_unlock _table in CSVSystem_unlock.data_list.Values)
        {
            if (known_unlock_list.Contains(_table.type) || !IsUnlock(_table))
            {
                continue;
            }
            known_unlock_list.Add(_table.type);
            if (!_first)
            {
                return _table;
            }
        }
        return null;
    }

    public SystemUnlockStatusData GetSysUnlockStatus(ESystemUnlockType _type)
    {
        return new SystemUnlockStatusData(IsUnlock(CSVSystem_unlock.GetSystem_unlock((int)_type)) ? ESystemUnlockStatusType.UnLock : ESystemUnlockStatusType.Lock);
    }

    private bool IsUnlock(CSVSystem_unlock _table)
    {
        if (_table == null)
        {
            return true;
        }
        switch (_table.unlock_condition_type)
        {
            case 1:
                return Global.MyPlayer != null && Global.MyPlayer.Lv >= _table.lv_condition;
            case 2:
                return Singleton<LevelDataManager>.Instance.IsPassLevel(ELevelType.Normal, (_table.level_chapter_condition - 1) * UnityDefine.Chapter_Level_Num + _table.level_num_condition);
        }
        return true;
    }
}

/// <summary>
/// A feature's status.
/// </summary>
public class SystemUnlockStatusData
{
    public ESystemUnlockStatusType status;

    public SystemUnlockStatusData(ESystemUnlockStatusType _status)
    {
        status = _status;
    }
}
