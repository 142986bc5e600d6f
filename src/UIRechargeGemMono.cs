using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene references of the gem packs: the packs are copied from obj_recharge_temp (a Lib_Recharge) into
/// a row; the advert button gives free gems.
/// </summary>
public class UIRechargeGemMono : UIMono
{
    public Button button_close;
    public RectTransform rect_recharge_content;
    public GameObject obj_recharge_temp;
    public Button button_watch_ad;
    public Text text_watch_ad_times;
}
