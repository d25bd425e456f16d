/*
 * Turns touches on a joystick fixed in place into a direction. Start finds the background's screen
 * point once, each press or drag measures the pointer from that point, places the handle and
 * copies the axes to DataStorage, and release zeroes them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FixedJoystick : Joystick
{
    [Header("Fixed Joystick")]
    private Vector2 joystickPosition = Vector2.zero;
    private Camera cam = new Camera();
    void Start()
    {
        joystickPosition = RectTransformUtility.WorldToScreenPoint(cam, background.position);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        Vector2 direction = eventData.position - joystickPosition;
        // Magnitude stays at most 1: at width 200, a pointer 50 px to the right gives (0.5, 0) and
        // one 300 px to the right gives (1, 0).
        inputVector = (direction.magnitude > background.sizeDelta.x / 2f) ? direction.normalized : direction / (background.sizeDelta.x / 2f);
        handle.anchoredPosition = (inputVector * background.sizeDelta.x / 2f) * handleLimit;
        DataStorage.horizontalJoystickValue = Horizontal;
        DataStorage.verticalJoysticValue = Vertical;
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        OnDrag(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        inputVector = Vector2.zero;
        handle.anchoredPosition = Vector2.zero;
        DataStorage.horizontalJoystickValue = 0;
        DataStorage.verticalJoysticValue = 0;
    }
}
