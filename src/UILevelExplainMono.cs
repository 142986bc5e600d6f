using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene references of the level explain window; its body is the Lib_LevelExplainMono panel.
/// </summary>
public class UILevelExplainMono : UIMono
{
    public Lib_LevelExplainMono panel_normal;
    public Text text_level_name;
}
