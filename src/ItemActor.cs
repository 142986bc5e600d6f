using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// An item in the pack or on the plane: its item.csv row (ItemData) and, by its kind (big_type), a
/// weapon, gem, gift or consumable part. The save keeps its id, count, the hero it is equipped on
/// and the weapon's own state.
/// </summary>
public class ItemActor
{
    /// <summary>
    /// Pack-wide number, renumbered by Player.AfreshItemSoleID before each save.
    /// </summary>
    public int sole_id;

    private int count = 1;
    private ESpeciesHero equip_hero_species = ESpeciesHero.None;
    private ItemData item_data;
    private WeaponData weapon_data;
    private GemData gem_data;
    private GiftData gift_data;
    private ConsumableData consumable_data;
    private GameObject game_object;

    public ItemData ItemData { get { return item_data; } }
    public WeaponData WeaponData { get { return weapon_data; } }
    public GemData GemData { get { return gem_data; } }
    public GiftData GiftData { get { return gift_data; } }
    public ConsumableData ConsumableData { get { return consumable_data; } }
    public EItemType ItemType { get { return (EItemType)item_data.Table.big_type; } }
    public int Count { get { return count; } }
    public bool IsEquip { get { return equip_hero_species != ESpeciesHero.None; } }
    public ESpeciesHero EquipHeroSpecies { get { return equip_hero_species; } }

    /// <summary>
    /// The model shown for this item on the plane, if any.
    /// </summary>
    public GameObject gameObject { get { return game_object; } }

    public void SetGameObject(GameObject _go)
    {
        game_object = _go;
    }

    public void SetEquipedHero(ESpeciesHero _species)
    {
        equip_hero_species = _species;
    }

    /// <summary>
    /// Null when item.csv has no such item.
    /// </summary>
    public static ItemActor Create(int _item_id)
    {
        return Create(_item_id, 1);
    }

    public static ItemActor Create(int _item_id, int _count)
    {
        if (CSVItem.GetItem(_item_id) == null)
        {
            return null;
        }
        ItemActor _actor = new ItemActor();
        _actor.InitData(_item_id);
        _actor.count = _count;
        return _actor;
    }

    /// <summary>
    /// Builds the table parts for _item_id. The actor's own state stays (count, hero, and a
    /// weapon's intensify, gems, slot and rotation), so innovating or advancing a weapon turns it
    /// into the new weapon in place.
    /// </summary>
    public void InitData(int _item_id)
    {
        CSVItem _table = CSVItem.GetItem(_item_id);
        if (_table == null)
        {
            Debug.LogError("item not found: " + _item_id);
            return;
        }
        item_data = new ItemData(_table);
        switch ((EItemType)_table.big_type)
        {
            case EItemType.Weapon:
                if (weapon_data == null)
                {
                    weapon_data = new WeaponData(this);
                }
                weapon_data.Init(_table);
                break;
            case EItemType.Gem:
                gem_data = new GemData(_table);
                break;
            case EItemType.Gift:
                gift_data = new GiftData(_table.item_id);
                break;
            case EItemType.Consumable:
                consumable_data = new ConsumableData(_table);
                break;
        }
    }

    public void SerializeBytes(JsonData _writer)
    {
        _writer["item_id"] = item_data.ItemID;
        _writer["count"] = count;
        _writer["equip_hero"] = (int)equip_hero_species;
        if (weapon_data != null)
        {
            weapon_data.SerializeBytes(_writer);
        }
    }

    public void ParseBytes(JsonData _reader)
    {
        InitData(Utility.FixJsonDataToInt(_reader, "item_id", 0));
        count = Utility.FixJsonDataToInt(_reader, "count", 1);
        equip_hero_species = (ESpeciesHero)Utility.FixJsonDataToInt(_reader, "equip_hero", 0);
        if (weapon_data != null)
        {
            weapon_data.ParseBytes(_reader);
        }
    }
}

/// <summary>
/// The item.csv row of an item.
/// </summary>
public class ItemData
{
    private CSVItem table;

    public ItemData(CSVItem _table)
    {
        table = _table;
    }

    public CSVItem Table { get { return table; } }
    public int ItemID { get { return table.item_id; } }
    public string Name { get { return table.name; } }
    public string Info { get { return table.info; } }
    public string Icon { get { return table.icon; } }
    public int SmallType { get { return table.small_type; } }
    public EItemGradeType Grade { get { return (EItemGradeType)table.grade; } }
    public int Lv { get { return table.level; } }
    public int PriceSell { get { return table.price; } }
    public int OverLap { get { return table.overlap; } }
}

/// <summary>
/// A gem (item.csv row of big_type Gem): small_type is its EGemType, the weapon attribute it
/// raises by its level; power_1 its battle power; power_2 and power_3 the costs to inlay it and to
/// take it out, written as typed rewards ("type:0:num", type Money1 or Money3).
/// </summary>
public class GemData
{
    private CSVItem table;
    private RewardData insert_cost;
    private RewardData pull_cost;

    public GemData(CSVItem _table)
    {
        table = _table;
        insert_cost = new RewardData(_table.power_2);
        pull_cost = new RewardData(_table.power_3);
    }

    public EGemType GemType { get { return (EGemType)table.small_type; } }
    public int Lv { get { return table.level; } }
    public int BattlePower { get { return Utility.StrToInt(table.power_1, 0); } }
    public RewardData GemInsertCost { get { return insert_cost; } }
    public RewardData GemPullCost { get { return pull_cost; } }

    /// <summary>
    /// The gem of the same kind one level up, which three of this one make; 0 at the top level.
    /// </summary>
    public int CompoundGemID
    {
        get
        {
            foreach (CSVItem _item in CSVItem.data_list.Values)
            {
                if (_item.big_type == table.big_type && _item.small_type == table.small_type && _item.level == table.level + 1)
                {
                    return _item.item_id;
                }
            }
            return 0;
        }
    }
}

/// <summary>
/// A gift's entries, from gift.csv (columns item_id|reward, the reward a ';' list of
/// GiftRewardData entries).
/// </summary>
public class GiftData
{
    private static Dictionary<int, string> gift_table;
    private List<GiftRewardData> gift_item_list = new List<GiftRewardData>();

    public List<GiftRewardData> GiftItemList { get { return gift_item_list; } }

    public GiftData(int _item_id)
    {
        if (gift_table == null)
        {
            gift_table = new Dictionary<int, string>();
            foreach (string[] _row in RewardData.ReadTable("gift.csv"))
            {
                gift_table[Utility.StrToInt(_row[0], 0)] = _row.Length > 1 ? _row[1] : string.Empty;
            }
        }
        string _reward;
        if (!gift_table.TryGetValue(_item_id, out _reward))
        {
            return;
        }
        gift_item_list = Utility.ParseList(_reward, a => new GiftRewardData(a));
    }
}

/// <summary>
/// A consumable: its small_type is its EConsumableType.
/// </summary>
public class ConsumableData
{
    private CSVItem table;

    public ConsumableData(CSVItem _table)
    {
        table = _table;
    }

    public EConsumableType ConsumbleType { get { return (EConsumableType)table.small_type; } }
}
