/*
 * Lists the player's weapons as cells cloned from a hidden template in a scroll view, filtered by
 * gun type and sorted, and shows the selected weapon's panel with its attribute, gem, intensify
 * and advance sub-panels plus a fire preview. Buttons only send requests. Results arrive through
 * EventManager handlers that are hooked in DoStart and unhooked in DoClose; they rebuild or
 * refresh the list and replay the power change. The selected weapon lives in select_item, which
 * outlives list rebuilds, while its cell in select_equip is found again after each rebuild.
 * DoUpdate watches the content position each frame to report scrolling through IsDrag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The equipment window beside the plane: the list of owned weapons (drag one onto the plane to
/// install it, tap one to select it) and the selected weapon's panel: attributes and their
/// explanations, gems to inlay or take out, intensify, innovate and advance, resolve and sell, with
/// a preview of its fire. Every action goes through CClientSendMessage; the results come back through
/// EventManager.
/// </summary>
public class UIEquipMain : SingletonUI<UIEquipMain>
{
    /// <summary>
    /// This is the height of one weapon cell. The content height is the cell count times this
    /// value, and cell i is centred at -130 × (i + 0.5), so the third cell (i = 2) sits at -325.
    /// </summary>
    private const float Cell_Height = 130f;
    /// <summary>
    /// Only the first cells are tweened in; the rest are out of sight.
    /// </summary>
    private const int Tween_Max_Index = 5;

    /// <summary>
    /// The attributes of attribute_array, in order; their explanations are text_explain_02..06.
    /// </summary>
    private static readonly EGunAttributeType[] Attribute_Types = new EGunAttributeType[]
    {
        EGunAttributeType.firerate,
        EGunAttributeType.projectiles,
        EGunAttributeType.range,
        EGunAttributeType.special,
        EGunAttributeType.personal,
    };

    private UIEquipMainMono mono;
    /// <summary>
    /// These are the cells currently built, in GetSortWeaponList order. RefreshEquipList compares
    /// them item by item to choose between a rebuild and an in-place refresh.
    /// </summary>
    private List<Lib_Equip> equip_list = new List<Lib_Equip>();
    /// <summary>
    /// This is the selected cell. Its object is destroyed on a rebuild, so RefreshEquipList resets
    /// this field and then picks the new cell whose item matches select_item.
    /// </summary>
    private Lib_Equip select_equip;
    /// <summary>
    /// This is the selected weapon, which is kept across rebuilds. Null means no weapon panel is
    /// open, and the weapon action handlers return early on null.
    /// </summary>
    private ItemActor select_item;
    /// <summary>
    /// This holds the battle power last written to the panel, so PlayNumberEffect can work out how
    /// much a change added.
    /// </summary>
    private int shown_power;

    /// <summary>
    /// A guide puts the weapons of this item id at the head of the list (0: none).
    /// </summary>
    private int guide_first_item_id;
    /// <summary>
    /// 0 lists every weapon, i lists the gun type filter_types[i - 1].
    /// </summary>
    private int filter_index;
    /// <summary>
    /// Init fills this list in enum order. Entry i here is popup entry i + 1, because entry 0 is
    /// the all filter.
    /// </summary>
    private List<EGunType> filter_types = new List<EGunType>();

    private bool is_drag;
    /// <summary>
    /// This holds the previous frame's content position. Init seeds it, so the first DoUpdate does
    /// not report a drag.
    /// </summary>
    private Vector2 last_content_pos;

    public UIEquipMain()
    {
        assetName = "UI_EquipMain";
        type = EUIType.None;
        IsMain = true;
        appear_type = EUIAppearType.PopRight;
    }

    /// <summary>
    /// The widgets are bound lazily, so other code can reach them even before DoStart has run.
    /// </summary>
    public UIEquipMainMono Mono
    {
        get
        {
            if (mono == null)
            {
                mono = GetUIMono<UIEquipMainMono>();
            }
            return mono;
        }
    }

    /// <summary>
    /// True while the list is being scrolled.
    /// </summary>
    public bool IsDrag
    {
        get { return is_drag; }
    }

    /// <summary>
    /// True while a panel over the selected weapon is open (explanations, intensify, gem choice); the
    /// weapons on the plane stay put meanwhile.
    /// </summary>
    public bool IsOpenChildPanel
    {
        get
        {
            return mono.panel_explain.activeSelf || mono.intensify_mono.gameObject.activeSelf || SingletonUI<UIGemPopup>.Instance != null;
        }
    }

    protected override void DoStart()
    {
        mono = GetUIMono<UIEquipMainMono>();
        if (mono == null)
        {
            return;
        }
        // Init comes before EventRegister, so the list is first built with the tween before any
        // result event can refresh it.
        Init();
        EventRegister(true);
        if (SingletonUI<UIPlane>.Instance != null)
        {
            SingletonUI<UIPlane>.Instance.SetPlanePos(true);
            // The plane draws over this window, so weapons dragged from the list show over it.
            SingletonUI<UIPlane>.Instance.AdjustDepth();
        }
        Singleton<EventManager>.Instance.NotifyOpenEquipMainPanel(true);
    }

    protected override void DoUpdate(int _delta_time)
    {
        // Any movement of the content since the last frame, whether by finger or by scroll
        // inertia, sets is_drag for that frame only. A still frame clears it again.
        Vector2 _pos = mono.rect_equip_content.anchoredPosition;
        is_drag = _pos != last_content_pos;
        last_content_pos = _pos;
    }

    protected override void DoClose()
    {
        EventRegister(false);
        // This tears down what SelectWeapon and ClickGemSlot may have opened: the fire preview and
        // the gem popup.
        Singleton<FlyEmitterPreviewManager>.Instance.StopPreview();
        if (SingletonUI<UIGemPopup>.Instance != null)
        {
            SingletonUI<UIGemPopup>.Instance.Close();
        }
        if (SingletonUI<UIPlane>.Instance != null)
        {
            // This undoes the plane move made in DoStart.
            SingletonUI<UIPlane>.Instance.SetPlanePos(false);
        }
        Singleton<EventManager>.Instance.NotifyOpenEquipMainPanel(false);
        if (SingletonUI<UIWorldMain>.Instance != null)
        {
            SingletonUI<UIWorldMain>.Instance.TweenPanels(true);
        }
    }

    /// <summary>
    /// This is called with true in DoStart and with false in DoClose. Each += has its matching -=,
    /// so both branches must change together when an event is added.
    /// </summary>
    private void EventRegister(bool _register)
    {
        if (_register)
        {
            Singleton<EventManager>.Instance.RefreshEquipPanel += OnRefreshEquipPanel;
            Singleton<EventManager>.Instance.RemoveAllWeaponResult += OnRemoveAllWeapon;
            Singleton<EventManager>.Instance.SellWeaponResult += OnSellWeapon;
            Singleton<EventManager>.Instance.ResolveWeaponResult += OnResolveWeapon;
            Singleton<EventManager>.Instance.RefreshItemAddLv += OnRefreshItemAddLv;
            Singleton<EventManager>.Instance.RefreshGemInfo += OnRefreshGemInfo;
        }
        else
        {
            Singleton<EventManager>.Instance.RefreshEquipPanel -= OnRefreshEquipPanel;
            Singleton<EventManager>.Instance.RemoveAllWeaponResult -= OnRemoveAllWeapon;
            Singleton<EventManager>.Instance.SellWeaponResult -= OnSellWeapon;
            Singleton<EventManager>.Instance.ResolveWeaponResult -= OnResolveWeapon;
            Singleton<EventManager>.Instance.RefreshItemAddLv -= OnRefreshItemAddLv;
            Singleton<EventManager>.Instance.RefreshGemInfo -= OnRefreshGemInfo;
        }
    }

    private void Init()
    {
        Register(mono.button_close, ClickClose);
        Register(mono.button_sort, ClickSort);
        Register(mono.button_panel_attribute, ClickFold);
        Register(mono.button_intensify, ClickIntensify);
        Register(mono.button_resolve, ClickResolve);
        Register(mono.button_sell, ClickSell);
        UIEquipIntensifyMono _intensify = mono.intensify_mono;
        Register(_intensify.button_intensify, ClickChildMenuIntensify);
        Register(_intensify.button_innovate, ClickInnovate);
        Register(_intensify.button_advanced, GuideClickAdvanced);
        Register(_intensify.button_close, CloseIntensifyPanel);
        Register(_intensify.button_advanced_confirm, ClickAdvancedConfirm);
        Register(_intensify.button_advanced_close, CloseAdvancedPanel);
        for (int i = 0; i < mono.inlay_gem_mono.array_lib_gem.Length; i++)
        {
            // The index is copied into a local so each lambda keeps its own slot. Capturing i
            // would leave every slot reporting the loop's final value, because a for-loop variable
            // is shared across iterations.
            int _pos = i;
            Register(mono.inlay_gem_mono.array_lib_gem[i].button_gem, () => ClickGemSlot(_pos));
        }

        foreach (EGunType _type in Enum.GetValues(typeof(EGunType)))
        {
            // A gun type without a name of its own is not a weapon kind (the "all" entry).
            if (UIUtility.GetGunText(_type) != ETextType.Text_All)
            {
                filter_types.Add(_type);
            }
        }
        // The filter starts at index 0, which shows every weapon.
        mono.text_sort.text = CSVHelper.GetText(ETextType.Text_All);
        // The cell template stays hidden; RefreshEquipList clones it for each weapon.
        mono.obj_equip_temp.SetActive(false);
        mono.text_power_add.gameObject.SetActive(false);
        mono.panel_weapon.SetActive(false);
        mono.panel_explain.SetActive(false);
        mono.intensify_mono.gameObject.SetActive(false);
        mono.intensify_mono.panel_advanced.SetActive(false);
        last_content_pos = mono.rect_equip_content.anchoredPosition;

        // The first build is tweened and reports ui_menu_content_show when its cells are in.
        RefreshEquipList(true);
    }

    #region Weapon list
    /// <summary>
    /// The weapons of the filter: a guide's weapon first, then the installed ones, then by grade and
    /// battle power, highest first.
    /// </summary>
    private List<ItemActor> GetSortWeaponList()
    {
        List<ItemActor> _list = new List<ItemActor>();
        foreach (ItemActor _item in Global.MyPlayer.GetItemList(EItemType.Weapon))
        {
            // Entries with no item or no weapon data are skipped, so they never get a cell.
            if (_item == null || _item.WeaponData == null)
            {
                continue;
            }
            // Index 0 lets every weapon through. Otherwise, for example, index 2 keeps only
            // weapons of filter_types[1].
            if (filter_index > 0 && _item.WeaponData.GunType != filter_types[filter_index - 1])
            {
                continue;
            }
            _list.Add(_item);
        }
        // List.Sort is not stable, so equal weapons keep their pack order through the index.
        List<ItemActor> _pack_order = new List<ItemActor>(_list);
        // Each rule settles the order only when the two weapons differ on it. The rules run in
        // this order: guide weapon, installed, grade, battle power, then pack position.
        _list.Sort((a, b) =>
        {
            bool _a_first = a.ItemData.ItemID == guide_first_item_id;
            bool _b_first = b.ItemData.ItemID == guide_first_item_id;
            if (_a_first != _b_first)
            {
                return _a_first ? -1 : 1;
            }
            if (a.IsEquip != b.IsEquip)
            {
                return a.IsEquip ? -1 : 1;
            }
            if (a.WeaponData.Grade != b.WeaponData.Grade)
            {
                // The comparison runs b against a, so the higher grade sorts first. For grades 3
                // and 1, (1).CompareTo(3) gives -1 and the grade-3 weapon leads.
                return ((int)b.WeaponData.Grade).CompareTo((int)a.WeaponData.Grade);
            }
            if (a.WeaponData.BattlePower != b.WeaponData.BattlePower)
            {
                return b.WeaponData.BattlePower.CompareTo(a.WeaponData.BattlePower);
            }
            // Ties fall back to the position in the unsorted copy, so two equal weapons keep the
            // order GetItemList gave them.
            return _pack_order.IndexOf(a).CompareTo(_pack_order.IndexOf(b));
        });
        return _list;
    }

    /// <summary>
    /// Rebuilds the cells when the weapons or their order changed, else refreshes them in place. A
    /// tweened build reports ui_menu_content_show once its cells are in.
    /// </summary>
    private void RefreshEquipList(bool _is_tween)
    {
        List<ItemActor> _list = GetSortWeaponList();
        // A tweened call always rebuilds. Otherwise the list counts as unchanged only when it has
        // the same length and the same item at every index.
        bool _is_same = !_is_tween && _list.Count == equip_list.Count;
        for (int i = 0; _is_same && i < _list.Count; i++)
        {
            _is_same = equip_list[i].item == _list[i];
        }
        if (_is_same)
        {
            // When the items and their order are unchanged, each cell just redraws, and the
            // selection, cell objects and scroll position stay as they are.
            for (int i = 0; i < equip_list.Count; i++)
            {
                equip_list[i].RefreshUI();
            }
            return;
        }

        // Otherwise every cell is destroyed and the selected cell is forgotten. select_item stays,
        // so its weapon is selected again below if it is still in the list.
        for (int i = 0; i < equip_list.Count; i++)
        {
            UnityEngine.Object.Destroy(equip_list[i].gameObject);
        }
        equip_list.Clear();
        select_equip = null;

        Vector2 _size = mono.rect_equip_content.sizeDelta;
        // The content height fits the cells exactly; for example, 7 weapons give 910.
        _size.y = _list.Count * Cell_Height;
        mono.rect_equip_content.sizeDelta = _size;
        for (int i = 0; i < _list.Count; i++)
        {
            GameObject _go = UnityEngine.Object.Instantiate(mono.obj_equip_temp);
            _go.name = string.Format("equip_{0}", i);
            _go.SetActive(true);
            RectTransform _rect = _go.GetComponent<RectTransform>();
            Utility.SetRectTransformToParent(_rect, mono.rect_equip_content);
            _rect.anchoredPosition = new Vector2(0f, -Cell_Height * (i + 0.5f));
            Lib_Equip _lib = _go.GetComponent<Lib_Equip>();
            _lib.Init(_list[i]);
            equip_list.Add(_lib);
            // If the selected weapon was sold, resolved or filtered out, no cell matches and
            // select_equip stays null.
            if (_list[i] == select_item)
            {
                select_equip = _lib;
                _lib.SetSelect(true);
            }
        }

        // Untweened rebuilds, which come from the result handlers, end here without reporting the
        // callback.
        if (!_is_tween)
        {
            return;
        }
        // Only cells 0 to 5 tween. With 3 cells _last is 2; with 10 cells it is 5.
        int _last = Mathf.Min(equip_list.Count - 1, Tween_Max_Index);
        // An empty list has nothing to tween, so ui_menu_content_show is reported at once.
        if (_last < 0)
        {
            CheckUIAniCallBack(EN_UIANIWhen.ui_menu_content_show);
            return;
        }
        for (int i = 0; i <= _last; i++)
        {
            // Only the last tweened cell carries the callback, so ui_menu_content_show is reported
            // once per build.
            UIUtility.TweenScrollItem(EUIAppearType.PopLeft, equip_list[i].GetComponent<RectTransform>(), i, _last, 0.1f, 0.25f, 1f, 0.05f,
                i == _last ? (Action)(() => CheckUIAniCallBack(EN_UIANIWhen.ui_menu_content_show)) : null);
        }
    }

    /// <summary>
    /// A weapon cell tapped on (the plane's touch test hands over the cell's object).
    /// </summary>
    public void ClickItem(GameObject _go)
    {
        // An object without a Lib_Equip component is ignored.
        Lib_Equip _lib = _go.GetComponent<Lib_Equip>();
        if (_lib != null)
        {
            SelectWeapon(_lib);
        }
    }

    /// <summary>
    /// While a weapon is dragged or turned on the plane, the list does not scroll.
    /// </summary>
    public void SetScrollEquip(bool _is_equiping)
    {
        // The ScrollRect is disabled while equipping and enabled again when that ends.
        mono.scroll_equip.enabled = !_is_equiping;
    }

    private void ClickSort()
    {
        // Popup entry 0 is the all filter and entry i + 1 names filter_types[i], so the chosen
        // entry maps directly to filter_index. The current filter is passed in as the preselected
        // entry.
        ArrayList _names = new ArrayList();
        _names.Add(CSVHelper.GetText(ETextType.Text_All));
        for (int i = 0; i < filter_types.Count; i++)
        {
            _names.Add(CSVHelper.GetText(UIUtility.GetGunText(filter_types[i])));
        }
        UIPopup _popup = UIPopup.CreateUIpopup(mono.button_sort.transform, Vector2.zero, Singleton<UIHandler>.Instance.UICamera_MainFront, _names, new Vector2(200, 50), ChoiceFilter, filter_index);
        if (_popup != null)
        {
            _popup.Open();
        }
    }

    private void ChoiceFilter(int _index)
    {
        // A choice that is negative, past the last gun type, or already active does nothing.
        if (_index < 0 || _index > filter_types.Count || _index == filter_index)
        {
            return;
        }
        filter_index = _index;
        mono.text_sort.text = CSVHelper.GetText(_index == 0 ? ETextType.Text_All : UIUtility.GetGunText(filter_types[_index - 1]));
        RefreshEquipList(true);
        // The rebuild leaves select_equip null when the selected weapon is not in the new filter,
        // and then the weapon panel closes.
        if (select_equip == null)
        {
            CloseGunPanel();
        }
    }
    #endregion

    #region Weapon panel
    private void SelectWeapon(Lib_Equip _lib)
    {
        // The previous cell is deselected first, so only one cell shows as selected.
        if (select_equip != null)
        {
            select_equip.SetSelect(false);
        }
        select_equip = _lib;
        select_item = _lib.item;
        _lib.SetSelect(true);
        // The previous weapon's intensify and explanation panels close before the new weapon's
        // data is drawn.
        CloseIntensifyPanel();
        mono.panel_explain.SetActive(false);
        RefreshWeaponPanel();
        Singleton<FlyEmitterPreviewManager>.Instance.Preview(select_item.WeaponData.EmitterID);
        mono.panel_weapon.SetActive(true);
        // The panel is activated before the expand animation starts, and ui_second_panel_show is
        // reported when the animation ends.
        UIUtility.OpenUI(mono.panel_weapon.transform, EUIAppearType.Expand, true, () =>
        {
            CheckUIAniCallBack(EN_UIANIWhen.ui_second_panel_show);
        });
    }

    /// <summary>
    /// Closes the selected weapon's panel and its child panels (a new weapon is being dragged out).
    /// </summary>
    public void CloseGunPanel()
    {
        if (select_equip != null)
        {
            select_equip.SetSelect(false);
        }
        select_equip = null;
        select_item = null;
        CloseIntensifyPanel();
        mono.panel_explain.SetActive(false);
        mono.panel_weapon.SetActive(false);
        Singleton<FlyEmitterPreviewManager>.Instance.StopPreview();
    }

    private void RefreshWeaponPanel()
    {
        if (select_item == null)
        {
            return;
        }
        WeaponData _weapon = select_item.WeaponData;
        mono.text_weapon_name.text = select_item.ItemData.Name;
        // For example, three intensifies show as +3.
        mono.text_weapon_lv.text = string.Format("+{0}", _weapon.IntensCount);
        mono.text_power.text = _weapon.BattlePower.ToString();
        // This value is kept for the before-and-after difference in PlayNumberEffect.
        shown_power = _weapon.BattlePower;
        mono.text_damage.text = _weapon.GetAttributeValue(EGunAttributeType.damage).ToString();
        // The loop is bounded by both arrays, so a prefab with fewer attribute rows fills only
        // those rows.
        for (int i = 0; i < mono.attribute_array.Length && i < Attribute_Types.Length; i++)
        {
            SetChildText(mono.attribute_array[i], "text_name", CSVHelper.GetText(UIUtility.GetAttName(Attribute_Types[i])));
            SetChildText(mono.attribute_array[i], "text_value", string.Format("Lv.{0}", _weapon.GetAttributeLv(Attribute_Types[i])));
        }
        RefreshExplain();
        for (int i = 0; i < mono.inlay_gem_mono.array_lib_gem.Length; i++)
        {
            // Slots at or past GemCount are refreshed as closed with no gem. For example, a
            // GemCount of 2 opens slots 0 and 1 only.
            bool _is_open = i < _weapon.GemCount;
            mono.inlay_gem_mono.array_lib_gem[i].Refresh(_is_open, _is_open ? _weapon.GetGem(i) : null);
        }
        // The intensify panel is redrawn only while it is open, so an intensify result updates its
        // numbers in place.
        if (mono.intensify_mono.gameObject.activeSelf)
        {
            RefreshIntensifyPanel();
        }
    }

    /// <summary>
    /// The weapon's explanations come from its handbook row: damage, then the five attributes.
    /// </summary>
    private void RefreshExplain()
    {
        CSVHandbook _handbook = UIHandbook.GetHandbookOfWeapon(select_item);
        // Without a handbook row, six nulls become empty texts, which clears the previous weapon's
        // explanations.
        string[] _texts = _handbook == null ? new string[6] : new string[]
        {
            _handbook.damage_dec, _handbook.fire_rate_dec, _handbook.projectiles_dec, _handbook.range_dec, _handbook.special_dec, _handbook.pensonal_dec,
        };
        for (int i = 0; i < _texts.Length; i++)
        {
            // The children are named text_explain_01 to text_explain_06, and SetChildText skips
            // any that are missing.
            SetChildText(mono.panel_explain.transform, string.Format("text_explain_0{0}", i + 1), _texts[i] ?? string.Empty);
        }
    }

    private static void SetChildText(Transform _parent, string _name, string _text)
    {
        // Transform.Find looks up a child by name or by a slash-separated path below this parent.
        Transform _child = _parent.Find(_name);
        if (_child != null)
        {
            _child.GetComponent<Text>().text = _text;
        }
    }

    /// <summary>
    /// Opens or closes the explanations of the attributes.
    /// </summary>
    public void ClickFold()
    {
        // Opening activates the panel and then animates it. Closing animates first and deactivates
        // the panel in the callback, so the panel stays visible while it shrinks.
        if (!mono.panel_explain.activeSelf)
        {
            mono.panel_explain.SetActive(true);
            UIUtility.OpenUI(mono.panel_explain.transform, EUIAppearType.Expand, true, () =>
            {
                CheckUIAniCallBack(EN_UIANIWhen.ui_third_panel_show);
            });
        }
        else
        {
            UIUtility.OpenUI(mono.panel_explain.transform, EUIAppearType.Expand, false, () =>
            {
                mono.panel_explain.SetActive(false);
                CheckUIAniCallBack(EN_UIANIWhen.ui_third_panel_hide);
            });
        }
    }

    /// <summary>
    /// The power the last change brought floats up over the power, then ui_number_add_effect.
    /// </summary>
    private void PlayNumberEffect()
    {
        // The panel is redrawn between the two reads. For example, power going from 1200 to 1350
        // floats +150.
        int _before = shown_power;
        RefreshWeaponPanel();
        int _add = shown_power - _before;
        if (_add == 0)
        {
            // Reported a moment later all the same, as the floating number would be.
            Global.DelayToDo(0.5f, () => CheckUIAniCallBack(EN_UIANIWhen.ui_number_add_effect));
            return;
        }
        UIUtility.TweenAddText(mono.text_power_add, _add, () =>
        {
            CheckUIAniCallBack(EN_UIANIWhen.ui_number_add_effect);
        });
    }
    #endregion

    #region Gems
    private void ClickGemSlot(int _pos)
    {
        // A tap with no weapon selected, or on a slot past GemCount, does nothing.
        if (select_item == null || _pos >= select_item.WeaponData.GemCount)
        {
            return;
        }
        // The weapon is captured locally so the confirm callback acts on this weapon even if the
        // selection changes before the player confirms.
        ItemActor _item = select_item;
        ItemActor _gem = _item.WeaponData.GetGem(_pos);
        // An empty slot opens the gem chooser for this weapon and slot. A filled slot asks the
        // player to pay GemPullCost to take its gem out.
        if (_gem == null)
        {
            Singleton<UIHandler>.Instance.CreateUI<UIGemPopup, UIGemPopupMono>(EUIDepth.MainFront);
            SingletonUI<UIGemPopup>.Instance.Init(_item, _pos);
            return;
        }
        RewardData _cost = _gem.GemData.GemPullCost;
        Singleton<MessageManager>.Instance.AddTwiceConfirm(CSVHelper.GetText(ETextType.Text_Is_Remove_Gem, _gem.ItemData.Name, _cost.Num), () =>
        {
            Singleton<CClientSendMessage>.Instance.SendRemoveGem(_item, _pos);
        });
    }

    public void GuideClickGemSlot()
    {
        // Guides always use the first slot.
        ClickGemSlot(0);
    }
    #endregion

    #region Intensify
    public void ClickIntensify()
    {
        if (select_item == null)
        {
            return;
        }
        mono.intensify_mono.gameObject.SetActive(true);
        // The intensify panel always opens with the advance panel hidden.
        mono.intensify_mono.panel_advanced.SetActive(false);
        RefreshIntensifyPanel();
        UIUtility.OpenUI(mono.intensify_mono.transform, EUIAppearType.Expand, true, null);
    }

    private void RefreshIntensifyPanel()
    {
        UIEquipIntensifyMono _panel = mono.intensify_mono;
        WeaponData _weapon = select_item.WeaponData;
        int _count = _weapon.IntensCount;
        // Damage is truncated to an int. The next value adds damage_grow and is capped by
        // max_damage only when the cap is positive; for example, 90 + 15 with a cap of 100 shows
        // 100.
        int _damage = (int)_weapon.GetAttributeValue(EGunAttributeType.damage);
        int _damage_next = _damage + _weapon.Table.damage_grow;
        if (_weapon.Table.max_damage > 0)
        {
            _damage_next = Mathf.Min(_damage_next, _weapon.Table.max_damage);
        }
        _panel.text_count.text = string.Format("+{0} > +{1}", _count, _count + 1);
        _panel.text_damage_before.text = _damage.ToString();
        _panel.text_damage_after.text = _damage_next.ToString();
        // The cost is priced for the next count, so a weapon at +3 shows the price of the fourth
        // intensify.
        _panel.text_cost.text = _weapon.GetIntensifyMoney3Cost(_count + 1).ToString();
        // Innovate appears only when the weapon has an innovation target, and advance only when
        // advancing needs some stuff.
        _panel.button_innovate.gameObject.SetActive(_weapon.IntensifyWeaponID > 0);
        _panel.button_advanced.gameObject.SetActive(_weapon.list_advance_stuff.Count > 0);
        if (_panel.panel_advanced.activeSelf)
        {
            RefreshAdvancedPanel();
        }
    }

    private void CloseIntensifyPanel()
    {
        mono.intensify_mono.panel_advanced.SetActive(false);
        mono.intensify_mono.gameObject.SetActive(false);
    }

    /// <summary>
    /// One more intensify for gold.
    /// </summary>
    public void ClickChildMenuIntensify()
    {
        if (select_item == null)
        {
            return;
        }
        Singleton<CClientSendMessage>.Instance.SendIntentifyWeapon(select_item, 1);
    }

    private void ClickInnovate()
    {
        if (select_item == null)
        {
            return;
        }
        Singleton<CClientSendMessage>.Instance.SendInnovatWeapon(select_item);
    }

    /// <summary>
    /// Opens the advance panel: the stuff it takes, with how much of each the pack holds.
    /// </summary>
    public void GuideClickAdvanced()
    {
        if (select_item == null)
        {
            return;
        }
        mono.intensify_mono.panel_advanced.SetActive(true);
        RefreshAdvancedPanel();
        UIUtility.OpenUI(mono.intensify_mono.panel_advanced.transform, EUIAppearType.Expand, true, () =>
        {
            CheckUIAniCallBack(EN_UIANIWhen.ui_third_panel_show);
        });
    }

    private void RefreshAdvancedPanel()
    {
        List<StuffData> _stuff_list = select_item.WeaponData.list_advance_stuff;
        Lib_Item[] _array = mono.intensify_mono.array_stuff;
        for (int i = 0; i < _array.Length; i++)
        {
            // Slots past the end of the stuff list are reset with the empty Init.
            if (i >= _stuff_list.Count)
            {
                _array[i].Init();
                continue;
            }
            _array[i].Init(ERewardType.Item, _stuff_list[i].num, _stuff_list[i].id);
            _array[i].text_num.gameObject.SetActive(true);
            // The label shows held over needed; for example, 4/10 when the pack holds 4 of the 10
            // needed.
            _array[i].text_num.text = string.Format("{0}/{1}", Global.MyPlayer.GetItemNum(_stuff_list[i].id), _stuff_list[i].num);
        }
    }

    private void CloseAdvancedPanel()
    {
        mono.intensify_mono.panel_advanced.SetActive(false);
    }

    /// <summary>
    /// Advancing takes all of its stuff; with any short the server's tip says so and nothing changes.
    /// </summary>
    private void ClickAdvancedConfirm()
    {
        if (select_item == null)
        {
            return;
        }
        // The advance panel closes before the request is sent, so the result redraws the intensify
        // panel without it.
        CloseAdvancedPanel();
        Singleton<CClientSendMessage>.Instance.SendAdvancedWeapon(select_item);
    }
    #endregion

    #region Resolve and sell
    private void ClickResolve()
    {
        if (select_item == null)
        {
            return;
        }
        ItemActor _item = select_item;
        StuffData _stuff = _item.WeaponData.ResolveStuff;
        // A temporary ItemActor is created only to read the stuff's name. If Create gives null,
        // the confirm text shows an empty name.
        ItemActor _stuff_item = ItemActor.Create(_stuff.id);
        string _stuff_name = _stuff_item != null ? _stuff_item.ItemData.Name : string.Empty;
        Singleton<MessageManager>.Instance.AddTwiceConfirm(CSVHelper.GetText(ETextType.Text_Is_Resolve_Weapon, _item.ItemData.Name, _stuff_name, _stuff.num), () =>
        {
            Singleton<CClientSendMessage>.Instance.SendResolveWeapon(_item);
        });
    }

    private void ClickSell()
    {
        if (select_item == null)
        {
            return;
        }
        ItemActor _item = select_item;
        Singleton<MessageManager>.Instance.AddTwiceConfirm(CSVHelper.GetText(ETextType.Text_Is_Sell_Item, _item.ItemData.Name, _item.ItemData.PriceSell), () =>
        {
            Singleton<CClientSendMessage>.Instance.SendSellWeapon(_item);
        });
    }
    #endregion

    #region Results
    private void OnRefreshEquipPanel()
    {
        // Refresh events pass false, so an unchanged list redraws in place and keeps its
        // selection.
        RefreshEquipList(false);
    }

    private void OnRemoveAllWeapon(bool _is_success)
    {
        RefreshEquipList(false);
    }

    private void OnSellWeapon(bool _is_success)
    {
        // The sold weapon is gone, so its panel closes before the list is rebuilt without it.
        CloseGunPanel();
        RefreshEquipList(false);
    }

    private void OnResolveWeapon(ItemActor _item)
    {
        CloseGunPanel();
        RefreshEquipList(false);
    }

    private void OnRefreshItemAddLv(ItemActor _item)
    {
        RefreshEquipList(false);
        // Only a level change of the selected weapon replays the power effect; others only refresh
        // the list.
        if (_item == select_item)
        {
            PlayNumberEffect();
        }
    }

    private void OnRefreshGemInfo()
    {
        RefreshEquipList(false);
        // A gem change refreshes the list, and when a weapon is selected its panel is redrawn and
        // the power change plays.
        if (select_item != null)
        {
            PlayNumberEffect();
        }
    }
    #endregion

    #region Close
    public void ClickClose()
    {
        Close();
    }

    /// <summary>
    /// Leaving the world for a battle: the window goes at once, without its closing slide.
    /// </summary>
    public void EnterOtherSence()
    {
        // ForceClose still runs DoClose, so the events, preview and plane are undone as on a
        // normal close.
        ForceClose();
    }
    #endregion

    #region Guide
    public Transform GetLibEquipTransformGuide(int _index)
    {
        // An index outside the built cells gives null.
        if (_index < 0 || _index >= equip_list.Count)
        {
            return null;
        }
        return equip_list[_index].transform;
    }

    public Vector3 GetLibEquipPosGuide(int _index)
    {
        Transform _tr = GetLibEquipTransformGuide(_index);
        // An index outside the list gives Vector3.zero.
        return _tr != null ? _tr.position : Vector3.zero;
    }

    public void GuideClickEquip(int _index)
    {
        if (_index >= 0 && _index < equip_list.Count)
        {
            // This selects exactly as a tap on the cell at that index would.
            SelectWeapon(equip_list[_index]);
        }
    }

    public Transform GuideGetPreviewTransform()
    {
        return mono.panel_preview;
    }

    /// <summary>
    /// Puts the weapons of the item id at the head of the list, so a guide finds them first.
    /// </summary>
    public void GuideSortWeapon(int _item_id)
    {
        guide_first_item_id = _item_id;
        // The list is rebuilt with the tween so the guide's weapons move to the head at once; the
        // selection is found again among the new cells.
        RefreshEquipList(true);
    }
    #endregion
}
