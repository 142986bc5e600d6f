using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The detail panel of the pack: the selected stack's item, text and count, and what can be done with
/// it: a gift or a stuff is used, a gem is compounded three into one of the next grade, and anything
/// with a price is sold.
/// </summary>
public class Lib_Pack_ItemIntroduce : MonoBehaviour
{
    /// <summary>
    /// Gems compound three of a kind into one.
    /// </summary>
    private const int Compound_Need_Num = 3;

    public GameObject obj_content;
    public Lib_Item lib_item;
    public Text text_name;
    public Text text_info;
    public Text text_count;
    public Text text_price;
    public GameObject panel_gem;
    public Text text_gem_has_num;
    public Text text_gem_synthetic_num;
    public Button button_use;
    public Button button_sell;
    public Button button_compound;

    private List<ItemActor> item_actor_list;

    public void Init()
    {
        button_use.onClick.AddListener(ClickUse);
        button_sell.onClick.AddListener(ClickSell);
        button_compound.onClick.AddListener(ClickCompound);
        Refresh(null);
    }

    public void Refresh(List<ItemActor> _item_actor_list)
    {
        item_actor_list = _item_actor_list;
        ItemActor _item = Item;
        obj_content.SetActive(_item != null);
        if (_item == null)
        {
            return;
        }
        int _count = Count;
        lib_item.Init(_item, false);
        text_name.text = _item.ItemData.Name;
        text_info.text = _item.ItemData.Info;
        text_count.text = _count.ToString();
        text_price.text = _item.ItemData.PriceSell.ToString();

        bool _is_gem = _item.ItemType == EItemType.Gem;
        panel_gem.SetActive(_is_gem);
        if (_is_gem)
        {
            text_gem_has_num.text = _count.ToString();
            text_gem_synthetic_num.text = (_count / Compound_Need_Num).ToString();
        }
        button_compound.gameObject.SetActive(_is_gem && _item.GemData.CompoundGemID > 0);
        button_use.gameObject.SetActive(_item.ItemType == EItemType.Gift || _item.ItemType == EItemType.Stuff);
        button_sell.gameObject.SetActive(_item.ItemData.PriceSell > 0);
    }

    private ItemActor Item
    {
        get
        {
            if (item_actor_list == null || item_actor_list.Count == 0)
            {
                return null;
            }
            return item_actor_list[0];
        }
    }

    private int Count
    {
        get
        {
            int _count = 0;
            for (int i = 0; i < item_actor_list.Count; i++)
            {
                _count += item_actor_list[i].Count;
            }
            return _count;
        }
    }

    private void ClickUse()
    {
        ItemActor _item = Item;
        if (_item == null)
        {
            return;
        }
        if (_item.ItemType == EItemType.Gift)
        {
            Singleton<CClientSendMessage>.Instance.SendUseGift(_item.ItemData.ItemID, 1);
        }
        else if (_item.ItemType == EItemType.Stuff)
        {
            Singleton<CClientSendMessage>.Instance.SendUseStuff(_item.ItemData.ItemID, 1);
        }
    }

    private void ClickSell()
    {
        ItemActor _item = Item;
        if (_item == null)
        {
            return;
        }
        Singleton<MessageManager>.Instance.AddTwiceConfirm(CSVHelper.GetText(ETextType.Text_Is_Sell_Item, _item.ItemData.Name, _item.ItemData.PriceSell), () =>
        {
            Singleton<CClientSendMessage>.Instance.SendSellItem(_item);
        });
    }

    /// <summary>
    /// Every three of the gems make one of the next grade; with fewer than three the server refuses.
    /// </summary>
    private void ClickCompound()
    {
        ItemActor _item = Item;
        if (_item == null)
        {
            return;
        }
        Singleton<CClientSendMessage>.Instance.SendCompoundSameGem(_item.ItemData.ItemID, Count);
    }
}
