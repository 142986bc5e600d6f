using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Reports a click on its UI object (with the pointer's screen position) to onClick.
/// </summary>
public class UIPointEventTrigger : MonoBehaviour, IPointerClickHandler
{
    public Action<PointerEventData> onClick;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(eventData);
        }
    }
}
