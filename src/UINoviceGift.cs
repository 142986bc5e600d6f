/*
 * Shows the novice gift offer as a popup. On start it fetches the view, wires the buy and close
 * buttons, reads the novice gift's ShopData and fills the price, the currency icon and the item
 * slots from the gift item's contents. While the window is open it listens for RefreshGoodPrice,
 * and DoClose removes that listener. The buy button hands the stored ShopData to the client
 * message sender.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UINoviceGift : SingletonUI<UINoviceGift>
{
    private UINoviceGiftMono mono;
    private ShopData data;

    public UINoviceGift()
    {
        assetName = "UI_NoviceGift";
        type = EUIType.NoviceGift;
        IsMain = true;
        IsNeedMask = true;
        appear_type = EUIAppearType.TransformBig;
        IsNeedMaskClose = true;
    }

    /// <summary>
    /// Fetches the view on first use and caches it; DoStart also sets the field directly.
    /// </summary>
    public UINoviceGiftMono Mono
    {
        get
        {
            if (mono == null)
            {
                mono = GetUIMono<UINoviceGiftMono>();
            }
            return mono;
        }
    }

    protected override void DoStart()
    {
        mono = GetUIMono<UINoviceGiftMono>();
        // Without a view, nothing is wired or subscribed.
        if (mono == null)
        {
            return;
        }

        Init();
        // Subscribed after Init, so data is loaded before a price refresh can arrive.
        EventRegister(true);
    }

    protected override void DoUpdate(int _delta_time)
    {

    }

    protected override void DoLateUpdate()
    {

    }

    protected override void DoClose()
    {
        EventRegister(false);
    }

    private void EventRegister(bool _register)
    {
        if (_register)
        {
            Singleton<EventManager>.Instance.RefreshGoodPrice += RefreshPrice;
        }
        else
        {
            Singleton<EventManager>.Instance.RefreshGoodPrice -= RefreshPrice;
        }
    }

    private void RefreshPrice()
    {
        // A non-null platform price string replaces the table price and hides the currency icon.
        string _price = SingletonMono<LorbeVik.Platform>.Instance.Agent.GoodPrice(data.GoodID);
        if (_price != null)
        {
            mono.text_prise.text = _price;
            mono.image_price_type.gameObject.SetActive(false);
        }
    }

    private void Init()
    {
        Register(mono.button_buy, ClickBuy);
        Register(mono.button_close, ClickClose);

        data = Singleton<ShopDataManager>.Instance.NoviceGift;
        if (data == null)
        {
            return;
        }

        // The table price is shown first and is replaced by the platform price when one is
        // available.
        mono.text_prise.text = data.Price.ToString();
        RefreshPrice();
        if (data.RechagerType == EShopRechagerType.Rmb)
        {
            mono.image_price_type.sprite = Singleton<ResourceManager>.Instance.LoadSprite(EAssetBundleType.uguiSpriteRecharge, "spr_recharge_rmb");
        }
        else
        {
            mono.image_price_type.sprite = Singleton<ResourceManager>.Instance.LoadSprite(EAssetBundleType.uguiSpriteDialog, "spr_common_money1");
        }

        // Only gift items fill the slots; otherwise the slots keep their prefab state.
        ItemActor _item_actor = ItemActor.Create(data.RewardItemID);
        if (_item_actor.ItemType != EItemType.Gift)
        {
            return;
        }

        List<GiftRewardData> _gift_list = _item_actor.GiftData.GiftItemList;
        // Each slot takes the gift entry at its index. Slots past the list, or whose reward is
        // null or has no positive amount, are cleared with Init(). Three entries and four slots
        // leave the last slot empty.
        for (int _i = 0; _i < mono.array_item.Length; _i++)
        {
            Lib_Item _item = mono.array_item[_i];
            if (_gift_list.Count > _i)
            {
                RewardData _reward = _gift_list[_i].TransRewardData();
                if (_reward != null && _reward.Num > 0)
                {
                    _item.Init(_reward.Type, _reward.Num, _reward.ItemID);
                }
                else
                {
                    _item.Init();
                }
            }
            else
            {
                _item.Init();
            }
        }
    }

    private void ClickClose()
    {
        Close();
    }

    private void ClickBuy()
    {
        Singleton<CClientSendMessage>.Instance.SendBuyGood(data);
    }
}

public class UINoviceGiftMono : UIMono
{
    public Button button_close;
    public Button button_buy;
    public Text text_prise;
    public Image image_price_type;
    public Text text_reward2_value;
    public Text text_reward3_value;
    public Lib_Item lib_good;
    public Lib_Item[] array_item;
}
