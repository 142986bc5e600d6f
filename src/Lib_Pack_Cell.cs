using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cell of the pack's grid: a stack of equal items (or nothing), with its count; a tap selects
/// it.
/// </summary>
public class Lib_Pack_Cell : MonoBehaviour
{
    public Button button_cell;
    public Lib_Item lib_item;
    public GameObject obj_select;

    private List<ItemActor> item_actor_list;
    private Action<Lib_Pack_Cell> action_click;

    public List<ItemActor> Item_Actor_List
    {
        get { return item_actor_list; }
    }

    public void Init(List<ItemActor> _item_actor_list, Action<Lib_Pack_Cell> _action_click)
    {
        item_actor_list = _item_actor_list;
        action_click = _action_click;
        button_cell.onClick.AddListener(ClickCell);
        SetSelectStatus(false);

        if (item_actor_list == null || item_actor_list.Count == 0)
        {
            lib_item.Init();
            return;
        }
        // The icon's tap is the cell's own, so the info popup stays off.
        lib_item.Init(item_actor_list[0], false);
        int _count = 0;
        for (int i = 0; i < item_actor_list.Count; i++)
        {
            _count += item_actor_list[i].Count;
        }
        lib_item.text_num.gameObject.SetActive(_count > 1);
        lib_item.text_num.text = string.Format("x{0}", _count);
    }

    public void SetSelectStatus(bool _is_select)
    {
        obj_select.SetActive(_is_select);
    }

    /// <summary>
    /// An empty cell cannot be selected.
    /// </summary>
    private void ClickCell()
    {
        if (item_actor_list == null || item_actor_list.Count == 0)
        {
            return;
        }
        SetSelectStatus(true);
        if (action_click != null)
        {
            action_click(this);
        }
    }
}
