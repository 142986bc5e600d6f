using UnityEngine.UI;

/// <summary>
/// Scene references of the battle fail window.
/// </summary>
public class UIBattleFailMono : UIMono
{
    public Button button_exit;
    public Text text_level;
}
