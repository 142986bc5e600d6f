using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// The battle HUD's gamepad agent; UIBattle runs it every frame (no gamepad input reaches it here, see
/// UIGamepadAgent).
/// </summary>
public class UIGamepadAgentBattle : UIGamepadAgent
{
    public UIGamepadAgentBattle(UIBattle _ui_battle)
        : base(_ui_battle, new List<Button>())
    {
    }

    public void DoUpdate(int _delta_time)
    {
    }
}
