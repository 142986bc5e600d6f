/*
 * Holds the fade image and a button that UITransitionsFade reaches through GetUIMono.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITransitionsFadeMono : UIMono
{
    public Image image;
    public Button button;
}
