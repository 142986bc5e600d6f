using System.Collections.Generic;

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

    /// <summary>
    /// A ';'-separated list; "0" or an empty cell is none.
    /// </summary>
    public static List<StuffData> ParseList(string _str)
    {
        List<StuffData> _list = new List<StuffData>();
        if (string.IsNullOrEmpty(_str) || _str.Trim() == "0")
        {
            return _list;
        }
        string[] _arr = _str.Split(';');
        for (int i = 0; i < _arr.Length; i++)
        {
            if (!string.IsNullOrEmpty(_arr[i].Trim()))
            {
                _list.Add(new StuffData(_arr[i]));
            }
        }
        return _list;
    }
}
