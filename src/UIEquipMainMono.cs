using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene references of the equipment window: the weapon list (cells copied from obj_equip_temp), its
/// gun-type filter, and the selected weapon's panel with its attributes (firerate, projectiles,
/// range, special, personal), their explanations (panel_explain: text_explain_01..06, 01 for
/// damage), gems, intensify panel and preview.
/// </summary>
public class UIEquipMainMono : UIMono
{
    public Button button_close;
    public Button button_sort;
    public Text text_sort;
    public ScrollRect scroll_equip;
    public RectTransform rect_equip_content;
    public GameObject obj_equip_temp;

    public GameObject panel_weapon;
    public Text text_weapon_name;
    public Text text_weapon_lv;
    public Text text_power;
    public Text text_power_add;
    public Text text_damage;
    public Transform[] attribute_array;
    public Button button_panel_attribute;
    public GameObject panel_explain;
    public Transform panel_preview;
    public Button button_intensify;
    public Button button_resolve;
    public Button button_sell;

    public UIEquipInlayGemMono inlay_gem_mono;
    public UIEquipIntensifyMono intensify_mono;
}
