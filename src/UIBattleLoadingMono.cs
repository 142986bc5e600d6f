using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene references of the battle loading window.
/// </summary>
public class UIBattleLoadingMono : UIMono
{
    public Slider slider_progress;
    public Text text_progress;
}
