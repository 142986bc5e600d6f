using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The speech box of a guide step (asset 8000012): the line stands on the left or the right side. A tap
/// on the box runs its action and, when it closes by itself, gives the box back to the pool; a hidden
/// collider lets taps through to the guide below.
/// </summary>
public class lib_guide_dialog : MonoBehaviour
{
    public GameObject panel_left;
    public GameObject panel_right;
    public Text text_left;
    public Text text_right;
    public Button button_collider;

    private Action action;
    private bool is_auto_close;

    public void RefreshUI(bool _is_left, string _text, Action _action, bool _is_hide_collider, bool _is_auto_close)
    {
        panel_left.SetActive(_is_left);
        panel_right.SetActive(!_is_left);
        Text _txt = _is_left ? text_left : text_right;
        _txt.text = _text;
        action = _action;
        is_auto_close = _is_auto_close;
        button_collider.gameObject.SetActive(!_is_hide_collider);
        button_collider.onClick.RemoveAllListeners();
        button_collider.onClick.AddListener(ClickDialog);
    }

    private void ClickDialog()
    {
        if (is_auto_close)
        {
            Singleton<ResourceManager>.Instance.DestroyObject(gameObject);
        }
        Utility.DoAction(action);
    }
}
