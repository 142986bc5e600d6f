using System.Collections.Generic;
using LitJson;

/// <summary>
/// The goods of store.csv, by their list (type) and in sort order. The save keeps how many of each
/// were bought.
/// </summary>
public class ShopDataManager : Singleton<ShopDataManager>, Local.IPersistentData
{
    private List<ShopData> shop_list = new List<ShopData>();
    private ShopData novice_gift;
    private List<ShopData> secret_shop_list = new List<ShopData>();
    private List<ShopData> gift_list = new List<ShopData>();
    private List<ShopData> overlap_good_list = new List<ShopData>();
    private int special_gift_index;

    public ShopData NoviceGift { get { return novice_gift; } }
    public List<ShopData> SecretShopList { get { return secret_shop_list; } }
    public List<ShopData> GiftList { get { return gift_list; } }
    public List<ShopData> OverlapGoodList { get { return overlap_good_list; } }

    /// <summary>
    /// The first special (overlap) gift still under its buy limit, searched from the first one or
    /// from the one last found; null when all are bought out.
    /// </summary>
    public ShopData GetNearSpecialGift(bool _from_start)
    {
        for (int i = _from_start ? 0 : special_gift_index; i < overlap_good_list.Count; i++)
        {
            ShopData _data = overlap_good_list[i];
            if (_data.LimitBuy == 0 || _data.BuyCount < _data.LimitBuy)
            {
                special_gift_index = i;
                return _data;
            }
        }
        return null;
    }

    /// <summary>
    /// The good that the store knows by that product id, or null.
    /// </summary>
    public ShopData GetShopDataByGoodID(string _good_id)
    {
        return shop_list.Find(a => a.GoodID == _good_id);
    }

    private void Init(JsonData _json)
    {
        shop_list.Clear();
        secret_shop_list.Clear();
        gift_list.Clear();
        overlap_good_list.Clear();
        novice_gift = null;
        special_gift_index = 0;
        foreach (CSVStore _table in CSVStore.data_list.Values)
        {
            shop_list.Add(new ShopData(_table, Utility.FixJsonDataToInt(_json, "buy_count_" + _table.id, 0)));
        }
        shop_list.Sort((a, b) => a.Sort.CompareTo(b.Sort));
        foreach (ShopData _data in shop_list)
        {
            switch (_data.GoodType)
            {
                case EShopGoodType.NoviceGift:
                    novice_gift = _data;
                    break;
                case EShopGoodType.SecretShop:
                    secret_shop_list.Add(_data);
                    break;
                case EShopGoodType.Gift:
                    gift_list.Add(_data);
                    break;
                case EShopGoodType.OverflowGood:
                    overlap_good_list.Add(_data);
                    break;
            }
        }
    }

    public void Save_Data(JsonData writer)
    {
        JsonData _json = new JsonData();
        _json.SetJsonType(JsonType.Object);
        foreach (ShopData _data in shop_list)
        {
            _json["buy_count_" + _data.ID] = _data.BuyCount;
        }
        writer["ShopData"] = _json;
    }

    public void Load_Data(JsonData reader)
    {
        Init(Utility.FixJsonData(reader, "ShopData"));
    }

    public void InitLogin_Data()
    {
        Init(null);
    }
}

/// <summary>
/// One good of store.csv and how many were bought. LimitBuy 0 is no limit.
/// </summary>
public class ShopData
{
    private CSVStore table;
    private int buy_count;

    public ShopData(CSVStore _table, int _buy_count)
    {
        table = _table;
        buy_count = _buy_count;
    }

    public int ID { get { return table.id; } }

    /// <summary>
    /// The store product id (recharge_info id) as the platform takes it.
    /// </summary>
    public string GoodID { get { return table.good_id.ToString(); } }
    public string Name { get { return table.name; } }
    public int Sort { get { return table.sort; } }
    public int Price { get { return table.price; } }
    public EShopRechagerType RechagerType { get { return (EShopRechagerType)table.price_type; } }
    public EShopGoodType GoodType { get { return (EShopGoodType)table.type; } }
    public int RewardItemID { get { return table.reward_item; } }
    public int LimitBuy { get { return table.limit_buy; } }
    public int BuyCount { get { return buy_count; } }

    public void SetBuyCount()
    {
        buy_count++;
    }
}
