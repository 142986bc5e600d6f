using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene references of the endless run's result window.
/// </summary>
public class UIBattleEndlessResultMono : UIMono
{
    public Text text_score;
    public Text text_record;
    public Text text_wave;
    public Text text_gold;
    public GameObject obj_new_record;
    public Button button_exit;
}
