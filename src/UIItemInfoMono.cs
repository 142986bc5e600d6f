/*
 * Scene references for the item info popup: buttons, item display, movable panel, bounds marker
 * and language backgrounds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemInfoMono : UIMono {
	public Button button_close;

	public Button button_detail;

	public Lib_Item lib_item;

	public RectTransform panel_info;

	public RectTransform top_right_pos;

	public Image image_introduce_bg;

	public Image image_introduce_bg_english;

	public Image image_bg;

	public Image image_bg_english;
}
