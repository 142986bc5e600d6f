using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene references of the handbook: the list (cells copied from obj_gun_temp, each a button with
/// image_icon, text_name and obj_select) and its page buttons share one panel; the detail panel shows
/// the chosen weapon.
/// </summary>
public class UIHandbookMono : UIMono
{
    public Button button_close;
    public Button button_up;
    public Button button_down;
    public RectTransform rect_gun_content;
    public GameObject obj_gun_temp;

    public GameObject panel_detail;
    public Text text_name;
    public Image image_gun;
    public Text text_damage;
    public Text text_aoe;
    public Text text_range;
    public Text text_fire_rate;
    public Text text_targeting;
    public Text text_feature;
    public Text text_damage_dec;
    public Text text_fire_rate_dec;
    public Text text_projectiles_dec;
    public Text text_range_dec;
    public Text text_special_dec;
    public Text text_personal_dec;
}
