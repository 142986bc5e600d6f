using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One gem pack of recharge.csv: the gems it gives (a pack already bought gives its `send` amount in
/// place of `get`, plus dsp1 either way), its texts and its price; the button asks the store to pay
/// for it.
/// </summary>
public class Lib_Recharge : MonoBehaviour
{
    public Image image_icon;
    public Text text_name;
    public Text text_get;
    public Text text_dsp;
    public Text text_price;
    public Button button_buy;

    private CSVRecharge data;
    private bool is_listen;

    public void Init(CSVRecharge _data)
    {
        data = _data;
        // Named after its pack, so each pay button can be told apart and pressed by name.
        button_buy.name = string.Format("button_pay_{0}", _data.id);
        if (!is_listen)
        {
            is_listen = true;
            button_buy.onClick.AddListener(ClickBuy);
        }
        RefreshUI();
    }

    public void RefreshUI()
    {
        image_icon.sprite = Singleton<ResourceManager>.Instance.LoadSprite(EAssetBundleType.uguiSpriteRecharge, data.icon);
        text_name.text = string.Format(data.name ?? string.Empty, data.name_arg1);
        int _get = (Global.MyPlayer.HasRecharged(data.id) ? data.send : data.get) + data.dsp1;
        text_get.text = _get.ToString();
        text_dsp.text = string.Format(data.dsp2 ?? string.Empty, data.dsp2_arg1);
        RefreshPrice();
    }

    /// <summary>
    /// The store's price once it has told it, else the table's.
    /// </summary>
    public void RefreshPrice()
    {
        string _price = SingletonMono<LorbeVik.Platform>.Instance.Agent.GoodPrice(data.good_id.ToString());
        text_price.text = _price ?? data.cost.ToString();
    }

    /// <summary>
    /// The gems come only when the store's paid reply arrives (CClientSendMessage.OnRechargeResult).
    /// </summary>
    private void ClickBuy()
    {
        SingletonMono<LorbeVik.Platform>.Instance.Agent.Pay(data.good_id.ToString());
    }
}
