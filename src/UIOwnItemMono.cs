/*
 * Inspector references for the reward popup: the confirm button and its item slots.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOwnItemMono : UIMono
{
    public Button button_confirm;
    public Lib_Item[] arr_lib_item;
}
