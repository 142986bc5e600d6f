using System;
using UnityEngine;

/// <summary>
/// Turns the first touch (or the mouse) into touch down / move (when it moved) / up events with the
/// screen position; while disabled no events are sent. Main updates it every frame once it is initialised.
/// </summary>
public class InputManager : Singleton<InputManager>
{
    public Action<Vector2> EventTouchDown;
    public Action<Vector2> EventTouchMove;
    public Action<Vector2> EventTouchUp;

    private bool is_init;
    private bool is_enable = true;
    private bool is_touching;
    private Vector3 mouse_pos;
    private Vector2 last_pos;

    public Vector3 MousePos
    {
        get { return mouse_pos; }
    }

    public void Init()
    {
        is_init = true;
        is_enable = true;
        is_touching = false;
    }

    public void SetEnable()
    {
        is_enable = true;
    }

    /// <summary>
    /// A touch in progress ends for the listeners at once.
    /// </summary>
    public void SetDisable()
    {
        if (is_touching && EventTouchUp != null)
        {
            EventTouchUp(mouse_pos);
        }
        is_touching = false;
        is_enable = false;
    }

    public void DoUpdate()
    {
        if (!is_init || !is_enable)
        {
            return;
        }
        bool _down;
        bool _held;
        bool _up;
        if (Input.touchCount > 0)
        {
            Touch _touch = Input.GetTouch(0);
            mouse_pos = _touch.position;
            _down = _touch.phase == TouchPhase.Began;
            _up = _touch.phase == TouchPhase.Ended || _touch.phase == TouchPhase.Canceled;
            _held = !_up;
        }
        else
        {
            mouse_pos = Input.mousePosition;
            _down = Input.GetMouseButtonDown(0);
            _up = Input.GetMouseButtonUp(0);
            _held = Input.GetMouseButton(0);
        }

        if (_down && !is_touching)
        {
            is_touching = true;
            if (EventTouchDown != null)
            {
                EventTouchDown(mouse_pos);
            }
        }
        else if (is_touching && _held && !_up && (Vector2)mouse_pos != last_pos)
        {
            if (EventTouchMove != null)
            {
                EventTouchMove(mouse_pos);
            }
        }
        last_pos = mouse_pos;
        if (_up && is_touching)
        {
            is_touching = false;
            if (EventTouchUp != null)
            {
                EventTouchUp(mouse_pos);
            }
        }
    }
}
