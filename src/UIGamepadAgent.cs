using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Gamepad navigation of a window: the window's buttons in the order a gamepad walks them. The
/// game's InputManager reads touches only, so no gamepad event reaches an agent here; the windows
/// still keep its button list current and register it with their own events.
/// </summary>
public class UIGamepadAgent
{
    protected UIBase ui_base;
    protected List<Button> button_list;

    public UIGamepadAgent(UIBase _ui_base, List<Button> _button_list)
    {
        ui_base = _ui_base;
        button_list = _button_list ?? new List<Button>();
    }

    public virtual void Init()
    {
    }

    public virtual void EventRegister(bool _register)
    {
    }

    /// <summary>
    /// A new button list, e.g. after a new chapter page is shown.
    /// </summary>
    public void RefreshButton(List<Button> _button_list)
    {
        button_list = _button_list ?? new List<Button>();
    }
}
