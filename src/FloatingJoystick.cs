/*
 * A joystick that appears where the finger lands. A press shows the background there and records
 * that point as the centre. Drags measure the pointer from that centre with the same clamp as the
 * fixed joystick, and release hides the joystick and zeroes the axes in DataStorage.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FloatingJoystick : Joystick
{
    private Vector2 joystickCenter = Vector2.zero;

    void Start()
    {
        background.gameObject.SetActive(false);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        Vector2 direction = eventData.position - joystickCenter;
        inputVector = (direction.magnitude > background.sizeDelta.x / 2f) ? direction.normalized : direction / (background.sizeDelta.x / 2f);
        handle.anchoredPosition = (inputVector * background.sizeDelta.x / 2f) * handleLimit;
        DataStorage.horizontalJoystickValue = Horizontal;
        DataStorage.verticalJoysticValue = Vertical;
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        background.gameObject.SetActive(true);
        background.position = eventData.position;
        handle.anchoredPosition = Vector2.zero;
        joystickCenter = eventData.position;
    }

    /// <summary>
    /// The handle is not recentred here; the next press does that before showing the background.
    /// </summary>
    public override void OnPointerUp(PointerEventData eventData)
    {
        background.gameObject.SetActive(false);
        inputVector = Vector2.zero;
        DataStorage.horizontalJoystickValue = 0;
        DataStorage.verticalJoysticValue = 0;
    }
}
