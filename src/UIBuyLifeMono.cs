using UnityEngine.UI;

/// <summary>
/// Scene references of the revive offer.
/// </summary>
public class UIBuyLifeMono : UIMono
{
    public Button button_buy;
    public Button button_watch_ad;
    public Button button_close;
    public Text text_cost;
}
