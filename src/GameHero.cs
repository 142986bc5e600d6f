using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// A hero (the plane): its species and level, its hangar attribute levels (hero_hanger.csv rows by
/// type and level), the rotation of its auto gun, and the weapons equipped on it. The save keeps
/// all but the weapons, which are saved with the items and re-equipped as they load.
/// </summary>
public class GameHero
{
    private int species;
    private int lv;
    private int exp;
    private bool is_unlock;
    private Dictionary<EHangerAttributeType, int> attribute_lv_dic = new Dictionary<EHangerAttributeType, int>();
    private Quaternion auto_gun_rotation = Quaternion.identity;
    private List<ItemActor> equip_list = new List<ItemActor>();

    public int Species { get { return species; } }
    public int Lv { get { return lv; } }
    public bool IsUnlock { get { return is_unlock; } }
    public List<ItemActor> EquipList { get { return equip_list; } }

    /// <summary>
    /// The rotation the player gave the auto gun on the plane.
    /// </summary>
    public Quaternion AutoGunRotation
    {
        get { return auto_gun_rotation; }
        set { auto_gun_rotation = value; }
    }

    /// <summary>
    /// The sum of the equipped weapons' battle power.
    /// </summary>
    public int BattlePower
    {
        get
        {
            int _power = 0;
            for (int i = 0; i < equip_list.Count; i++)
            {
                _power += equip_list[i].WeaponData.BattlePower;
            }
            return _power;
        }
    }

    /// <summary>
    /// What a battle takes of the hero.
    /// </summary>
    public HeroData HeroData
    {
        get
        {
            HeroData _data = new HeroData();
            _data.TableHero = CSVHero.GetHero((byte)species, (byte)lv);
            foreach (EHangerAttributeType _type in System.Enum.GetValues(typeof(EHangerAttributeType)))
            {
                _data.TableHangerDic[_type] = GetAttributeHanger(_type);
            }
            return _data;
        }
    }

    public void SetInitParam(int _species, int _lv, bool _is_unlock, int _turret_lv, int _shield_lv, int _slot_lv, int _exp, Quaternion _auto_gun_rotation)
    {
        species = _species;
        lv = _lv;
        is_unlock = _is_unlock;
        attribute_lv_dic[EHangerAttributeType.turret] = _turret_lv;
        attribute_lv_dic[EHangerAttributeType.shield] = _shield_lv;
        attribute_lv_dic[EHangerAttributeType.slot] = _slot_lv;
        exp = _exp;
        auto_gun_rotation = _auto_gun_rotation;
    }

    public int GetAttributeLv(EHangerAttributeType _type)
    {
        int _lv;
        return attribute_lv_dic.TryGetValue(_type, out _lv) ? _lv : 1;
    }

    /// <summary>
    /// The hero_hanger.csv row of the attribute's present level: its value, and the cost of the
    /// next level.
    /// </summary>
    public CSVHero_hanger GetAttributeHanger(EHangerAttributeType _type)
    {
        return CSVHero_hanger.GetHero_hanger((int)_type, GetAttributeLv(_type));
    }

    public float GetAttributeValue(EHangerAttributeType _type)
    {
        CSVHero_hanger _hanger = GetAttributeHanger(_type);
        return _hanger != null ? _hanger.value : 0f;
    }

    /// <summary>
    /// False at the attribute's last level (no row for the next one).
    /// </summary>
    public bool AddAttributeLv(EHangerAttributeType _type)
    {
        int _next_lv = GetAttributeLv(_type) + 1;
        if (CSVHero_hanger.GetHero_hanger((int)_type, _next_lv) == null)
        {
            return false;
        }
        attribute_lv_dic[_type] = _next_lv;
        return true;
    }

    public void AddItemData(ItemActor _item)
    {
        if (!equip_list.Contains(_item))
        {
            equip_list.Add(_item);
        }
        _item.SetEquipedHero((ESpeciesHero)species);
    }

    public void RemoveItemData(ItemActor _item)
    {
        equip_list.Remove(_item);
        _item.SetEquipedHero(ESpeciesHero.None);
    }

    public void ClearAllItemData()
    {
        for (int i = 0; i < equip_list.Count; i++)
        {
            equip_list[i].SetEquipedHero(ESpeciesHero.None);
        }
        equip_list.Clear();
    }

    public void SerializeBytes(JsonData _writer)
    {
        _writer["species"] = species;
        _writer["lv"] = lv;
        _writer["exp"] = exp;
        _writer["is_unlock"] = is_unlock;
        foreach (KeyValuePair<EHangerAttributeType, int> _pair in attribute_lv_dic)
        {
            _writer["attribute_lv_" + (int)_pair.Key] = _pair.Value;
        }
        _writer["auto_gun_rotation_x"] = auto_gun_rotation.x;
        _writer["auto_gun_rotation_y"] = auto_gun_rotation.y;
        _writer["auto_gun_rotation_z"] = auto_gun_rotation.z;
        _writer["auto_gun_rotation_w"] = auto_gun_rotation.w;
    }

    public void ParseBytes(JsonData _reader)
    {
        SetInitParam(Utility.FixJsonDataToInt(_reader, "species", 1), Utility.FixJsonDataToInt(_reader, "lv", 1),
            Utility.FixJsonDataToBool(_reader, "is_unlock", true),
            Utility.FixJsonDataToInt(_reader, "attribute_lv_" + (int)EHangerAttributeType.turret, 1),
            Utility.FixJsonDataToInt(_reader, "attribute_lv_" + (int)EHangerAttributeType.shield, 1),
            Utility.FixJsonDataToInt(_reader, "attribute_lv_" + (int)EHangerAttributeType.slot, 1),
            Utility.FixJsonDataToInt(_reader, "exp", 0),
            new Quaternion(Utility.FixJsonDataToFloat(_reader, "auto_gun_rotation_x", 0f), Utility.FixJsonDataToFloat(_reader, "auto_gun_rotation_y", 0f),
                Utility.FixJsonDataToFloat(_reader, "auto_gun_rotation_z", 0f), Utility.FixJsonDataToFloat(_reader, "auto_gun_rotation_w", 1f)));
    }
}

/// <summary>
/// What a battle hero is built from: the hero.csv row of the hero's species and level, and the
/// hero_hanger.csv row of each hangar attribute at its level (turret: the auto gun, resource_id its
/// emitter; shield; slot).
/// </summary>
public class HeroData
{
    public CSVHero TableHero;
    public Dictionary<EHangerAttributeType, CSVHero_hanger> TableHangerDic = new Dictionary<EHangerAttributeType, CSVHero_hanger>();
}
