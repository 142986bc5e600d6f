using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One good of the shop: its reward, name, price and how many are left to buy; its button sends the
/// purchase. Goods paid in money show the store's price once the store has told it.
/// </summary>
public class Lib_Good : MonoBehaviour
{
    public Lib_Item lib_item;
    public Text text_name;
    public Text text_price;
    public Image image_price_type;
    public Text text_limit;
    public Button button_buy;
    public GameObject obj_sold_out;

    private ShopData data;
    private bool is_listen;

    public ShopData Data
    {
        get { return data; }
    }

    public void Init(ShopData _data)
    {
        if (!is_listen)
        {
            is_listen = true;
            button_buy.onClick.AddListener(ClickBuy);
        }
        RefreshUI(_data);
    }

    public void RefreshUI(ShopData _data)
    {
        data = _data;
        // Named after its good, so each buy button can be told apart and pressed by name.
        button_buy.name = string.Format("button_buy_{0}", _data.ID);
        RefreshUI();
    }

    public void RefreshUI()
    {
        if (data == null)
        {
            return;
        }
        lib_item.Init(ItemActor.Create(data.RewardItemID));
        text_name.text = data.Name;
        if (data.RechagerType == EShopRechagerType.Rmb)
        {
            image_price_type.sprite = Singleton<ResourceManager>.Instance.LoadSprite(EAssetBundleType.uguiSpriteRecharge, "spr_recharge_rmb");
        }
        else
        {
            image_price_type.sprite = Singleton<ResourceManager>.Instance.LoadSprite(EAssetBundleType.uguiSpriteDialog, "spr_common_money1");
        }
        image_price_type.gameObject.SetActive(true);
        text_price.text = data.Price.ToString();
        RefreshPrice();

        // A limit of 0 means the good can be bought any number of times.
        bool _has_limit = data.LimitBuy > 0;
        bool _sold_out = _has_limit && data.BuyCount >= data.LimitBuy;
        text_limit.gameObject.SetActive(_has_limit);
        text_limit.text = string.Format("{0}/{1}", data.LimitBuy - data.BuyCount, data.LimitBuy);
        obj_sold_out.SetActive(_sold_out);
        Singleton<UITool>.Instance.SetButtonActive(button_buy, !_sold_out, EAudioClip.ButtonClick);
    }

    /// <summary>
    /// A good paid in money shows the store's price string in place of the table's price and icon.
    /// </summary>
    public void RefreshPrice()
    {
        if (data == null || data.RechagerType != EShopRechagerType.Rmb)
        {
            return;
        }
        string _price = SingletonMono<LorbeVik.Platform>.Instance.Agent.GoodPrice(data.GoodID);
        if (_price != null)
        {
            text_price.text = _price;
            image_price_type.gameObject.SetActive(false);
        }
    }

    private void ClickBuy()
    {
        if (data == null)
        {
            return;
        }
        Singleton<CClientSendMessage>.Instance.SendBuyGood(data);
    }
}
