/*
 * Builds the gem choice for one weapon slot. Init stores the weapon and slot, then BuildGemList
 * groups the player's gems by ItemID, sorts the groups and copies one cell per group from the
 * template; SelectGem shows the chosen group's name, raise and cost and turns the confirm button
 * on. ClickConfirmInlay sends the inlay for the first gem of the chosen group and closes the
 * window. A cell's index is also its group's index, so gem_group_list and gem_cell_list are always
 * rebuilt together. BuildGemList and SelectGem read the mono field directly, so DoStart or the
 * Mono property must have set it before Init runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chooses the gem to inlay in one slot of a weapon: the pack's gems, one cell per kind with its
/// count; the chosen one shows what it raises and what inlaying costs, and the confirm button sends
/// the inlay.
/// </summary>
public class UIGemPopup : SingletonUI<UIGemPopup>
{
    /// <summary>
    /// Cells per grid row: cell i sits in column i % 5 and row i / 5.
    /// </summary>
    private const int Count_PerRow = 5;
    /// <summary>
    /// Offset from one cell to the next. x grows to the right per column, and the negative y puts
    /// each row 120 below the one before. Example: cell 7 is column 2, row 1, so its
    /// anchoredPosition is (240, -120).
    /// </summary>
    private static readonly Vector2 Cell_Space = new Vector2(120f, -120f);

    private UIGemPopupMono mono;
    private ItemActor equip;
    private int slot_pos;
    /// <summary>
    /// One inner list per gem kind (same ItemID). Each group's first entry stands for the whole
    /// kind, both in its cell and in the inlay that is sent.
    /// </summary>
    private List<List<ItemActor>> gem_group_list = new List<List<ItemActor>>();
    /// <summary>
    /// Cells in the same order as gem_group_list, so a group index picks its cell too.
    /// </summary>
    private List<Lib_Item> gem_cell_list = new List<Lib_Item>();
    /// <summary>
    /// -1 means nothing is chosen. SelectGem sets it and ClickConfirmInlay checks it against the
    /// group list.
    /// </summary>
    private int select_index = -1;

    /// <summary>
    /// Fixes the asset the window loads and how it appears; the UI base class reads these fields.
    /// </summary>
    public UIGemPopup()
    {
        assetName = "UI_GemPopup";
        type = EUIType.None;
        IsMain = true;
        IsNeedMask = true;
        IsNeedMaskClose = true;
        appear_type = EUIAppearType.TransformBig;
    }

    public UIGemPopupMono Mono
    {
        get
        {
            // Looks the component up on first use, so callers that run before DoStart still get
            // it.
            if (mono == null)
            {
                mono = GetUIMono<UIGemPopupMono>();
            }
            return mono;
        }
    }

    protected override void DoStart()
    {
        mono = GetUIMono<UIGemPopupMono>();
        // Without the component no buttons are registered and nothing else is set up.
        if (mono == null)
        {
            return;
        }
        Register(mono.button_close, Close);
        Register(mono.button_inlay_confirm, ClickConfirmInlay);
        // The template itself stays hidden; only its copies are shown.
        mono.obj_gem_temp.SetActive(false);
    }

    /// <summary>
    /// The weapon and the slot the chosen gem goes into.
    /// </summary>
    public void Init(ItemActor _equip, int _slot_pos)
    {
        equip = _equip;
        slot_pos = _slot_pos;
        // The groups and cells are rebuilt on every Init. SelectGem(-1) then clears the old
        // choice, so a stale index cannot point into the new list.
        BuildGemList();
        SelectGem(-1);
    }

    private void BuildGemList()
    {
        gem_group_list.Clear();
        foreach (ItemActor _gem in Global.MyPlayer.GetItemList(EItemType.Gem))
        {
            // Find matches on the ItemID of each group's first entry. A gem with a new ID starts
            // its own group, and any other joins the group of its ID.
            List<ItemActor> _group = gem_group_list.Find(a => a[0].ItemData.ItemID == _gem.ItemData.ItemID);
            if (_group == null)
            {
                gem_group_list.Add(new List<ItemActor>() { _gem });
            }
            else
            {
                _group.Add(_gem);
            }
        }
        // The highest gems first, then by kind.
        gem_group_list.Sort((a, b) =>
        {
            if (a[0].GemData.Lv != b[0].GemData.Lv)
            {
                // Comparing b to a sorts by level, highest first; equal levels go by ascending
                // ItemID. Example: (level 3, ID 20), (1, 5), (3, 10) sort to (3, 10), (3, 20), (1,
                // 5).
                return b[0].GemData.Lv.CompareTo(a[0].GemData.Lv);
            }
            return a[0].ItemData.ItemID.CompareTo(b[0].ItemData.ItemID);
        });

        // The old cells are destroyed before the new ones are made. Unity's Destroy takes effect
        // at the end of the frame, so both sets can exist for that frame.
        for (int i = 0; i < gem_cell_list.Count; i++)
        {
            UnityEngine.Object.Destroy(gem_cell_list[i].gameObject);
        }
        gem_cell_list.Clear();
        // The empty notice shows only when the pack holds no gems.
        mono.obj_empty.SetActive(gem_group_list.Count == 0);
        for (int i = 0; i < gem_group_list.Count; i++)
        {
            GameObject _go = UnityEngine.Object.Instantiate(mono.obj_gem_temp);
            _go.name = string.Format("gem_{0}", i);
            _go.SetActive(true);
            RectTransform _rect = _go.GetComponent<RectTransform>();
            Utility.SetRectTransformToParent(_rect, mono.rect_gem_content);
            _rect.anchoredPosition = new Vector2((i % Count_PerRow) * Cell_Space.x, (i / Count_PerRow) * Cell_Space.y);
            Lib_Item _lib = _go.GetComponent<Lib_Item>();
            _lib.Init(gem_group_list[i][0], false);
            // The number shown is the sum of Count over every entry of the group. Example: entries
            // of 2 and 3 show "x5".
            int _count = 0;
            foreach (ItemActor _gem in gem_group_list[i])
            {
                _count += _gem.Count;
            }
            _lib.text_num.gameObject.SetActive(true);
            _lib.text_num.text = string.Format("x{0}", _count);
            // Each listener captures its own copy of i. The for variable itself is shared by all
            // iterations, so capturing it would give every cell the final value.
            int _index = i;
            _go.GetComponent<Button>().onClick.AddListener(() => SelectGem(_index));
            gem_cell_list.Add(_lib);
        }

        int _last = gem_cell_list.Count - 1;
        // With no cells there is no tween to finish, so the content-shown callback fires at once.
        // Otherwise only the last cell's tween carries it, so it fires once, after the fade.
        if (_last < 0)
        {
            CheckUIAniCallBack(EN_UIANIWhen.ui_menu_content_show);
            return;
        }
        for (int i = 0; i <= _last; i++)
        {
            UIUtility.TweenScrollItem(EUIAppearType.FadeIn, gem_cell_list[i].GetComponent<RectTransform>(), i, _last, 0.1f, 0.25f, 2f, 0.03f,
                i == _last ? (Action)(() => CheckUIAniCallBack(EN_UIANIWhen.ui_menu_content_show)) : null);
        }
    }

    private void SelectGem(int _index)
    {
        select_index = _index;
        // _has is false for -1 or any index past the groups. The frame, texts and confirm button
        // are then hidden and no text is updated.
        bool _has = _index >= 0 && _index < gem_group_list.Count;
        mono.obj_select.SetActive(_has);
        mono.text_gem_name.gameObject.SetActive(_has);
        mono.text_gem_info.gameObject.SetActive(_has);
        mono.text_cost.gameObject.SetActive(_has);
        Singleton<UITool>.Instance.SetButtonActive(mono.button_inlay_confirm, _has, EAudioClip.ButtonClick);
        if (!_has)
        {
            return;
        }
        ItemActor _gem = gem_group_list[_index][0];
        // The frame is moved to the cell's world position, so it lands on the cell wherever the
        // grid placed it.
        mono.obj_select.transform.position = gem_cell_list[_index].transform.position;
        mono.text_gem_name.text = _gem.ItemData.Name;
        // Reads as the gem type's text, then "+" and the gem's level.
        mono.text_gem_info.text = string.Format("{0} +{1}", CSVHelper.GetText(UIUtility.GetGemText(_gem.GemData.GemType)), _gem.GemData.Lv);
        mono.text_cost.text = _gem.GemData.GemInsertCost.Num.ToString();
    }

    /// <summary>
    /// Inlays one gem of the chosen kind; the window closes.
    /// </summary>
    public void ClickConfirmInlay()
    {
        // With no choice or no weapon the click does nothing and the window stays open.
        if (select_index < 0 || select_index >= gem_group_list.Count || equip == null)
        {
            return;
        }
        // Only the group's first entry is sent, so one gem of that kind goes into slot_pos.
        ItemActor _gem = gem_group_list[select_index][0];
        Singleton<CClientSendMessage>.Instance.SendInlayGem(equip, _gem, slot_pos);
        // The window closes right after sending, without waiting for any reply.
        Close();
    }

    public Transform GuideGetGem(int _index)
    {
        // Returns null when the index is out of range, so a guide can ask before the cells exist.
        if (_index < 0 || _index >= gem_cell_list.Count)
        {
            return null;
        }
        return gem_cell_list[_index].transform;
    }

    public void GuideClickGem(int _index)
    {
        // Chooses a cell the same way a tap on it does.
        SelectGem(_index);
    }
}
