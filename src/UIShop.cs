/*
 * Runs the shop window. It has two tab panels, secret shop and gift, each with a scroll background
 * filled at start with one Lib_Good per ShopData, plus a single overlap gift slot above them. Init
 * records the backgrounds' starting sizes, builds both item lists, opens the gift tab and lays out
 * the overlap slot. Switching tabs hides the old panel, highlights the new button and lays that
 * panel's items out again, two per row, with a pop-up tween. Purchase and price events, subscribed
 * while the window is open, refresh the matching item or the overlap slot.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class UIShop : SingletonUI<UIShop>
{
    /// <summary>
    /// Tab button and panel now shown; SwitchPanel updates both, and the click handlers compare
    /// against cur_panel to skip reselecting.
    /// </summary>
    public Button current_select_btn = null;
    public GameObject cur_panel = null;
    /// <summary>
    /// Scroll background sizes taken before any resizing; RefreshPanel grows a background from this
    /// baseline.
    /// </summary>
    private Vector2 secret_bg_start_size;
    private Vector2 gift_bg_start_size;
    private List<Lib_Good> secret_good_list;
    private List<Lib_Good> gift_good_list;
    /// <summary>
    /// Height of one row of goods, in the same units as the backgrounds' sizeDelta.
    /// </summary>
    private int cell_heigh = 138;
    private UIShopMono mono;

    public UIShop()
    {
        assetName = "UI_Shop";
        type = EUIType.Shop;
        IsMain = true;
        IsNeedMask = true;
        appear_type = EUIAppearType.TransformBig;
        IsNeedMaskClose = true;
    }

    /// <summary>
    /// Fetches the view on first use and caches it; DoStart also sets the field directly.
    /// </summary>
    public UIShopMono Mono
    {
        get
        {
            if (mono == null)
            {
                mono = GetUIMono<UIShopMono>();
            }
            return mono;
        }
    }

    protected override void DoStart()
    {
        mono = GetUIMono<UIShopMono>();
        if (mono == null)
        {
            return;
        }

        Init();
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
            // Both handlers are added here and removed in DoClose, so they are active only while
            // the window is open.
            Singleton<EventManager>.Instance.BuyGoodSuccess += BuyResult;
            Singleton<EventManager>.Instance.RefreshGoodPrice += OnRefreshGoodPrice;
        }
        else
        {
            Singleton<EventManager>.Instance.BuyGoodSuccess -= BuyResult;
            Singleton<EventManager>.Instance.RefreshGoodPrice -= OnRefreshGoodPrice;
        }
    }

    private void OnRefreshGoodPrice()
    {
        mono.lib_overlap_gift.RefreshPrice();

        for (int _i = 0; _i < secret_good_list.Count; _i++)
        {
            secret_good_list[_i].RefreshPrice();
        }
    }

    private void Init()
    {
        // Sizes are captured before any tab opens, since opening a tab may enlarge its background.
        secret_bg_start_size = mono.image_secret_scroll_bg.rectTransform.sizeDelta;
        gift_bg_start_size = mono.image_gift_scroll_bg.rectTransform.sizeDelta;
        secret_good_list = InitLibGood(mono.image_secret_scroll_bg, Singleton<ShopDataManager>.Instance.SecretShopList);
        gift_good_list = InitLibGood(mono.image_gift_scroll_bg, Singleton<ShopDataManager>.Instance.GiftList);
        // Opens the gift tab first; cur_panel is still null here, so the switch runs.
        ClickGift();
        RefreshOverlapGift();
        Register(mono.button_secret_shop, ClickSecretShop);
        Register(mono.button_gift, ClickGift);
        Register(mono.button_close, ClickClose);
        Register(mono.button_restore, ClickRestore);

        // English text gets a wider restore button, 200 across.
        if (Singleton<LanguageManager>.Instance.Language == ELanguageType.English)
        {
            RectTransform _rt = mono.button_restore.GetComponent<RectTransform>();
            Vector2 _size = _rt.sizeDelta;
            _size.x = 200;
            _rt.sizeDelta = _size;
        }
    }

    /// <summary>
    /// Each tab button must have children named image_normal_bg and image_highLight_bg. The old
    /// button goes back to normal and the new one shows the highlight.
    /// </summary>
    private void SwitchPanel(GameObject _panel, Button _btn)
    {
        if (cur_panel != null)
        {
            cur_panel.SetActive(false);
        }
        cur_panel = _panel;
        cur_panel.SetActive(true);

        if (current_select_btn != null)
        {
            current_select_btn.transform.FindChild("image_normal_bg").gameObject.SetActive(true);
            current_select_btn.transform.FindChild("image_highLight_bg").gameObject.SetActive(false);
        }
        current_select_btn = _btn;
        current_select_btn.transform.FindChild("image_normal_bg").gameObject.SetActive(false);
        current_select_btn.transform.FindChild("image_highLight_bg").gameObject.SetActive(true);
    }


    private void RefreshShop()
    {
        // With the overlap slot showing, the content sits at the origin on a 1219 by 700
        // background. Without it, the content moves up 70 and the background shrinks to 550 tall.
        bool _special = mono.lib_overlap_gift.gameObject.activeSelf;
        mono.panel_content.GetComponent<RectTransform>().anchoredPosition = _special ? Vector2.zero : new Vector2(0, 70);
        mono.rect_bg.sizeDelta = _special ? new Vector2(1219, 700) : new Vector2(1219, 550);
    }

    private void RefreshOverlapGift()
    {
        // Leaves the slot untouched when there are no overlap goods or no near special gift.
        if (Singleton<ShopDataManager>.Instance.OverlapGoodList.Count == 0)
            return;

        ShopData _data = Singleton<ShopDataManager>.Instance.GetNearSpecialGift(true);
        if (_data == null)
        {
            return;
        }

        mono.lib_overlap_gift.gameObject.SetActive(_data.BuyCount < _data.LimitBuy);
        mono.lib_overlap_gift.gameObject.SetActive(false); //还没出奇迹功能，就先法藏
        mono.lib_overlap_gift.Init(_data);
        RefreshShop();
    }

    /// <summary>
    /// Looks for the bought ShopData among the secret items, then the gift items, and stops at the
    /// first match; IsThisLibGood refreshes that match.
    /// </summary>
    private void BuyResult(ShopData _data)
    {
        for (int _i = 0; _i < secret_good_list.Count; _i++)
        {
            if (IsThisLibGood(_data, secret_good_list[_i]))
            {
                return;
            }
        }

        for (int _i = 0; _i < gift_good_list.Count; _i++)
        {
            if (IsThisLibGood(_data, gift_good_list[_i]))
            {
                return;
            }
        }

        // No item matched, so the overlap slot is refreshed with the next special gift, or with
        // the bought data when none is returned.
        ShopData _new_data = Singleton<ShopDataManager>.Instance.GetNearSpecialGift(false);
        if (_new_data == null)
        {
            _new_data = _data;
        }
        mono.lib_overlap_gift.RefreshUI(_new_data);
        mono.lib_overlap_gift.gameObject.SetActive(_new_data.BuyCount < _new_data.LimitBuy);
        mono.lib_overlap_gift.gameObject.SetActive(false); //还没出奇迹功能，就先法藏
        RefreshShop();
    }

    /// <summary>
    /// Matches with == against the item's Data; an overflow good rebuilds the overlap slot instead
    /// of refreshing the item.
    /// </summary>
    private bool IsThisLibGood(ShopData _data, Lib_Good _good)
    {
        if (_data == _good.Data)
        {
            if (_data.GoodType == EShopGoodType.OverflowGood)
            {
                RefreshOverlapGift();
            }
            else
            {
                _good.RefreshUI(_data);
            }
            return true;
        }

        return false;
    }

    private void ClickSecretShop()
    {
        // Reselecting the open tab does nothing, so its items are not laid out or tweened again.
        if (cur_panel == mono.panel_secret_shop)
        {
            return;
        }
        SwitchPanel(mono.panel_secret_shop, mono.button_secret_shop);
        RefreshPanel(secret_good_list, mono.image_secret_scroll_bg, secret_bg_start_size);
    }

    private void ClickGift()
    {
        if (cur_panel == mono.panel_gift)
        {
            return;
        }
        SwitchPanel(mono.panel_gift, mono.button_gift);
        RefreshPanel(gift_good_list, mono.image_gift_scroll_bg, gift_bg_start_size);
    }

    public void ClickRestore()
    {
        SingletonMono<LorbeVik.Platform>.Instance.Agent.RestorePurchase();
    }

    private void ClickClose()
    {
        Close();
    }

    /// <summary>
    /// Returns null, not an empty list, when there is no data; RefreshPanel returns early on null.
    /// </summary>
    private List<Lib_Good> InitLibGood(Image _parent, List<ShopData> _list)
    {
        List<Lib_Good> _good_list = new List<Lib_Good>();

        if (_list == null)
            return null;

        for (int _i = 0; _i < _list.Count; _i++)
        {
            // One prefab instance per ShopData, parented under the scroll background with its
            // scale reset to one.
            GameObject _obj = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate(EAssetBundleType.uiLib_Good);
            _obj.transform.SetParent(_parent.transform);
            _obj.transform.localScale = Vector3.one;
            Lib_Good _good = _obj.GetComponent<Lib_Good>();
            _good.Init(_list[_i]);
            _good_list.Add(_good);
        }

        return _good_list;
    }

    private void RefreshPanel(List<Lib_Good> _lib_list, Image _scroll_bg, Vector2 _start_size, bool _needTween = true)
    {
        if (_lib_list == null)
            return;

        // Two goods a row, a last odd one on a row of its own: 5 goods give 3 rows, 414 high.
        float _total_high = cell_heigh * ((_lib_list.Count + 1) / 2);
        // When the rows need more height than the starting size, the background grows and moves
        // down by half the excess: a start height of 300 and 414 of rows give an offset of -57.
        if (_total_high > _start_size.y)
        {
            _scroll_bg.GetComponent<RectTransform>().sizeDelta = new Vector2(_start_size.x, _total_high);
            _scroll_bg.transform.localPosition = new Vector3(0, -((_total_high - _start_size.y) / 2), 0);
        }
        else
        {
            // Shorter content keeps the starting height, and the items start from the top of it.
            _total_high = _start_size.y;
        }
        // Centre of the first row is half the height less half a row: 414 / 2 - 69 = 138.
        Vector3 _start_pos = new Vector3(0f, _total_high / 2 - cell_heigh / 2, 0f);

        System.Action _ac = () =>
        {
            CheckUIAniCallBack(UIBase.EN_UIANIWhen.ui_menu_content_show);
        };

        for (int _i = 0; _i < _lib_list.Count; _i++)
        {
            Lib_Good _lib_good = _lib_list[_i];


            float _x_pos = 0;
            // Even indexes go left and odd ones right, and every two items drop one row: index 4
            // sits at x -290, y 138 - 2 * 138 = -138.
            if (_i % 2 == 0)
            {
                _x_pos = -290;
            }
            else
            {
                _x_pos = 290;
            }
            _lib_good.transform.localPosition = new Vector3(_x_pos, _start_pos.y - (_i / 2) * cell_heigh, 0);
            // Each item redraws on every tab switch.
            _lib_good.RefreshUI();
            if (_needTween)
            {
                // The item at index 4, or the last one of a shorter list, carries the content-shown
                // callback.
                UIUtility.TweenScrollItem(EUIAppearType.PopUp, _lib_good.GetComponent<RectTransform>(), _i / 2, 5, 0f, 0.25f, 2f, 0.05f, _i == Mathf.Min(4, _lib_list.Count - 1) ? _ac : null);
            }
        }
    }
}
