using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One endless-mode item of endless_buy.csv (asset 8000019): icon, name, effect, price by its price
/// type (1 gems, 2 free, 3 gold) and whether the player already holds as many as it stacks.
/// </summary>
public class Lib_Endless : MonoBehaviour
{
    public Button button_buy;
    public Image image_icon;
    public Image image_price_icon;
    public Text text_name;
    public Text text_info;
    public Text text_price;
    public Text text_count;
    public GameObject obj_overlay;

    public EEndLessBuyItemType type;

    private CSVEndless_buy data;
    private bool is_register = false;

    /// <summary>
    /// Every item but Luck stops selling once the player holds as many as it stacks.
    /// </summary>
    public bool IsOverLay
    {
        get { return Global.MyPlayer.IsEndlessBattleItemOverLay(type); }
    }

    public void Init(CSVEndless_buy _data)
    {
        data = _data;
        type = (EEndLessBuyItemType)_data.type;
        // Each item's button is named after its type, so that one item can be told from another.
        button_buy.name = "button_buy_" + type;
        // Pooled copies keep their listener, so it is added once per object.
        if (!is_register)
        {
            button_buy.onClick.AddListener(ClickBuy);
            is_register = true;
        }
        text_name.text = _data.name;
        text_info.text = _data.info;
        image_icon.sprite = Singleton<ResourceManager>.Instance.LoadSprite(EAtlasType.BattleCommon, _data.icon);
        switch (_data.price_type)
        {
            case 1:
                image_price_icon.sprite = Singleton<ResourceManager>.Instance.LoadSprite(8020003, "spr_common_money1");
                break;
            case 3:
                image_price_icon.sprite = Singleton<ResourceManager>.Instance.LoadSprite(8020003, "spr_common_money3");
                break;
        }
        image_price_icon.gameObject.SetActive(_data.price_type != 2);
        text_price.text = _data.price.ToString();
        RefreshUI();
    }

    public void RefreshUI()
    {
        if (data == null)
        {
            return;
        }
        EndlessBattleItem _item = Global.MyPlayer.GetEndlessBattleItem(type);
        int _count = _item == null ? 0 : _item.Count;
        text_count.text = string.Format("{0}/{1}", _count, data.overlap);
        text_count.gameObject.SetActive(type != EEndLessBuyItemType.Luck);
        bool _over_lay = type != EEndLessBuyItemType.Luck && IsOverLay;
        obj_overlay.SetActive(_over_lay);
        SetBuyButtonStatus(!_over_lay);
    }

    public void SetBuyButtonStatus(bool _active)
    {
        Singleton<UITool>.Instance.SetButtonActive(button_buy, _active, EAudioClip.ButtonClick);
    }

    void ClickBuy()
    {
        if (data == null || (type != EEndLessBuyItemType.Luck && IsOverLay))
        {
            return;
        }
        Singleton<CClientSendMessage>.Instance.SendBuyEndLessItem(type);
    }
}
