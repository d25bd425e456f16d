// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.EventSystems, RectTransformUtility), written from the game's callers.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Assigning value here calls no listeners, unlike Unity's Slider, which raises onValueChanged
    /// when the clamped value changes.
    /// </summary>
    public static class RectTransformUtility
    {
        // No real camera here: the screen point is the world point's x and y.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => new Vector2(worldPoint.x, worldPoint.y);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        public int fontSize { get; set; } = 14;
    }

    public class Image : Behaviour
    {
        float m_fill = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return m_fill; }
            set { m_fill = Math.Clamp(value, 0f, 1f); }
        }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
    }

    public class Slider : Selectable
    {
        float m_min;
        float m_max = 1f;
        float m_value;

        public float minValue
        {
            get { return m_min; }
            set { m_min = value; this.value = m_value; }
        }

        public float maxValue
        {
            get { return m_max; }
            set { m_max = value; this.value = m_value; }
        }

        // Kept within minValue..maxValue.
        public float value
        {
            get { return m_value; }
            set { m_value = Math.Max(m_min, Math.Min(m_max, value)); }
        }
    }

    public class InputField : Selectable
    {
        string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }
}
