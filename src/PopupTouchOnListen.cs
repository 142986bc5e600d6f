using System;
using UnityEngine;

/// <summary>
/// The touch area of a UIPopup list (its BoxCollider2D keeps touches off what lies below). While it
/// listens, a touch held over the list moves the focus to the entry under it; lifting it over an
/// entry chooses that entry, lifting it anywhere else leaves the choice as it was; either way the
/// popup then closes.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class PopupTouchOnListen : MonoBehaviour
{
    /// <summary>
    /// The entries' area in design pixels (Global.Define_Screen_Width x Define_Screen_Height), bottom
    /// left at x, y; the entries are stacked from the top, each height / count high.
    /// </summary>
    private Rect check_rect;
    private int count;
    private Action<int> action_change_index;
    private Action<int> action_choice_index;
    private int select_index;
    private bool is_listen;

    /// <summary>
    /// The rect is already in design pixels, so the camera it was worked out with is not needed here.
    /// </summary>
    public void OpenTouchCheck(Camera _camera_view, Rect _check_rect, int _count, Action<int> _action_change_index, Action<int> _action_choice_index, int _select_index = -1)
    {
        check_rect = _check_rect;
        count = _count;
        action_change_index = _action_change_index;
        action_choice_index = _action_choice_index;
        select_index = _select_index;
        EventRegister(true);
    }

    private void OnDestroy()
    {
        EventRegister(false);
    }

    private void EventRegister(bool _register)
    {
        if (is_listen == _register)
        {
            return;
        }
        is_listen = _register;
        if (_register)
        {
            Singleton<InputManager>.Instance.EventTouchDown += TouchDown;
            Singleton<InputManager>.Instance.EventTouchMove += TouchMove;
            Singleton<InputManager>.Instance.EventTouchUp += TouchUp;
        }
        else
        {
            Singleton<InputManager>.Instance.EventTouchDown -= TouchDown;
            Singleton<InputManager>.Instance.EventTouchMove -= TouchMove;
            Singleton<InputManager>.Instance.EventTouchUp -= TouchUp;
        }
    }

    private void TouchDown(Vector2 _pos)
    {
        TouchMove(_pos);
    }

    private void TouchMove(Vector2 _pos)
    {
        int _index = GetIndex(_pos);
        if (_index < 0 || _index == select_index)
        {
            return;
        }
        select_index = _index;
        if (action_change_index != null)
        {
            action_change_index(_index);
        }
    }

    private void TouchUp(Vector2 _pos)
    {
        int _index = GetIndex(_pos);
        EventRegister(false);
        if (_index >= 0 && action_choice_index != null)
        {
            action_choice_index(_index);
        }
        ClosePopup();
    }

    /// <summary>
    /// The entry under a screen position, or -1 outside the list.
    /// </summary>
    private int GetIndex(Vector2 _screen_pos)
    {
        if (count <= 0 || check_rect.height <= 0)
        {
            return -1;
        }
        Vector2 _pos = new Vector2(_screen_pos.x / Screen.width * Global.Define_Screen_Width, _screen_pos.y / Screen.height * Global.Define_Screen_Height);
        if (!check_rect.Contains(_pos))
        {
            return -1;
        }
        int _index = (int)((check_rect.yMax - _pos.y) / (check_rect.height / count));
        return Mathf.Clamp(_index, 0, count - 1);
    }

    private void ClosePopup()
    {
        Transform _tr = transform;
        while (_tr != null)
        {
            if (_tr.GetComponent<UIPopup>() != null)
            {
                Destroy(_tr.gameObject);
                return;
            }
            _tr = _tr.parent;
        }
        gameObject.SetActive(false);
    }
}
