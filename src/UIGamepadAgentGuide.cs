using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// A guide overlay's gamepad agent: after each step of the guide its list is the overlay's live
/// buttons, the ones the step waits on.
/// </summary>
public class UIGamepadAgentGuide : UIGamepadAgent
{
    public UIGamepadAgentGuide(UIBase _ui_base, List<Button> _button_list)
        : base(_ui_base, _button_list)
    {
    }

    public override void EventRegister(bool _register)
    {
        if (_register)
        {
            Singleton<GuideManager>.Instance.onGuideRefresh += OnGuideRefresh;
        }
        else
        {
            Singleton<GuideManager>.Instance.onGuideRefresh -= OnGuideRefresh;
        }
    }

    private void OnGuideRefresh(UIGuide _guide)
    {
        RefreshButton(new List<Button>(_guide.GetComponentsInChildren<Button>()));
    }
}
