using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The story window's view: one line at a time, spoken from the left or the right panel (a row's
/// position 2 is the right, any other the left) with the speaker's name and portrait. A tap on the
/// window goes on to the next line.
/// </summary>
public class UIStoryMono : UIMono
{
    public Button button_next;
    public GameObject panel_left;
    public GameObject panel_right;
    public Image image_left_icon;
    public Image image_right_icon;
    public Text text_left_name;
    public Text text_right_name;
    public Text text_left_talk;
    public Text text_right_talk;

    private const int POSITION_RIGHT = 2;

    private Action next_action;
    private bool is_register = false;
    private Vector3 left_start_pos;
    private Vector3 right_start_pos;

    public void HideAll()
    {
        next_action = null;
        panel_left.SetActive(false);
        panel_right.SetActive(false);
    }

    public void UpdateStoryUI(Story _story, Action _next_action)
    {
        if (!is_register)
        {
            button_next.onClick.AddListener(ClickNext);
            left_start_pos = panel_left.transform.localPosition;
            right_start_pos = panel_right.transform.localPosition;
            is_register = true;
        }
        HideAll();
        bool _is_right = _story.SpeakPositionIndex == POSITION_RIGHT;
        GameObject _panel = _is_right ? panel_right : panel_left;
        Image _icon = _is_right ? image_right_icon : image_left_icon;
        Text _name = _is_right ? text_right_name : text_left_name;
        Text _talk = _is_right ? text_right_talk : text_left_talk;

        _panel.transform.localPosition = (_is_right ? right_start_pos : left_start_pos) + new Vector3(0, _story.OffsetY, 0);
        _name.text = _story.SpeakerName;
        _talk.text = _story.SpeakString;
        _icon.sprite = Singleton<ResourceManager>.Instance.LoadSprite(_story.SpeakerIcoAssetID, _story.SpeakerIcoSpriteName);
        _panel.SetActive(true);
        next_action = _next_action;
    }

    void ClickNext()
    {
        // The action is taken before it runs, since it may show the next line and set a new one.
        Action _action = next_action;
        next_action = null;
        if (_action != null)
        {
            _action();
        }
    }
}
