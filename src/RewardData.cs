using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// One reward: what it gives (money, energy, exp or an item), the item id and the amount.
/// Table cells write it as "type:id:num" (type an ERewardType value, id 0 for money, energy and
/// exp) or as "id:num" for an item; lists separate the entries with ';', and "0" or an empty
/// cell is no reward.
/// </summary>
public class RewardData
{
    private ERewardType type;
    private int item_id;
    private int num;

    public ERewardType Type { get { return type; } }
    public int ItemID { get { return item_id; } }
    public int Num { get { return num; } }

    public RewardData(ERewardType _type, int _item_id, int _num = 1)
    {
        type = _type;
        item_id = _item_id;
        num = _num;
    }

    public RewardData(string _str)
    {
        string[] _arr = _str.Trim().Split(':');
        if (_arr.Length >= 3)
        {
            type = (ERewardType)Utility.StrToInt(_arr[0], 0);
            item_id = Utility.StrToInt(_arr[1], 0);
            num = Utility.StrToInt(_arr[2], 0);
        }
        else
        {
            type = ERewardType.Item;
            item_id = Utility.StrToInt(_arr[0], 0);
            num = _arr.Length > 1 ? Utility.StrToInt(_arr[1], 0) : 1;
        }
    }

    public void AddNum(int _num)
    {
        num += _num;
    }

    /// <summary>
    /// The rows of a reward table of Resources/Table ('|' columns, header line first, as the other
    /// tables): gift.csv and chapter_reward.csv. An absent table has no rows.
    /// </summary>
    public static List<string[]> ReadTable(string _name)
    {
        List<string[]> _rows = new List<string[]>();
        byte[] _bytes = CSVHelper.GetBytes(CSVHelper.Combine(_name));
        if (_bytes == null)
        {
            return _rows;
        }
        using (StreamReader _reader = new StreamReader(new MemoryStream(_bytes), Encoding.UTF8))
        {
            _reader.ReadLine();
            string _line;
            while ((_line = _reader.ReadLine()) != null)
            {
                if (_line.Trim().Length > 0)
                {
                    _rows.Add(_line.Trim().Split('|'));
                }
            }
        }
        return _rows;
    }
}
