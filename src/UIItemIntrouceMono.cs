using UnityEngine.UI;

/// <summary>
/// Scene references of the item introduction.
/// </summary>
public class UIItemIntrouceMono : UIMono
{
    public Button button_close;
    public Lib_Item lib_item;
    public Text text_name;
    public Text text_info;
    public Text text_detail;
}
