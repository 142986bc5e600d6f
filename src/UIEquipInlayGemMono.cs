using UnityEngine;

/// <summary>
/// The gem slots of the equipment window's weapon panel, in slot order.
/// </summary>
public class UIEquipInlayGemMono : MonoBehaviour
{
    public Lib_Gem[] array_lib_gem;
}
