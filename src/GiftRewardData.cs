/// <summary>
/// One entry of a gift (gift.csv), written "type:id:min:max:rate": what it gives, an amount from
/// min to max, and the weight of an item entry in the gift's single item pick.
/// </summary>
public class GiftRewardData
{
    private ERewardType type;
    private int item_id;
    private int min_num;
    private int max_num;
    private int rate;

    public int Rate { get { return rate; } }

    public GiftRewardData(string _str)
    {
        string[] _arr = _str.Trim().Split(':');
        type = (ERewardType)Utility.StrToInt(_arr[0], 0);
        item_id = _arr.Length > 1 ? Utility.StrToInt(_arr[1], 0) : 0;
        min_num = _arr.Length > 2 ? Utility.StrToInt(_arr[2], 0) : 0;
        max_num = _arr.Length > 3 ? Utility.StrToInt(_arr[3], min_num) : min_num;
        rate = _arr.Length > 4 ? Utility.StrToInt(_arr[4], 0) : 0;
    }

    /// <summary>
    /// The reward of this entry for _count gifts: a random amount from min to max, or max when not
    /// random. Null for an entry that gives nothing.
    /// </summary>
    public RewardData TransRewardData(bool _is_random = true, int _count = 1)
    {
        if (type == ERewardType.None)
        {
            return null;
        }
        int _num = _is_random ? UnityEngine.Random.Range(min_num, max_num + 1) : max_num;
        return new RewardData(type, item_id, _num * _count);
    }
}
