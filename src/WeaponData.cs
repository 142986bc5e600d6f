using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The weapon part of an item: its weapon.csv row (keyed by the item id) and its own state, the
/// intensify count, the inlaid gems, the plane slot it sits in and its rotation there.
/// Attributes: damage is damage + damage_grow per intensify, capped at max_damage (when set); the
/// others are levels (weapon.csv fire_rate..pensonal, plus the levels of inlaid gems of that kind)
/// looked up in weapon_formula.csv by the gun type. Battle power is item.csv power_1, plus power_2
/// per intensify, plus the power of the inlaid gems.
/// </summary>
public class WeaponData
{
    private ItemActor owner;
    private CSVItem table_item;
    private CSVWeapon table;
    private int intens_count;
    private int slot_index;
    private Quaternion local_rotation = Quaternion.identity;
    private ItemActor[] gem_array = new ItemActor[0];
    private int battle_power;
    private StuffData resolve_stuff;

    /// <summary>
    /// The stuff that advancing the weapon takes (weapon.csv evolution_item).
    /// </summary>
    public List<StuffData> list_advance_stuff;

    public WeaponData(ItemActor _owner)
    {
        owner = _owner;
    }

    public void Init(CSVItem _table_item)
    {
        table_item = _table_item;
        table = CSVWeapon.GetWeapon(_table_item.item_id);
        resolve_stuff = new StuffData(table.decompose);
        list_advance_stuff = Utility.ParseList(table.evolution_item, a => new StuffData(a));

        // Gems that fit the slots of the new weapon stay inlaid; the others go back to the pack.
        ItemActor[] _old_gems = gem_array;
        gem_array = new ItemActor[table.gem_count];
        for (int i = 0; i < _old_gems.Length; i++)
        {
            if (i < gem_array.Length)
            {
                gem_array[i] = _old_gems[i];
            }
            else if (_old_gems[i] != null)
            {
                Global.MyPlayer.AddItem(_old_gems[i]);
            }
        }
        SetBattlePower();
    }

    public CSVWeapon Table { get { return table; } }
    public int ItemID { get { return table_item.item_id; } }
    public string Name { get { return table_item.name; } }
    public EItemGradeType Grade { get { return (EItemGradeType)table_item.grade; } }
    public int Lv { get { return table_item.level; } }
    public EGunType GunType { get { return (EGunType)table_item.small_type; } }
    public int PrefabId { get { return table_item.prefab_id; } }
    public int EmitterID { get { return table.emitter_id; } }
    public int IntensCount { get { return intens_count; } }
    public int BattlePower { get { return battle_power; } }
    public int GemCount { get { return gem_array.Length; } }

    /// <summary>
    /// The weapon that innovating turns this one into.
    /// </summary>
    public int IntensifyWeaponID { get { return table.innovation_weapon; } }

    /// <summary>
    /// What resolving the weapon gives (weapon.csv decompose).
    /// </summary>
    public StuffData ResolveStuff { get { return resolve_stuff; } }

    /// <summary>
    /// The plane slot the weapon is installed in.
    /// </summary>
    public int SlotIndex
    {
        get { return slot_index; }
        set { slot_index = value; }
    }

    /// <summary>
    /// The rotation the player gave the weapon in its slot.
    /// </summary>
    public Quaternion LocalRotation
    {
        get { return local_rotation; }
        set { local_rotation = value; }
    }

    /// <summary>
    /// Gold to intensify from the present count up to _count: each step k costs upgrade_gold +
    /// upgrade_gold_grow * (k - 1).
    /// </summary>
    public int GetIntensifyMoney3Cost(int _count)
    {
        int _cost = 0;
        for (int k = intens_count + 1; k <= _count; k++)
        {
            _cost += table.upgrade_gold + table.upgrade_gold_grow * (k - 1);
        }
        return _cost;
    }

    public void SetIntentCount(int _add)
    {
        intens_count += _add;
        SetBattlePower();
    }

    /// <summary>
    /// Turns the weapon into its advanced one (weapon.csv evolution_weapon).
    /// </summary>
    public void AdvancedItem()
    {
        owner.InitData(table.evolution_weapon);
    }

    public void SetBattlePower()
    {
        int _power = Utility.StrToInt(table_item.power_1, 0) + Utility.StrToInt(table_item.power_2, 0) * intens_count;
        for (int i = 0; i < gem_array.Length; i++)
        {
            if (gem_array[i] != null)
            {
                _power += gem_array[i].GemData.BattlePower;
            }
        }
        battle_power = _power;
    }

    public ItemActor GetGem(int _pos)
    {
        return gem_array[_pos];
    }

    /// <summary>
    /// Takes the gem out of the pack into slot _pos; a gem already there goes back to the pack.
    /// </summary>
    public void InlayGem(int _pos, ItemActor _gem)
    {
        Player _player = Global.MyPlayer;
        if (gem_array[_pos] != null)
        {
            _player.AddItem(gem_array[_pos]);
        }
        _player.RemoveItemInPack(_gem);
        gem_array[_pos] = _gem;
        SetBattlePower();
    }

    /// <summary>
    /// Puts the gem of slot _pos back into the pack.
    /// </summary>
    public void RemoveGem(int _pos)
    {
        Global.MyPlayer.AddItem(gem_array[_pos]);
        gem_array[_pos] = null;
        SetBattlePower();
    }

    /// <summary>
    /// The item ids of the inlaid gems, ';'-separated.
    /// </summary>
    public string GetGemListStr()
    {
        List<string> _ids = new List<string>();
        for (int i = 0; i < gem_array.Length; i++)
        {
            if (gem_array[i] != null)
            {
                _ids.Add(gem_array[i].ItemData.ItemID.ToString());
            }
        }
        return string.Join(";", _ids.ToArray());
    }

    /// <summary>
    /// The level of an attribute: the weapon's own plus the levels of its inlaid gems of that kind.
    /// </summary>
    public int GetAttributeLv(EGunAttributeType _type)
    {
        int _lv = 0;
        switch (_type)
        {
            case EGunAttributeType.firerate: _lv = table.fire_rate; break;
            case EGunAttributeType.projectiles: _lv = table.projectiles; break;
            case EGunAttributeType.range: _lv = table.range; break;
            case EGunAttributeType.special: _lv = table.special; break;
            case EGunAttributeType.personal: _lv = table.pensonal; break;
        }
        for (int i = 0; i < gem_array.Length; i++)
        {
            if (gem_array[i] != null && (int)gem_array[i].GemData.GemType == (int)_type)
            {
                _lv += gem_array[i].GemData.Lv;
            }
        }
        return _lv;
    }

    public float GetAttributeValue(EGunAttributeType _type)
    {
        if (_type == EGunAttributeType.damage)
        {
            int _damage = table.damage + table.damage_grow * intens_count;
            return table.max_damage > 0 ? Mathf.Min(_damage, table.max_damage) : _damage;
        }
        CSVWeapon_formula _formula = CSVWeapon_formula.GetWeapon_formula((int)GunType, GetAttributeLv(_type));
        if (_formula == null)
        {
            return 0f;
        }
        switch (_type)
        {
            case EGunAttributeType.firerate: return _formula.fire_rate;
            case EGunAttributeType.projectiles: return _formula.projectiles;
            case EGunAttributeType.range: return _formula.range;
            case EGunAttributeType.special: return _formula.special;
            case EGunAttributeType.personal: return _formula.personal;
        }
        return 0f;
    }

    public void SerializeBytes(JsonData _writer)
    {
        _writer["intens_count"] = intens_count;
        _writer["slot_index"] = slot_index;
        _writer["rotation_x"] = local_rotation.x;
        _writer["rotation_y"] = local_rotation.y;
        _writer["rotation_z"] = local_rotation.z;
        _writer["rotation_w"] = local_rotation.w;
        for (int i = 0; i < gem_array.Length; i++)
        {
            _writer["gem_" + i] = gem_array[i] != null ? gem_array[i].ItemData.ItemID : 0;
        }
    }

    public void ParseBytes(JsonData _reader)
    {
        intens_count = Utility.FixJsonDataToInt(_reader, "intens_count", 0);
        slot_index = Utility.FixJsonDataToInt(_reader, "slot_index", 0);
        local_rotation = new Quaternion(Utility.FixJsonDataToFloat(_reader, "rotation_x", 0f), Utility.FixJsonDataToFloat(_reader, "rotation_y", 0f),
            Utility.FixJsonDataToFloat(_reader, "rotation_z", 0f), Utility.FixJsonDataToFloat(_reader, "rotation_w", 1f));
        for (int i = 0; i < gem_array.Length; i++)
        {
            gem_array[i] = ItemActor.Create(Utility.FixJsonDataToInt(_reader, "gem_" + i, 0));
        }
        SetBattlePower();
    }
}
