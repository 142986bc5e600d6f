using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// A guide overlay's gamepad agent (no gamepad input reaches it here, see UIGamepadAgent).
/// </summary>
public class UIGamepadAgentGuide : UIGamepadAgent
{
    public UIGamepadAgentGuide(UIBase _ui_base, List<Button> _button_list)
        : base(_ui_base, _button_list)
    {
    }
}
