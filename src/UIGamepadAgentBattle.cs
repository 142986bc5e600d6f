using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// The battle HUD's gamepad agent over the HUD's pause, rotate and defense buttons; UIBattle runs it
/// every frame (no gamepad input reaches it here, see UIGamepadAgent).
/// </summary>
public class UIGamepadAgentBattle : UIGamepadAgent
{
    public UIGamepadAgentBattle(UIBattle _ui_battle)
        : base(_ui_battle, new List<Button>())
    {
    }

    public override void Init()
    {
        UIBattleMono _mono = ((UIBattle)ui_base).Mono;
        RefreshButton(new List<Button> { _mono.button_pause, _mono.button_rotate, _mono.button_defense });
    }

    public void DoUpdate(int _delta_time)
    {
    }
}
