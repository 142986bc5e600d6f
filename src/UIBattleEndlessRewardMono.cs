using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Scene references of the endless round's reward window.
/// </summary>
public class UIBattleEndlessRewardMono : UIMono
{
    public Text text_wave;
    public Text text_phase_score;
    public Text text_max_combo;
    public List<Lib_Item> item_list;
    public Button button_confirm;
}
