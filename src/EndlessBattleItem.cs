using LitJson;

/// <summary>
/// An item bought for the next endless run (endless_buy.csv row of its type) and how many of it
/// are held; Arg1 is its bonus in percent per unit, up to OverLap units.
/// </summary>
public class EndlessBattleItem
{
    private CSVEndless_buy table;
    private int count;

    public EEndLessBuyItemType Type { get { return (EEndLessBuyItemType)table.type; } }
    public int Count { get { return count; } }
    public int OverLap { get { return table.overlap; } }
    public int Arg1 { get { return table.arg1; } }

    /// <summary>
    /// 1 gems, 2 free, 3 gold.
    /// </summary>
    public int PriceType { get { return table.price_type; } }
    public int Price { get { return table.price; } }

    /// <summary>
    /// One unit of the type; null when endless_buy.csv has no row for it.
    /// </summary>
    public static EndlessBattleItem Create(EEndLessBuyItemType _type)
    {
        CSVEndless_buy _table = CSVEndless_buy.GetEndless_buy((int)_type);
        if (_table == null)
        {
            return null;
        }
        EndlessBattleItem _item = new EndlessBattleItem();
        _item.table = _table;
        _item.count = 1;
        return _item;
    }

    public void ChangeCount(int _value)
    {
        count += _value;
    }

    public void SerializeBytes(JsonData _writer)
    {
        _writer["type"] = (int)Type;
        _writer["count"] = count;
    }

    public void ParseBytes(JsonData _reader)
    {
        count = Utility.FixJsonDataToInt(_reader, "count", 0);
    }
}
