using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The plane model of the world screen with its weapon slots. It shows the hero's equipped weapons
/// in their slots with their saved rotation, keeps which weapon sits in which slot, and sends the
/// equip and remove requests when a weapon is placed or taken off. Weapon objects carry the tag
/// Weapon (layer 16, kept out of the slot ray tests); the slot colliders carry the tag Hero
/// (layer 5, the only layer of the slot test); the body collider is named collider_plane.
/// </summary>
public class Lib_PlaneWeaponEquip : MonoBehaviour
{
    /// <summary>
    /// A weapon on the plane and the slot it sits in.
    /// </summary>
    public class STR_WeaponAndSlot
    {
        public ItemActor item;
        public GameObject weapon;
        public GameObject slot;
        private Transform weapon_parent;

        public STR_WeaponAndSlot(ItemActor _item, GameObject _weapon, GameObject _slot, Transform _weapon_parent)
        {
            item = _item;
            weapon = _weapon;
            slot = _slot;
            weapon_parent = _weapon_parent;
        }

        /// <summary>
        /// Puts the weapon back under the plane's weapon parent, on its slot (a guide may have moved
        /// it elsewhere).
        /// </summary>
        public void Refresh()
        {
            if (weapon == null || slot == null)
            {
                return;
            }
            weapon.transform.SetParent(weapon_parent);
            weapon.transform.localScale = Vector3.one;
            Vector3 _pos = slot.transform.position;
            weapon.transform.position = new Vector3(_pos.x, _pos.y, weapon.transform.position.z);
        }
    }

    public Transform weapon_parent;
    public GameObject obj_auto_gun;
    public GameObject auto_gun_point;
    /// <summary>
    /// The slot colliders in slot order.
    /// </summary>
    public List<GameObject> area_collider_list;
    /// <summary>
    /// The inactive weapon object each weapon on the plane is copied from.
    /// </summary>
    public GameObject obj_weapon_temp;

    private GameHero hero;
    private Animator animator;
    private List<STR_WeaponAndSlot> all_weapon_list = new List<STR_WeaponAndSlot>();
    private Dictionary<ItemActor, STR_WeaponAndSlot> weapon_dic = new Dictionary<ItemActor, STR_WeaponAndSlot>();
    private bool is_listen;

    public List<STR_WeaponAndSlot> AllWeaponList
    {
        get { return all_weapon_list; }
    }

    public Dictionary<ItemActor, STR_WeaponAndSlot> WeaponDic
    {
        get { return weapon_dic; }
    }

    /// <summary>
    /// The slots the hangar's slot level opens.
    /// </summary>
    private int SlotCount
    {
        get
        {
            CSVHero_hanger _slot = hero.GetAttributeHanger(EHangerAttributeType.slot);
            return _slot != null ? Mathf.Min(_slot.value, area_collider_list.Count) : 0;
        }
    }

    public void Init(GameHero _hero)
    {
        hero = _hero;
        animator = GetComponent<Animator>();
        EventRegister(true);

        RotateAutoGun(hero.AutoGunRotation);
        SetScrewActive(obj_auto_gun, true);
        SetRotateActive(obj_auto_gun, false);
        for (int i = 0; i < hero.EquipList.Count; i++)
        {
            ItemActor _item = hero.EquipList[i];
            int _index = _item.WeaponData.SlotIndex;
            if (_index < 0 || _index >= area_collider_list.Count)
            {
                continue;
            }
            GameObject _weapon = LoadWeapon(_item);
            GameObject _slot = area_collider_list[_index];
            AddToList(_item, _weapon, _slot);
            weapon_dic[_item].Refresh();
            _weapon.transform.localRotation = _item.WeaponData.LocalRotation;
            _weapon.SetActive(true);
            SetScrewActive(_weapon, true);
            SetRotateActive(_weapon, false);
        }
        RefreshSlotActive(true);
        SetSlotImageActive(false);
        SetAni(true);
    }

    private void OnDestroy()
    {
        EventRegister(false);
    }

    private void EventRegister(bool _register)
    {
        if (is_listen == _register)
        {
            return;
        }
        is_listen = _register;
        if (_register)
        {
            Singleton<EventManager>.Instance.RemoveWeaponResult += OnWeaponTakenOff;
            Singleton<EventManager>.Instance.ResolveWeaponResult += OnWeaponTakenOff;
            Singleton<EventManager>.Instance.RemoveAllWeaponResult += OnRemoveAllWeapon;
            Singleton<EventManager>.Instance.RefreshItemAddLv += OnRefreshItem;
            Singleton<EventManager>.Instance.HangarAddLv += OnHangarAddLv;
        }
        else
        {
            Singleton<EventManager>.Instance.RemoveWeaponResult -= OnWeaponTakenOff;
            Singleton<EventManager>.Instance.ResolveWeaponResult -= OnWeaponTakenOff;
            Singleton<EventManager>.Instance.RemoveAllWeaponResult -= OnRemoveAllWeapon;
            Singleton<EventManager>.Instance.RefreshItemAddLv -= OnRefreshItem;
            Singleton<EventManager>.Instance.HangarAddLv -= OnHangarAddLv;
        }
    }

    #region Animation
    public void SetAni(bool _is_play)
    {
        PlayAni(_is_play ? "Idle" : "Stop");
    }

    public void PlayAni(string _name)
    {
        if (animator != null)
        {
            animator.Play(_name);
        }
    }
    #endregion

    #region Weapons
    /// <summary>
    /// The object of a weapon: the one on the plane when the item is installed already, else a new
    /// inactive copy under the weapon parent.
    /// </summary>
    public GameObject LoadWeapon(ItemActor _item)
    {
        STR_WeaponAndSlot _old;
        if (weapon_dic.TryGetValue(_item, out _old))
        {
            return _old.weapon;
        }
        GameObject _weapon = Instantiate(obj_weapon_temp);
        _weapon.name = string.Format("weapon_{0}", _item.ItemData.ItemID);
        _weapon.transform.SetParent(weapon_parent);
        _weapon.transform.localScale = Vector3.one;
        _weapon.transform.localPosition = obj_weapon_temp.transform.localPosition;
        _weapon.transform.localRotation = Quaternion.identity;
        SetWeaponIcon(_weapon, _item);
        SetRotateActive(_weapon, false);
        _weapon.SetActive(false);
        return _weapon;
    }

    /// <summary>
    /// Installs the weapon in the slot: a weapon new to the plane is equipped on the hero, and the
    /// item keeps the slot and the rotation either way.
    /// </summary>
    public void AddWeapon(ItemActor _item, GameObject _weapon, GameObject _slot)
    {
        if (_item == null || _weapon == null || _slot == null)
        {
            return;
        }
        int _index = area_collider_list.IndexOf(_slot);
        if (_index < 0)
        {
            return;
        }
        STR_WeaponAndSlot _entry;
        if (weapon_dic.TryGetValue(_item, out _entry))
        {
            _entry.weapon = _weapon;
            _entry.slot = _slot;
        }
        else
        {
            AddToList(_item, _weapon, _slot);
        }
        Vector3 _pos = _slot.transform.position;
        _weapon.transform.position = new Vector3(_pos.x, _pos.y, _weapon.transform.position.z);
        SetScrewActive(_weapon, true);
        _item.WeaponData.SlotIndex = _index;
        _item.WeaponData.LocalRotation = _weapon.transform.localRotation;
        if (!_item.IsEquip)
        {
            Singleton<CClientSendMessage>.Instance.SendEquipWeapon(_item);
        }
    }

    /// <summary>
    /// Takes off the weapon that sits in the slot, unless it is _item itself.
    /// </summary>
    public void ReplaceWeapon(ItemActor _item, GameObject _slot)
    {
        if (_slot == null)
        {
            return;
        }
        STR_WeaponAndSlot _entry = all_weapon_list.Find(a => a.slot == _slot && a.item != _item);
        if (_entry != null)
        {
            RemoveWeapon(_entry.weapon);
        }
    }

    /// <summary>
    /// Takes the weapon off the plane (the hero unequips it) and destroys its object.
    /// </summary>
    public void RemoveWeapon(GameObject _weapon)
    {
        if (_weapon == null)
        {
            return;
        }
        STR_WeaponAndSlot _entry = all_weapon_list.Find(a => a.weapon == _weapon);
        if (_entry != null)
        {
            RemoveFromList(_entry);
            if (_entry.item.IsEquip)
            {
                Singleton<CClientSendMessage>.Instance.SendRemoveWeapon(_entry.item);
            }
        }
        Destroy(_weapon);
    }

    public ItemActor GetWeaponItem(GameObject _weapon)
    {
        STR_WeaponAndSlot _entry = all_weapon_list.Find(a => a.weapon == _weapon);
        return _entry != null ? _entry.item : null;
    }

    public GameObject GetWeaponSlot(GameObject _weapon)
    {
        STR_WeaponAndSlot _entry = all_weapon_list.Find(a => a.weapon == _weapon);
        return _entry != null ? _entry.slot : null;
    }

    public bool IsEquipWeapon(GameObject _weapon)
    {
        return _weapon != null && all_weapon_list.Exists(a => a.weapon == _weapon);
    }

    public void SaveAutoGunData()
    {
        hero.AutoGunRotation = obj_auto_gun.transform.localRotation;
    }

    public void SaveAllWeaponData()
    {
        for (int i = 0; i < all_weapon_list.Count; i++)
        {
            all_weapon_list[i].item.WeaponData.LocalRotation = all_weapon_list[i].weapon.transform.localRotation;
        }
        SaveAutoGunData();
    }

    public void RotateAutoGun(Quaternion _rotation)
    {
        obj_auto_gun.transform.localRotation = _rotation;
    }

    private void AddToList(ItemActor _item, GameObject _weapon, GameObject _slot)
    {
        STR_WeaponAndSlot _entry = new STR_WeaponAndSlot(_item, _weapon, _slot, weapon_parent);
        all_weapon_list.Add(_entry);
        weapon_dic[_item] = _entry;
    }

    private void RemoveFromList(STR_WeaponAndSlot _entry)
    {
        all_weapon_list.Remove(_entry);
        weapon_dic.Remove(_entry.item);
    }

    private void SetWeaponIcon(GameObject _weapon, ItemActor _item)
    {
        Transform _image = _weapon.transform.Find("image_weapon");
        if (_image != null)
        {
            _image.GetComponent<Image>().sprite = Lib_Item.LoadItemIcon(_item);
        }
    }
    #endregion

    #region Looks
    public void SetScrewActive(GameObject _weapon, bool _active)
    {
        SetChildActive(_weapon, "image_screw", _active);
    }

    /// <summary>
    /// The mark of a weapon that turns with the rotate-all mode.
    /// </summary>
    public void SetRotateActive(GameObject _weapon, bool _active)
    {
        SetChildActive(_weapon, "image_rotate", _active);
    }

    /// <summary>
    /// The slot highlights shown while a weapon is dragged.
    /// </summary>
    public void SetSlotImageActive(bool _active)
    {
        for (int i = 0; i < area_collider_list.Count; i++)
        {
            SetChildActive(area_collider_list[i], "image_slot", _active);
        }
    }

    private void SetChildActive(GameObject _go, string _child, bool _active)
    {
        if (_go == null)
        {
            return;
        }
        Transform _tr = _go.transform.Find(_child);
        if (_tr != null)
        {
            _tr.gameObject.SetActive(_active);
        }
    }
    #endregion

    #region Slots
    /// <summary>
    /// The slots the hangar has opened take weapons (all of them closed when false).
    /// </summary>
    public void RefreshSlotActive(bool _active)
    {
        int _count = SlotCount;
        for (int i = 0; i < area_collider_list.Count; i++)
        {
            area_collider_list[i].SetActive(_active && i < _count);
        }
    }

    /// <summary>
    /// A guide lets only the one slot take the weapon.
    /// </summary>
    public void SelectGuideSlot(int _index)
    {
        for (int i = 0; i < area_collider_list.Count; i++)
        {
            area_collider_list[i].SetActive(i == _index);
        }
    }

    /// <summary>
    /// The weapon that sits in slot _index, or null.
    /// </summary>
    public GameObject GetWeaponPosGuide(int _index)
    {
        if (_index < 0 || _index >= area_collider_list.Count)
        {
            return null;
        }
        STR_WeaponAndSlot _entry = all_weapon_list.Find(a => a.slot == area_collider_list[_index]);
        return _entry != null ? _entry.weapon : null;
    }
    #endregion

    #region Server results
    /// <summary>
    /// A weapon that left the hero elsewhere (sold, resolved, taken off) leaves the plane too.
    /// </summary>
    private void OnWeaponTakenOff(ItemActor _item)
    {
        STR_WeaponAndSlot _entry;
        if (_item == null || !weapon_dic.TryGetValue(_item, out _entry))
        {
            return;
        }
        RemoveFromList(_entry);
        Destroy(_entry.weapon);
    }

    private void OnRemoveAllWeapon(bool _is_success)
    {
        List<STR_WeaponAndSlot> _list = new List<STR_WeaponAndSlot>(all_weapon_list);
        for (int i = 0; i < _list.Count; i++)
        {
            RemoveFromList(_list[i]);
            Destroy(_list[i].weapon);
        }
    }

    /// <summary>
    /// An advanced or innovated weapon is another weapon: its icon changes.
    /// </summary>
    private void OnRefreshItem(ItemActor _item)
    {
        STR_WeaponAndSlot _entry;
        if (_item != null && weapon_dic.TryGetValue(_item, out _entry))
        {
            SetWeaponIcon(_entry.weapon, _item);
        }
    }

    /// <summary>
    /// A new slot level in the hangar opens more slots.
    /// </summary>
    private void OnHangarAddLv(bool _is_success)
    {
        RefreshSlotActive(true);
    }
    #endregion
}
