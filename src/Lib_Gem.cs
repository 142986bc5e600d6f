using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One gem slot of the selected weapon: empty, holding a gem, or locked past the weapon's slot count.
/// </summary>
public class Lib_Gem : MonoBehaviour
{
    public Button button_gem;
    public Image image_icon;
    public Text text_attribute;
    public GameObject obj_lock;

    public void Refresh(bool _is_open, ItemActor _gem)
    {
        obj_lock.SetActive(!_is_open);
        image_icon.gameObject.SetActive(_gem != null);
        text_attribute.gameObject.SetActive(_gem != null);
        if (_gem == null)
        {
            return;
        }
        image_icon.sprite = Lib_Item.LoadItemIcon(_gem);
        text_attribute.text = string.Format("{0} +{1}", CSVHelper.GetText(UIUtility.GetGemText(_gem.GemData.GemType)), _gem.GemData.Lv);
    }
}
