/*
 * Base for on-screen joysticks. It receives pointer press, drag and release from the EventSystem,
 * leaves those handlers empty for subclasses to override, and exposes the inputVector that
 * subclasses set as the Horizontal and Vertical axes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Joystick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    [Header("Components")]
    public RectTransform background;
    public RectTransform handle;

    [Header("Options")]
    [Range(0, 2)] public float handleLimit = 1;

    [HideInInspector] public Vector2 inputVector = Vector2.zero;

    public virtual void OnDrag(PointerEventData eventData)
    {
    }
    public virtual void OnPointerDown(PointerEventData eventData)
    {
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
    }

    public float Horizontal { get { return inputVector.x; } }
    public float Vertical { get { return inputVector.y; } }
}
