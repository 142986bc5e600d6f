using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene references for the new item screen: the confirm button and the item display.
/// </summary>
public class UINewItemIntroduceMono : UIMono {
	public Button button_confirm;

	public Lib_Item lib_item;
}
