/*
 * Scene references for the loading screen: the progress bar, its label, the version text and the
 * two logos.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoginMono : UIMono {
	public Image image_loading;

	public Image image_loading_bg;

	public Text text_progress;

	public Text text_version;

	public Image image_logo;

	public Image image_logo_english;
}
