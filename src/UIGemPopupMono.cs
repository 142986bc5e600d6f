using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene references of the gem choice: the cells are copied from obj_gem_temp (a Lib_Item with its
/// button); obj_select frames the chosen one.
/// </summary>
public class UIGemPopupMono : UIMono
{
    public Button button_close;
    public Button button_inlay_confirm;
    public RectTransform rect_gem_content;
    public GameObject obj_gem_temp;
    public GameObject obj_select;
    public GameObject obj_empty;
    public Text text_gem_name;
    public Text text_gem_info;
    public Text text_cost;
}
