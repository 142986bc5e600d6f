/*
 * Holds the hangar screen's scene references: the attribute rows, the close button, and the
 * upgrade confirm panel with its value, cost and description texts and its buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHangarMono : UIMono {
	public GameObject panel_main;

	public Button button_close;

	public Lib_Hanger_Attribute[] array_attribute;

	public GameObject panel_twice_confirm;

	public Text text_before_value;

	public Text text_after_value;

	public Text text_money3;

	public Button button_confirm;

	public Button button_cancel;

	public Button button_mask;

	public Text text_add_lv_introduce;
}
