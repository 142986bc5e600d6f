using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene references for the unlock animation: the moving panel, the display button and the title.
/// </summary>
public class UINewOptionUnlockMono : UIMono {
	public GameObject panel_unlock_option;

	public Button button_unlock;

	public GameObject obj_title;
}
