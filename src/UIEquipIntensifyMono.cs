using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The intensify panel of the equipment window: one more intensify for gold, innovation, and the
/// advance panel with the stuff advancing takes.
/// </summary>
public class UIEquipIntensifyMono : MonoBehaviour
{
    public Text text_count;
    public Text text_damage_before;
    public Text text_damage_after;
    public Text text_cost;
    public Button button_intensify;
    public Button button_innovate;
    public Button button_advanced;
    public Button button_close;

    public GameObject panel_advanced;
    public Lib_Item[] array_stuff;
    public Button button_advanced_confirm;
    public Button button_advanced_close;
}
