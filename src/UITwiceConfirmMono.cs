/*
 * Holds the dialog's buttons, content text and button-label images. RefreshLanguage sets the two
 * label images by sprite key through UITool.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITwiceConfirmMono : UIMono
{
    public Button button_confirm;
    public Button button_cancel;
    public Text text_content;

	public Image image_confirm;
	public Image image_cancel;

    public void RefreshLanguage()
	{
		Singleton<UITool>.Instance.SetLanguageImage(image_confirm, "spr_word_confirm", true);
		Singleton<UITool>.Instance.SetLanguageImage(image_cancel, "spr_word_cancel", true);
	}
}
