using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One weapon of the equipment list. Its collider carries the tag Item, so the plane's touch tests
/// find it: a tap selects the weapon, a hold or a swipe to the right drags it onto the plane. The
/// screw marks a weapon installed on the plane.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class Lib_Equip : MonoBehaviour
{
    public Lib_Item lib_item;
    public Text text_name;
    public Text text_lv;
    public Text text_power;
    public GameObject obj_screw;
    public GameObject obj_select;

    [HideInInspector]
    public ItemActor item;

    public void Init(ItemActor _item)
    {
        item = _item;
        RefreshUI();
        SetSelect(false);
    }

    public void RefreshUI()
    {
        lib_item.Init(item, false);
        text_name.text = item.ItemData.Name;
        text_lv.text = string.Format("+{0}", item.WeaponData.IntensCount);
        text_power.text = item.WeaponData.BattlePower.ToString();
        SetScrewActive(item.IsEquip);
    }

    public void SetScrewActive(bool _active)
    {
        obj_screw.SetActive(_active);
    }

    public void SetSelect(bool _is_select)
    {
        obj_select.SetActive(_is_select);
    }
}
