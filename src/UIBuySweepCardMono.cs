/*
 * Holds the buttons and texts that UIBuySweepCard wires up and fills.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBuySweepCardMono : UIMono
{
    public Button button_confirm;
    public Button button_cancel;
    public Button button_close;
    public Text text_price;

    public Text text_detail;
    public Text text_detail2;
}
