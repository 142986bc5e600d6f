using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One task of task.csv: its table fields and rewards, plus a progress count and state, the twin
/// of AchievementData. Every main task kind counts up to a value (the level id passed, the
/// player's level, the best endless score, a weapon grade or count): the progress is the highest
/// value reported, capped at the condition's count, and the task can be received once it is
/// reached.
/// </summary>
public class TaskData
{
    /// <summary>
    /// States only move forward: normal, then canReceive, then finish once the reward is taken.
    /// </summary>
    public enum Enum_TaskState
    {
        normal = 0,
        canReceive = 1,
        finish = 2,
    }

    private CSVTask table;
    private List<RewardData> reward_list;
    private TaskCondition condition;
    private Enum_TaskState task_state;
    private int finish_count;

    public int ID { get { return table.id; } }
    public int TaskID { get { return table.task_id; } }
    public int PreID { get { return table.pre_id; } }
    public ETaskType Type { get { return (ETaskType)table.type; } }
    public string TaskName { get { return table.name; } }
    public string TaskDes { get { return table.describe; } }
    public int SortIndex { get { return table.sort_index; } }
    public List<RewardData> RewardList { get { return reward_list; } }
    public TaskCondition Condition { get { return condition; } }
    public int SmallType { get { return table.task_type; } }
    public Enum_TaskState TaskState { get { return task_state; } }
    public int FinishCount { get { return finish_count; } }

    public void Init(CSVTask _table, Enum_TaskState _task_state, int _finish_count = 0)
    {
        table = _table;
        reward_list = Utility.ParseList(_table.reward_item, a => new RewardData(a));
        condition = new TaskCondition(_table.task_info);
        InitSetValue(_task_state, _finish_count);
    }

    /// <summary>
    /// Without a condition list the count is taken as is; with one (the saved progress of this
    /// kind) the count is its highest value, capped.
    /// </summary>
    public void InitSetValue(Enum_TaskState _task_state, int _finish_count = 0, List<TaskCondition> _list = null)
    {
        task_state = _task_state;
        finish_count = _finish_count;
        if (_list == null)
        {
            return;
        }
        for (int i = 0; i < _list.Count; i++)
        {
            AddValue(_list[i].ConditionNum);
        }
    }

    /// <summary>
    /// _arr_data[0] is the value reported.
    /// </summary>
    public void UpdataTaskInfo(ArrayList _arr_data)
    {
        AddValue((int)_arr_data[0]);
    }

    private void AddValue(int _value)
    {
        finish_count = Utility.Min(Utility.Max(finish_count, _value), condition.ConditionNum);
        if (finish_count == condition.ConditionNum)
        {
            ChangeTaskState(Enum_TaskState.canReceive);
        }
    }

    public void ChangeTaskState(Enum_TaskState _task_state)
    {
        if (task_state > _task_state)
            return;
        task_state = _task_state;
    }
}
