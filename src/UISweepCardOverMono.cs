using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Scene references of the sweep result window.
/// </summary>
public class UISweepCardOverMono : UIMono
{
    public Text text_gold;
    public Text text_exp;
    public List<Lib_Item> item_list;
    public Button button_confirm;
}
