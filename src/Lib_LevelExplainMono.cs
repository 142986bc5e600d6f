/*
 * Holds references to a level-detail panel's UI pieces and remembers where several of its
 * rectangles started, so their layout can be restored later. Awake captures eight sizes and local
 * positions, and Reset writes the same eight values back. Any code that moves or resizes these
 * panels can call Reset to return them to their scene layout. Reset relies on Awake having already
 * stored the values.
 */
using UnityEngine;
using UnityEngine.UI;


public class Lib_LevelExplainMono : MonoBehaviour
{
    public RectTransform panel_info;
    public RectTransform rect_image_bg;


    public RectTransform panel_item;
    public Text text_item;
    public Image image_item_bg;

    public GameObject panel_star;
    public Image[] array_image_star;
    public Image image_new_unlock;

    public Lib_Restrain_Icon lib_restrain_icon;
    public Text text_enemy_force;
    public Text text_cost_enegry;
    public Text text_challenge_num;


    public RectTransform panel_drop;
    public RectTransform panel_first_drop;
    public Lib_Item[] array_first_drop;
    public RectTransform panel_special_drop;
    public Image image_drop_panel_bg;
    public Lib_Item[] array_special_drop;

    public Button button_fight;
    public Button button_mop_up;


    public RectTransform panel_introduce;
    public Transform tr_group_tactics;
    public Text text_introduce;
    public Text text_mop_up_card;
    public Button button_tactics_adjust;
    public Button button_close;
    public Lib_Level_Tactics[] array_lib_tactics;
    public Image image_boss_bg;

    public Text text_frist_drop;
    public Text text_level_drop;
    public Text text_Recommended_Strategy;
    public Text text_pay_energy;

    /// <summary>
    /// Layout snapshot taken in Awake; each field pairs with one serialized panel above and is
    /// written back by Reset.
    /// </summary>
    private Vector2 image_drop_panel_bg_start_size;
    private Vector3 image_drop_panel_bg_start_pos;
    private Vector3 panel_info_start_pos;
    private Vector3 panel_special_drop_start_pos;
    private Vector2 rect_image_bg_start_size;
    private Vector3 panel_item_start_pos;
    private Vector3 panel_drop_start_pos;
    private Vector3 panel_introduce_start_pos;

    /// <summary>
    /// Awake runs once when the component loads, before any caller can move the panels, so the
    /// stored values are the layout as built in the scene.
    /// </summary>
    private void Awake()
    {
        // The drop panel background is held as an Image, so its RectTransform is fetched to read
        // both size and position, since either may be changed.
        image_drop_panel_bg_start_size = image_drop_panel_bg.GetComponent<RectTransform>().sizeDelta;
        image_drop_panel_bg_start_pos = image_drop_panel_bg.GetComponent<RectTransform>().localPosition;
        panel_info_start_pos = panel_info.localPosition;
        panel_special_drop_start_pos = panel_special_drop.localPosition;
        rect_image_bg_start_size = rect_image_bg.sizeDelta;
        panel_item_start_pos = panel_item.localPosition;
        panel_drop_start_pos = panel_drop.localPosition;
        panel_introduce_start_pos = panel_introduce.localPosition;
    }

    /// <summary>
    /// Restores exactly the values captured in Awake, in the same set, so a resized background and
    /// shifted panels all return together.
    /// </summary>
    public void Reset()
    {
        image_drop_panel_bg.GetComponent<RectTransform>().sizeDelta = image_drop_panel_bg_start_size;
        image_drop_panel_bg.GetComponent<RectTransform>().localPosition = image_drop_panel_bg_start_pos;
        panel_info.localPosition = panel_info_start_pos;
        panel_special_drop.localPosition = panel_special_drop_start_pos;
        rect_image_bg.sizeDelta = rect_image_bg_start_size;
        panel_item.localPosition = panel_item_start_pos;
        panel_drop.localPosition = panel_drop_start_pos;
        panel_introduce.localPosition = panel_introduce_start_pos;
    }
}
