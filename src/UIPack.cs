/*
 * Shows the inventory as a grid of cells for one item category at a time. Picking a tab moves that
 * tab to the front, rebuilds the grid from the player's unequipped items of that type, and clears
 * the detail panel. The RefreshPackPanel event rebuilds the current tab in place. Stackable items
 * that share an ItemID go into one cell. Cells are cloned from a template under rectTr_content,
 * destroyed on every rebuild, and laid out in rows of five with at least six rows. The scroll rect
 * and a separate scrollbar mirror each other, and two flags swallow the echo event each one causes
 * in the other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIPack : SingletonUI<UIPack>
{
    public UIPack()
    {
        assetName = "UI_Pack";
        type = EUIType.Pack;
        IsMain = false;
        IsNeedMask = true;
        appear_type = EUIAppearType.TransformBig;
        IsNeedMaskClose = true;
    }

    /// <summary>
    /// Cell pitch: 145 units between columns and 100 units downward between rows, since y is
    /// negative.
    /// </summary>
    private Vector2 space_cell = new Vector2(145, -100);
	private const int Count_PerRowCell = 5;
	private const int MinCount_Row = 6;
	private const float Space_packContent = 10f;
    /// <summary>
    /// Extra scroll distance added on top of the rows beyond the minimum when the scrollbar range
    /// is computed.
    /// </summary>
    private const float Space_move_packContent = 150f;

    private UIPackMono mono;

    private List<Lib_Pack_columns> lib_packColumns_list;
    private Lib_Pack_ItemIntroduce lib_pack_itemIntroduce;

    private EItemType select_columnsType;
    private Lib_Pack_Cell select_packCell;

    /// <summary>
    /// Keys are slot numbers 1..n in the order cells were added; each value holds the item actors
    /// shown together in one cell.
    /// </summary>
    private Dictionary<int, List<ItemActor>> packColumn_itemActor_dic;
    private List<GameObject> packCell_obj_list;

    /// <summary>
    /// Scroll range and start position that OnScrollBar uses to place the content; SetScorllData
    /// sets them on every rebuild.
    /// </summary>
    private float scorll_rect_heigh;
    private Vector3 scorll_content_start_pos;
    /// <summary>
    /// Echo guards: set by the side that moved first, so the mirrored change it triggers on the
    /// other side is ignored once.
    /// </summary>
    private bool is_scroll_rect;
    private bool is_scroll_bar;

    public UIPackMono Mono
    {
        get
        {
            if (mono == null)
            {
                mono = this.GetUIMono<UIPackMono>();
            }
            return mono;
        }
    }

    protected override void DoStart()
    {
        mono = this.GetUIMono<UIPackMono>();
        if (mono == null)
        {
            return;
        }
        Register(Mono.button_close, OnClickClose);
        Mono.scroll_rect.onValueChanged.AddListener(OnScrollRect);
        Mono.scroll_bar.onValueChanged.AddListener(OnScrollBar);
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

    void EventRegister(bool _register)
    {
        if (_register)
        {
            Singleton<EventManager>.Instance.RefreshPackPanel += RefreshUI;
        }
        else
        {
            Singleton<EventManager>.Instance.RefreshPackPanel -= RefreshUI;
        }
    }

    void Init()
    {
        lib_pack_itemIntroduce = Mono.obj_panel_intorduce.GetComponent<Lib_Pack_ItemIntroduce>();
        lib_pack_itemIntroduce.Init();
        lib_packColumns_list = new List<Lib_Pack_columns>();
        for (int i = 0; i < Mono.arr_columns_obj.Length; i++)
        {
            Lib_Pack_columns _lib_packColumns = Mono.arr_columns_obj[i].GetComponent<Lib_Pack_columns>();
            _lib_packColumns.Init(OnClickColumn);
            lib_packColumns_list.Add(_lib_packColumns);
        }

        mono.text_gem_has_count.text = CSVHelper.GetText(ETextType.Text_Has_Count);
        mono.text_gem_Synthetic_Count.text = CSVHelper.GetText(ETextType.Text_Synthetic_Count);

        RefreshColumns(EItemType.Gem);
    }

    private void OnClickColumn(EItemType _item_type)
    {
        RefreshColumns(_item_type);
        RefreshItemIntorduce(null);
    }

    private void OnClickClose()
    {
        Close();
    }

    private void OnClickPackItem(Lib_Pack_Cell _lib_pack_cell)
    {
        RefreshItemIntorduce(_lib_pack_cell);
    }

    private void RefreshUI()
    {
        // The reset flag forces a rebuild even though the selected type has not changed.
        RefreshColumns(select_columnsType, true);
    }

    void RefreshColumns(EItemType _item_type, bool _isReset = false)
    {
        // Clicking the tab that is already active does nothing unless a reset is requested.
        if (!_isReset)
        {
            if (select_columnsType == _item_type)
            {
                return;
            }
        }

        select_columnsType = _item_type;
        int count = lib_packColumns_list.Count;
        // Maps item type to tab index by subtracting 2 and clamping into range. A type value of 4
        // picks tab 2, and values below 2 pick tab 0.
        int top_index = Mathf.Clamp((int)_item_type - 2, 0, count - 1);
        int index = 0;

        for (int i = 0; i < count; i++)
        {
            lib_packColumns_list[i].SetColumns(top_index == i);
            // The chosen tab becomes the last sibling so it draws on top, and the others keep
            // their order. With 4 tabs and top 1, tabs 0, 2 and 3 get indices 0, 1 and 2, and tab
            // 1 gets 3.
            Mono.arr_columns_obj[i].transform.SetSiblingIndex(top_index == i ? count - 1 : index++);
        }

        RefreshPackColumn(_item_type);
    }

    void RefreshItemIntorduce(Lib_Pack_Cell _lib_pack_cell)
    {
        // Re-selecting the same cell only refreshes the detail contents, with no deselect and no
        // open animation; null followed by null does nothing.
        if (select_packCell == _lib_pack_cell)
		{
			if (_lib_pack_cell != null)
			{
				lib_pack_itemIntroduce.Refresh(_lib_pack_cell.Item_Actor_List);
			}
            return;
        }
        if (select_packCell != null)
        {
            select_packCell.SetSelectStatus(false);
        }
        if (_lib_pack_cell == null)
        {
            lib_pack_itemIntroduce.Refresh(null);
        }
        else
        {
            lib_pack_itemIntroduce.Refresh(_lib_pack_cell.Item_Actor_List);
            // The detail panel plays its expand animation only when a real cell is picked.
            UIUtility.OpenUI(lib_pack_itemIntroduce.obj_content.transform, EUIAppearType.Expand, true, () => CheckUIAniCallBack(EN_UIANIWhen.ui_second_panel_show));
        }
        select_packCell = _lib_pack_cell;
    }

    void RefreshPackColumn(EItemType _item_type)
    {
        packColumn_itemActor_dic = new Dictionary<int, List<ItemActor>>();

        List<EItemType> temp_types = new List<EItemType>();
        // Consumables and gifts share one tab and are laid out in a single grid.
        if (_item_type == EItemType.Consumable || _item_type == EItemType.Gift)
        {
            temp_types.Add(EItemType.Consumable);
            temp_types.Add(EItemType.Gift);
        }
        else
        {
            temp_types.Add(_item_type);
        }

        foreach (var type in temp_types)
        {
            var type_list = Global.MyPlayer.GetItemList(type);
            if (type_list.Count > 0)
            {
                // Orders items by SmallType, then Grade, then Lv, all ascending.
                type_list.Sort(delegate (ItemActor a, ItemActor b) {
                    int asType = a.ItemData.SmallType;
                    int bsType = b.ItemData.SmallType;
                    if (asType != bsType)
                    {
                        return asType.CompareTo(bsType);
                    }

                    int ag = (int)a.ItemData.Grade;
                    int bg = (int)b.ItemData.Grade;
                    if (ag != bg)
                    {
                        return ag.CompareTo(bg);
                    }

                    return a.ItemData.Lv.CompareTo(b.ItemData.Lv);
                });
                foreach (var item in type_list)
                {
                    // Equipped items and null entries get no cell.
                    if (item == null || item.IsEquip){
                        continue;
                    }
                    AddPackColumnItem(item);
                }
            }
        }

        int item_row_count = packColumn_itemActor_dic.Keys.Count;
        // Ceiling division: 12 cells give 2 rows plus 1, so 3 rows, which the minimum then raises
        // to 6. 33 cells give 7 rows.
        int row_count = item_row_count / Count_PerRowCell;
        if (item_row_count % Count_PerRowCell > 0)
        {
            row_count++;
        }

		row_count = Mathf.Max(row_count, MinCount_Row);
		int maxCount = row_count * Count_PerRowCell;

        Vector2 sizeDelta = Mono.rectTr_content.sizeDelta;
		// Height is rows × 100 + 10, so 6 rows give 610 and 7 rows give 710.
		sizeDelta.y = row_count * Mathf.Abs(space_cell.y) + Space_packContent;
        Mono.rectTr_content.sizeDelta = sizeDelta;

		// Content is moved back to the top before its position is stored as the scroll start.
		Mono.rectTr_content.anchoredPosition = Vector2.zero;

		// Scroll range is (rows − 6) × 100 + 150: 150 for 6 rows and 250 for 7 rows.
		SetScorllData((row_count - MinCount_Row) * Mathf.Abs(space_cell.y) + Space_move_packContent, Mono.rectTr_content.anchoredPosition);

        // Earlier cells are destroyed; the first build only creates the list.
        if (packCell_obj_list != null && packCell_obj_list.Count > 0)
        {
            foreach (var pack in packCell_obj_list)
            {
                UnityEngine.Object.Destroy(pack);
            }
            packCell_obj_list.Clear();
        }
        else
        {
            packCell_obj_list = new List<GameObject>();
        }

		Vector2 vctTemp = new Vector2(-5, 0);
        // Each row beyond six moves the grid's start up by 50. With 7 rows: (6 − 7) × −100 / 2 =
        // 50.
        vctTemp.y += (MinCount_Row - row_count) * space_cell.y / 2;

		// Fills every slot of the full grid; slots past the item cells get a null list and appear
		// empty.
		for (int i = 0; i < maxCount; i++)
        {
            int row = i / Count_PerRowCell;
			int column = i % Count_PerRowCell;
			Vector2 vctActorPos = vctTemp;
            vctActorPos.x += column * space_cell.x;
            vctActorPos.y += row * space_cell.y;

            List<ItemActor> item_actor_list = null;
            if (i < item_row_count)
            {
                // Takes the i-th key of the dictionary, whose keys were added as
                // 1..item_row_count.
                List<int> key_list = new List<int>(packColumn_itemActor_dic.Keys);
                item_actor_list = packColumn_itemActor_dic[key_list[i]];
            }
            MakeNewPackCell(vctActorPos, row, column, item_actor_list);
        }

        RefreshItemIntorduce(null);
    }

    private void AddPackColumnItem(ItemActor _item_actor)
    {
        int key_count = packColumn_itemActor_dic.Keys.Count;
        // Only stackable items (OverLap > 1) join an existing cell whose first item has the same
        // ItemID. Because the dictionary spans both types on the shared tab, a gift can merge into
        // a consumable's cell.
        if (_item_actor.ItemData.OverLap > 1 && key_count > 0)
        {
            
            foreach (var key in packColumn_itemActor_dic.Keys)
            {
                List<ItemActor> item_actor_list = packColumn_itemActor_dic[key];
                if (item_actor_list[0].ItemData.ItemID == _item_actor.ItemData.ItemID)
                {
                    item_actor_list.Add(_item_actor);
                    return;
                }
            }
        }
        // New keys are count + 1, so the keys stay contiguous from 1 to n.
        int temp_key_count = key_count + 1;
        List<ItemActor> _item_actor_list = new List<ItemActor>();
        _item_actor_list.Add(_item_actor);
        packColumn_itemActor_dic.Add(temp_key_count, _item_actor_list);
    }

    void MakeNewPackCell(Vector2 _vct_actorPos, int _row, int _col, List<ItemActor> _itemActor_list)
    {
        // The wrapper is named from 1-based row and column, so row 1, column 2 becomes cell_2_3.
        GameObject pack_cell_go = new GameObject(string.Format("cell_{0}_{1}", _row + 1, _col + 1));
        RectTransform rectTr_cell = pack_cell_go.AddComponent<RectTransform>();

        packCell_obj_list.Add(pack_cell_go);

        Utility.SetRectTransformToParent(rectTr_cell, Mono.rectTr_content);
        rectTr_cell.anchoredPosition = new Vector3(_vct_actorPos.x, _vct_actorPos.y, 0); ;

        GameObject obj = UnityEngine.Object.Instantiate(Mono.obj_temp_cell);
        obj.SetActive(true);
        RectTransform rectTr = obj.GetComponent<RectTransform>();
        Utility.SetRectTransformToParent(rectTr, rectTr_cell);

        obj.GetComponent<Lib_Pack_Cell>().Init(_itemActor_list, OnClickPackItem);
		// Fades cells in row by row. When the cell at row 6, column 1 (index 25) finishes,
		// ui_menu_content_show fires; that cell always exists because the grid has at least six
		// rows.
		UIUtility.TweenScrollItem(EUIAppearType.FadeIn, rectTr_cell, _row, Count_PerRowCell, 0.4f, 0.25f, 2f, 0.05f, ()=> { 
			if (_row == MinCount_Row - 1 && _col == 0)
			{
				CheckUIAniCallBack(EN_UIANIWhen.ui_menu_content_show);
			}
		});
	}

    /// <summary>
    /// Index counts cells in creation order, row by row. Returns null before the first build or
    /// when the index is past the end.
    /// </summary>
    public GameObject GetPackCellObj(int _index)
    {
        if (packCell_obj_list == null || packCell_obj_list.Count <= _index)
        {
            return null;
        }
        return packCell_obj_list[_index];
    }

    private void SetScorllData(float _scorll_rect_heigh, Vector3 _scorll_content_start_pos) {
        scorll_rect_heigh = _scorll_rect_heigh;
        scorll_content_start_pos = _scorll_content_start_pos;
    }

    /// <summary>
    /// Dragging the content sets the scrollbar to 1 − normalized y. The scrollbar event this raises
    /// is swallowed because is_scroll_rect is set.
    /// </summary>
    private void OnScrollRect(Vector2 _offset) {
        if (is_scroll_bar) {
            is_scroll_bar = false;
            return;
        }
        //是则处理scrollDragEvent  
        is_scroll_rect = true;
        is_scroll_bar = false;
        Mono.scroll_bar.value = 1 - _offset.y;
    }

    private void OnScrollBar(float _value) {
        //检查是否由scrollDragEvent触发  
        if (is_scroll_rect) {
            is_scroll_rect = false;
            return;
        }
        //是则处理scrollbarEvent  
        is_scroll_bar = true;
        is_scroll_rect = false;
		// Places the content value × range above the start position. With value 0.5 and range 250
		// it moves up 125. The resulting scroll-rect event is swallowed through is_scroll_bar.
		mono.scroll_rect.content.localPosition = _value * scorll_rect_heigh * Vector3.up + scorll_content_start_pos;
    }
}
