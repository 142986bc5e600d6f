/// <summary>
/// One weighted drop of a level or an endless round, written "item_id:rate"; a roll picks an entry
/// with a chance of its rate over the total.
/// </summary>
public class DropItemData
{
    public int item_id;
    public int rate;

    public DropItemData(string _str)
    {
        string[] _arr = _str.Trim().Split(':');
        item_id = Utility.StrToInt(_arr[0], 0);
        rate = _arr.Length > 1 ? Utility.StrToInt(_arr[1], 0) : 0;
    }
}
