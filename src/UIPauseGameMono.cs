/*
 * Pause-menu buttons; back_menu and settle show depending on level type.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPauseGameMono : UIMono
{
    public Button button_continue;
    public Button button_back_menu;
	public Button button_settle;
}
