using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// The pause menu's gamepad agent (its list holds every button of the menu, hidden ones too).
/// </summary>
public class UIGamepadAgentPauseGame : UIGamepadAgent
{
    public UIGamepadAgentPauseGame(UIBase _ui_base, List<Button> _button_list)
        : base(_ui_base, _button_list)
    {
    }
}
