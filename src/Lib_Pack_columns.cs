using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tab of the pack: the item type it lists, and its normal and selected looks.
/// </summary>
public class Lib_Pack_columns : MonoBehaviour
{
    public EItemType item_type;

    public Button button_column;
    public GameObject obj_normal;
    public GameObject obj_select;

    private Action<EItemType> action_click;

    public void Init(Action<EItemType> _action_click)
    {
        action_click = _action_click;
        button_column.onClick.AddListener(ClickColumn);
        SetColumns(false);
    }

    public void SetColumns(bool _is_select)
    {
        obj_normal.SetActive(!_is_select);
        obj_select.SetActive(_is_select);
    }

    private void ClickColumn()
    {
        if (action_click != null)
        {
            action_click(item_type);
        }
    }
}
