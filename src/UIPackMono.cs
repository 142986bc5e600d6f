/*
 * Inspector references for the pack panel: tab objects, the cell template cloned for each grid
 * slot, the grid content, the paired scroll rect and scrollbar, and labels filled from localized
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPackMono : UIMono
{
    public Button button_close;
    public GameObject obj_panel_intorduce;
    public GameObject[] arr_columns_obj;
    public GameObject obj_temp_cell;

    public ScrollRect scroll_rect;
    public Scrollbar scroll_bar;
    public RectTransform rectTr_content;
    public Text text_gem_has_count;
    public Text text_gem_Synthetic_Count;
}
