using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One item or reward icon: its icon, grade frame and count. An empty Init clears it. A tap opens the
/// item's info popup when the item was set with info allowed.
/// </summary>
[RequireComponent(typeof(Button))]
public class Lib_Item : MonoBehaviour
{
    public Image image_icon;
    public Image image_grade;
    public Text text_num;

    private ItemActor item;
    private bool is_show_info;
    private bool is_listen;

    /// <summary>
    /// An empty slot.
    /// </summary>
    public void Init()
    {
        Listen();
        item = null;
        is_show_info = false;
        image_icon.gameObject.SetActive(false);
        image_grade.gameObject.SetActive(false);
        text_num.gameObject.SetActive(false);
    }

    public void Init(ItemActor _item, bool _is_show_info = true)
    {
        if (_item == null)
        {
            Init();
            return;
        }
        Listen();
        item = _item;
        is_show_info = _is_show_info;
        SetIcon(LoadItemIcon(_item), (int)_item.ItemData.Grade);
        SetNum(_item.Count);
    }

    public void Init(RewardData _reward, bool _is_show_info = true)
    {
        if (_reward == null)
        {
            Init();
            return;
        }
        Init(_reward.Type, _reward.Num, _reward.ItemID, _is_show_info);
    }

    /// <summary>
    /// A reward: gems, gold, energy and experience show their own icon; an item shows the item of
    /// _item_id.
    /// </summary>
    public void Init(ERewardType _type, int _num, int _item_id, bool _is_show_info = true)
    {
        if (_type == ERewardType.Item)
        {
            ItemActor _item = ItemActor.Create(_item_id);
            if (_item == null)
            {
                Init();
                return;
            }
            Init(_item, _is_show_info);
            SetNum(_num);
            return;
        }
        Listen();
        item = null;
        is_show_info = false;
        SetIcon(Singleton<ResourceManager>.Instance.LoadSprite(EAssetBundleType.uguiSpriteDialog, GetRewardSpriteName(_type)), 0);
        SetNum(_num);
    }

    /// <summary>
    /// Grows the icon from nothing after _delay seconds; _start runs when it starts growing and _over
    /// when it is full size.
    /// </summary>
    public void OpenTween(float _delay, Action _start, Action _over)
    {
        transform.localScale = Vector3.zero;
        Global.DelayToDo(_delay, () =>
        {
            if (this == null)
            {
                return;
            }
            Utility.DoAction(_start);
            UIUtility.TweenScale(transform, Vector3.zero, Vector3.one, 0.25f, 0f, _over);
        });
    }

    public static Sprite LoadItemIcon(ItemActor _item)
    {
        return Singleton<ResourceManager>.Instance.LoadSprite("Sprite/Item", _item.ItemData.Icon);
    }

    public static string GetRewardSpriteName(ERewardType _type)
    {
        switch (_type)
        {
            case ERewardType.Money1:
                return "spr_common_money1";
            case ERewardType.Money3:
                return "spr_common_money3";
            case ERewardType.Energy:
                return "spr_common_energy";
            case ERewardType.Exp:
                return "spr_common_exp";
        }
        return string.Empty;
    }

    private void SetIcon(Sprite _sprite, int _grade)
    {
        image_icon.gameObject.SetActive(true);
        image_icon.sprite = _sprite;
        image_grade.gameObject.SetActive(true);
        image_grade.sprite = Singleton<ResourceManager>.Instance.LoadSprite(EAssetBundleType.uguiSpriteDialog, string.Format("spr_common_grade_{0}", _grade));
    }

    /// <summary>
    /// A single one shows no count.
    /// </summary>
    private void SetNum(int _num)
    {
        text_num.gameObject.SetActive(_num > 1);
        text_num.text = string.Format("x{0}", _num);
    }

    private void Listen()
    {
        if (is_listen)
        {
            return;
        }
        is_listen = true;
        GetComponent<Button>().onClick.AddListener(ClickItem);
    }

    private void ClickItem()
    {
        if (item == null || !is_show_info)
        {
            return;
        }
        Singleton<UIHandler>.Instance.CreateUI<UIItemInfo, UIItemInfoMono>(EUIDepth.MainFront);
        SingletonUI<UIItemInfo>.Instance.Init(item, transform.position);
    }
}
