using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tactic of a level (TacticsData id 1..8) in the level explain panel.
/// </summary>
public class Lib_Level_Tactics : MonoBehaviour
{
    public Image image_icon;

    public void Init(int _tactics_id)
    {
        image_icon.sprite = Singleton<ResourceManager>.Instance.LoadSprite(8020007, string.Format("spr_level_tactics_{0:D2}", _tactics_id));
        gameObject.SetActive(true);
    }
}
