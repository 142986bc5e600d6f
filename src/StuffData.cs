/// <summary>
/// A number of one stuff item, written "id:num": what resolving a weapon gives, or one of the
/// materials advancing it takes.
/// </summary>
public class StuffData
{
    public int id;
    public int num;

    public StuffData(string _str)
    {
        string[] _arr = _str.Trim().Split(':');
        id = Utility.StrToInt(_arr[0], 0);
        num = _arr.Length > 1 ? Utility.StrToInt(_arr[1], 0) : 1;
    }
}
