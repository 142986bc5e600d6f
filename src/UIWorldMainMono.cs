using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene references of the world screen. The buttons sit on three panels that slide away while a full
/// screen window is open; the achievement, shop and community buttons carry an image_red_point child.
/// </summary>
public class UIWorldMainMono : UIMono
{
    public Transform panel_left;
    public Transform panel_right;
    public Transform panel_bottom;

    public Button button_battle;
    public Button button_endless;
    public Button button_pack;
    public Button button_weapon;
    public Button button_tech_lab;
    public Button button_handbook;
    public Button button_achievement;
    public Button button_rotate_all_gun;
    public Button button_shop;
    public Button button_ktplay;
    public Button button_music;
    public Button button_sound;

    /// <summary>
    /// Shown while all the plane's weapons turn together.
    /// </summary>
    public GameObject obj_rotate_all_gun_on;
}
