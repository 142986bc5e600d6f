/// <summary>
/// The full introduction of an item, opened from its info popup: its icon, name and text, and what
/// it does: a weapon's damage and battle power, a gem's attribute.
/// </summary>
public class UIItemIntrouce : SingletonUI<UIItemIntrouce>
{
    /// <summary>
    /// Set by DoStart. Init reads this field directly, not through Mono, so Init must run only
    /// after DoStart has found the mono.
    /// </summary>
    private UIItemIntrouceMono mono;

    public UIItemIntrouce()
    {
        assetName = "UI_ItemIntrouce";
        type = EUIType.None;
        IsMain = true;
        IsNeedMask = true;
        IsNeedMaskClose = true;
        appear_type = EUIAppearType.TransformBig;
    }

    public UIItemIntrouceMono Mono
    {
        get
        {
            if (mono == null)
            {
                mono = GetUIMono<UIItemIntrouceMono>();
            }
            return mono;
        }
    }

    protected override void DoStart()
    {
        mono = GetUIMono<UIItemIntrouceMono>();
        // Without a mono the close button is left unbound.
        if (mono == null)
        {
            return;
        }
        Register(mono.button_close, Close);
    }

    public void Init(ItemActor _item)
    {
        if (_item == null)
        {
            // A null item leaves the window showing whatever it last held.
            return;
        }
        mono.lib_item.Init(_item, false);
        mono.text_name.text = _item.ItemData.Name;
        mono.text_info.text = _item.ItemData.Info;
        // Items that are neither a weapon nor a gem keep this empty string, which clears the
        // previous detail.
        string _detail = string.Empty;
        if (_item.ItemType == EItemType.Weapon)
        {
            _detail = string.Format("{0} {1}", CSVHelper.GetText(ETextType.Text_Damage), _item.WeaponData.GetAttributeValue(EGunAttributeType.damage));
        }
        else if (_item.ItemType == EItemType.Gem)
        {
            // The gem's attribute name followed by its level as a bonus, so a level 3 gem reads as
            // the name then "+3".
            _detail = string.Format("{0} +{1}", CSVHelper.GetText(UIUtility.GetGemText(_item.GemData.GemType)), _item.GemData.Lv);
        }
        mono.text_detail.text = _detail;
    }
}
