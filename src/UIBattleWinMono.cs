/*
 * Holds the win window's widgets. UIBattleWin shows only as many of the prefab's stars and item
 * slots as it has stars or items for, and hides the rest.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Scene references of the battle win window.
/// </summary>
public class UIBattleWinMono : UIMono
{
    public Button button_exit;
    public Button button_next_level;

    public List<Image> star_list;
    public Text text_gold;
    public Text text_exp;
    public Text text_lv;
    public Slider slider_exp;

    public GameObject panel_first_drop;
    public List<Lib_Item> first_item_list;
    public GameObject panel_drop;
    public List<Lib_Item> drop_item_list;
}
