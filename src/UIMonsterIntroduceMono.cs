using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene references for the monster intro: the skip background, the text fields, the icon, the
/// intro panel and the circle that follows the monster.
/// </summary>
public class UIMonsterIntroduceMono : UIMono {
	public Button button_bg;

	public Text text_trait;

	public Text text_barrage;

	public Image image_moster_icon;

	public GameObject panel_introduce;

	public GameObject panel_little_circle;
}
