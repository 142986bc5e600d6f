/*
 * Tracks one achievement's progress. A CSVAchieve row supplies the fixed text, rewards and target,
 * while task_state and finish_count hold progress. Init must run first: it stores the row, sets
 * the starting state and count, splits the reward string and builds the TaskCondition that later
 * calls compare against. InitSetValue merges a saved list of conditions into the count, and
 * UpdataAchievement merges in one live event. Where they change the count they cap it at the
 * target and ask for canReceive once it is reached. SerializeBytes writes only the ids and the two
 * progress values.
 */
using System.Collections.Generic;
using System.Collections;
using LitJson;

public class AchievementData
{
    /// <summary>
    /// Row from the achievement table; the table-backed getters below read it, so Init must run
    /// before them.
    /// </summary>
    private CSVAchieve table;
    //静态数据
    private List<RewardData> reward_list;
    /// <summary>
    /// Target of the achievement: ConditionNum is the count to reach, and ConditionID1 is the
    /// quality or monster type that some kinds filter on.
    /// </summary>
    private TaskCondition condition;
    //动态数据
    private TaskData.Enum_TaskState task_state;
    /// <summary>
    /// Progress toward condition.ConditionNum; the update paths cap it there.
    /// </summary>
    private int finish_count;

    public int ID
    { get { return table.id; } }

    public int TaskID
    { get { return table.task_id; } }

    public int PartID
    {
        get { return table.part_id; }
    }

    public string TaskName
    { get { return table.name; } }

    public string TaskDes
    { get { return table.describe; } }

    public int IconAsset
    { get { return table.icon_asset; } }

    public string Icon
    { get { return table.icon; } }

    public int SortIndex
    { get { return table.sort_index; } }

    public List<RewardData> RewardList
    { get { return reward_list; } }

    public string RewardStr
    { get { return table.reward_item; } }

    public TaskCondition Condition
    { get { return condition; } }

    public int SmallType
    { get { return table.task_type; } }

    public TaskData.Enum_TaskState TaskState
    { get { return task_state; } }

    public int FinishCount
    { get { return finish_count; } }

    /// <summary>
    /// Stores the count as given, with no cap and no state change.
    /// </summary>
    public void SetFinishCount(int _count)
    {
        finish_count = _count;
    }

    public void Init(CSVAchieve _table, TaskData.Enum_TaskState _task_state, int _finish_count = 0)
    {
        table = _table;
        // Runs before condition is built; with no list it only stores the state and count, so it
        // never reads condition.
        InitSetValue(_task_state, _finish_count);
        reward_list = new List<RewardData>();
        // A reward string of "0" means no rewards; otherwise each ';'-separated piece becomes one
        // RewardData, so two pieces give two entries.
        if (_table.reward_item != "0")
        {
            string[] _list = _table.reward_item.Split(';');
            for (int _i = 0; _i < _list.Length; _i++)
            {
                RewardData _reward = new RewardData(_list[_i]);
                reward_list.Add(_reward);
            }
        }
        // Built last; InitSetValue with a list and UpdataAchievement both read it, so they need
        // Init to have finished.
        condition = new TaskCondition(table.task_info);
    }

    /// <summary>
    /// With no list the count is set directly. With a list, the saved conditions are merged into
    /// the current count by achievement type, then the count is capped at the target. The types
    /// that read _list[0] need at least one entry.
    /// </summary>
    public void InitSetValue(TaskData.Enum_TaskState _task_state, int _finish_count = 0, List<TaskCondition> _list = null)
    {
        task_state = _task_state;

        if (_list == null)
        {
            SetFinishCount(_finish_count);
        }
        else
        {
            int _num = 0;

            //需要累计的
            switch ((EAchievementType)SmallType)
            {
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
                    // Running totals add the first entry's amount to the current count: a count of
                    // 3 plus 5 with a target of 6 gives 8, which the cap below cuts to 6.
                    finish_count += _list[0].ConditionNum;
                    break;
                case EAchievementType.AttackPower:
                case EAchievementType.CollectWeapon:
                    // These take the first entry's value as an absolute figure, replacing the
                    // count.
                    finish_count = _list[0].ConditionNum;
                    break;
                case EAchievementType.ObtainPlane:
                    // The count is unchanged here, but the cap and the state check below still
                    // run.
                    break;
                case EAchievementType.ObtainWeapon:
                case EAchievementType.IntensifyWeapon:
                    // Sums the amounts of the entries at or above the target's ConditionID1 and
                    // keeps the larger of that sum and the count. With ConditionID1 3 and entries
                    // (2,4), (3,1), (5,2) the sum is 3, so a count of 2 becomes 3.
                    _num = 0;
                    for (int _i = 0; _i < _list.Count; _i++)
                    {
						if (_list[_i].ConditionID1 >= condition.ConditionID1)
                        {
							_num += _list[_i].ConditionNum;
                        }
                    }
                    finish_count = Utility.Max(_num, finish_count);
                    break;
                case EAchievementType.WeaponKillMonster:
                    for (int _i = 0; _i < _list.Count; _i++)
                    {
                        // Only entries whose ConditionID1 equals the target's are added.
                        if (_list[_i].ConditionID1 == condition.ConditionID1)
                        {
                            finish_count += _list[_i].ConditionNum;
                        }
                    }
                    break;
            }

            // The cap applies to every type, including those not listed above.
            finish_count = Utility.Min(finish_count, condition.ConditionNum);
            // When the passed state is finish, canReceive is not requested even if the target is
            // met.
            if (finish_count == condition.ConditionNum && _task_state != TaskData.Enum_TaskState.finish)
            {
                ChangeTaskState(TaskData.Enum_TaskState.canReceive);
            }
        }
    }

    /// <summary>
    /// Ignores a state whose enum value is below the current one, so the state can only keep or
    /// raise its value.
    /// </summary>
    public void ChangeTaskState(TaskData.Enum_TaskState _task_state)
    {
        if (task_state > _task_state)
            return;
        task_state = _task_state;
    }

    /// <summary>
    /// Applies one live event. _arr_data[0] carries the amount or value, and for the weapon and
    /// monster types _arr_data[1] carries the quality or monster type. Each is unboxed with (int),
    /// so they must be boxed ints.
    /// </summary>
    public void UpdataAchievement(ArrayList _arr_data)
    {
        switch ((EAchievementType)SmallType)
        {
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

                // Running totals add the event's amount, then cap: a count of 4 plus 3 with a
                // target of 5 ends at 5 and asks for canReceive.
                int _finish_count = (int)_arr_data[0];
                finish_count += _finish_count;
                
                finish_count = Utility.Min(finish_count, condition.ConditionNum);

                if (finish_count == condition.ConditionNum)
                {
                    ChangeTaskState(TaskData.Enum_TaskState.canReceive);
                }
                break;
            case EAchievementType.AttackPower:
            case EAchievementType.CollectWeapon:
                // The absolute value replaces the count, so the count can also go down.
                int _num = (int)_arr_data[0];
                finish_count = Utility.Min(_num, condition.ConditionNum);
                if (finish_count == condition.ConditionNum)
                {
                    ChangeTaskState(TaskData.Enum_TaskState.canReceive);
                }
                break;
            case EAchievementType.ObtainPlane:
                break;
            case EAchievementType.ObtainWeapon:
            case EAchievementType.IntensifyWeapon:
                int _weapon_quality = (int)_arr_data[1];
                int _calc_value = (int)_arr_data[0];

                // Events below the target quality are ignored. Matching ones keep the higher of
                // the event value and the count, so a count of 2 and a value of 1 stays 2.
                if (_weapon_quality >= condition.ConditionID1)
                {
                    finish_count = Utility.Max(_calc_value, finish_count);
                    finish_count = Utility.Min(finish_count, condition.ConditionNum);
                    if (finish_count == condition.ConditionNum)
                    {
                        ChangeTaskState(TaskData.Enum_TaskState.canReceive);
                    }
                }

                break;
            case EAchievementType.WeaponKillMonster:
                int _monster_type = (int)_arr_data[1];
                int _kill_count = (int)_arr_data[0];
                // Kills count only when the monster type equals the target's ConditionID1.
                if (_monster_type == condition.ConditionID1)
                {
                    finish_count += _kill_count;
                    finish_count = Utility.Min(finish_count, condition.ConditionNum);
                    if (finish_count == condition.ConditionNum)
                    {
                        ChangeTaskState(TaskData.Enum_TaskState.canReceive);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Rewards and the condition are not written; Init rebuilds them from the table.
    /// </summary>
    public void SerializeBytes(JsonData writer)
    {
        writer["id"] = ID;
        writer["task_id"] = TaskID;
        writer["finish_count"] = finish_count;
        writer["task_state"] = (int)task_state;
    }
}
