using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the message box's buttons, text and button images; RefreshLanguage sets the images for the
/// current language.
/// </summary>
public class UIMessageBoxMono : UIMono {
	public Button button_confirm;

	public Button button_cancel;

	public Text text_content;

	public Image image_confirm;

	public Image image_cancel;

	#region 变化语言
	/// <summary>
	/// Called on each Start, so the button images follow any language change made since the last
	/// message.
	/// </summary>
	public void RefreshLanguage() {
		UITool.Instance.SetLanguageImage(image_confirm, "spr_word_confirm", true);
		UITool.Instance.SetLanguageImage(image_cancel, "spr_word_cancel", true);
	}
	#endregion
}
