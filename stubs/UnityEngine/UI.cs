// Stand-in for Unity's UnityEngine.UI (and Canvas/CanvasGroup): graphics keep their values, Button
// invokes onClick on a click as Unity's does, Slider/Scrollbar keep their values, and a ScrollRect drag
// moves its content. Nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static readonly Material s_DefaultMaterial = new Material { name = "Default UI Material" };

        private Material m_Material;

        public Color color { get; set; } = Color.white;

        /// <summary>As in Unity, the default UI material while none is set.</summary>
        public Material material { get { return m_Material != null ? m_Material : s_DefaultMaterial; } set { m_Material = value; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public virtual void SetNativeSize() { }
    }

    public class Image : Graphic
    {
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        /// <summary>Sizes the rect to the sprite's pixel size.</summary>
        public override void SetNativeSize()
        {
            if (sprite != null && rectTransform != null)
            {
                rectTransform.sizeDelta = sprite.rect.size;
            }
        }
    }

    public class Text : Graphic
    {
        private string m_Text = string.Empty;

        public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        public bool interactable { get; set; } = true;

        public Image image
        {
            get { return GetComponent<Image>(); }
        }

        public virtual void OnPointerDown(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        /// <summary>
        /// Any pointer button clicks here, while Unity's Button ignores every button but the left
        /// one.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable)
            {
                onClick.Invoke();
            }
        }
    }

    public class Slider : Selectable
    {
        private float m_Value;

        /// <summary>
        /// Clamped to 0..1 with no event; Unity's Slider clamps to minValue..maxValue, rounds when
        /// wholeNumbers is set and raises onValueChanged.
        /// </summary>
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        private float m_Value;

        public ScrollEvent onValueChanged { get; } = new ScrollEvent();

        /// <summary>Setting a new value reports it to onValueChanged.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                float old = m_Value;
                m_Value = Mathf.Clamp01(value);
                if (old != m_Value)
                {
                    onValueChanged.Invoke(m_Value);
                }
            }
        }
    }

    /// <summary>Dragging moves the content by the pointer's delta.</summary>
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [NonSerialized] private bool m_Dragging;

        public RectTransform content { get; set; }
        public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            m_Dragging = isActiveAndEnabled;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (m_Dragging && content != null && isActiveAndEnabled)
            {
                // Adds the raw screen delta and never raises onValueChanged; Unity's ScrollRect
                // maps the pointer into the viewport's space, applies its movement type, and
                // raises onValueChanged as the position changes.
                content.anchoredPosition += eventData.delta;
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }
    }
}
