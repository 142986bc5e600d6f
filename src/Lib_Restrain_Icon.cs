using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level explain's restrain mark: the icon of the attribute that the level asks of the hero
/// (level.csv attribute); hidden for levels without one (0).
/// </summary>
public class Lib_Restrain_Icon : MonoBehaviour
{
    public Image image_icon;

    public void Init(Level _level)
    {
        int _attribute = _level.Table.attribute;
        gameObject.SetActive(_attribute > 0);
        if (_attribute > 0)
        {
            image_icon.sprite = Singleton<ResourceManager>.Instance.LoadSprite(8020007, string.Format("spr_level_restrain_{0:D2}", _attribute));
        }
    }
}
