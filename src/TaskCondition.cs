using System.Collections;

/// <summary>
/// A task condition or a reported progress, written "count:id1:id2" (missing fields are 0, and a
/// null string is all 0): the count, and the two ids it applies to (such as a grade or a monster
/// type). ToString writes it back in the same form.
/// </summary>
public class TaskCondition
{
    private int condition_num;
    private int condition_id1;
    private int condition_id2;

    public int ConditionNum { get { return condition_num; } }
    public int ConditionID1 { get { return condition_id1; } }
    public int ConditionID2 { get { return condition_id2; } }

    public TaskCondition(string _str)
    {
        if (string.IsNullOrEmpty(_str))
        {
            return;
        }
        string[] _arr = _str.Trim().Split(':');
        condition_num = Utility.StrToInt(_arr[0], 0);
        condition_id1 = _arr.Length > 1 ? Utility.StrToInt(_arr[1], 0) : 0;
        condition_id2 = _arr.Length > 2 ? Utility.StrToInt(_arr[2], 0) : 0;
    }

    public ArrayList ToArrayList()
    {
        return new ArrayList() { condition_num, condition_id1, condition_id2 };
    }

    public override string ToString()
    {
        return string.Format("{0}:{1}:{2}", condition_num, condition_id1, condition_id2);
    }
}
