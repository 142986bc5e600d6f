using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A button that also reports the moment it is pressed down (the battle's defense button acts on
/// the press, not on the release).
/// </summary>
public class UIPointerDownButton : Button
{
    public event Action onPointerDown;

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        if (!interactable || onPointerDown == null)
        {
            return;
        }
        onPointerDown();
    }
}
