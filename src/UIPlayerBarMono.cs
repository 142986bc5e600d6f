using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene references of the player bar.
/// </summary>
public class UIPlayerBarMono : UIMono
{
    public Text text_level;
    public Image image_exp;
    public Text text_money1;
    public Text text_money3;
    public Text text_energy;

    public Button button_add_energy;
    public Button button_add_money3;
    public Button button_add_money1;
}
