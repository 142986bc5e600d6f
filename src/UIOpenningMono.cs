/*
 * Inspector references for the opening UI; UIOpenning drives text_talk_info and text_temp.
 */
using LorbeVik;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIOpenningMono : UIMono
{
	public GameObject panel_dialog;
	public Image image_speak_ico;
	public Image image_speak_name;
	public Text text_talk_info;
    public Text text_temp;
}
