/*
 * On-screen touch joysticks that turn pointer events into an input vector and a handle offset.
 * Both kinds measure the drag from a center point, scale it by half the background width, clamp
 * it, and reset on release. The fixed kind takes its center once at Start, while the floating kind
 * moves its background to each new touch.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public enum JoystickMode
{
    AllAxis,
    Horizontal,
    Vertical,
}

//MOBILE
public class FixedJoystick : Joystick
{
    Vector2 joystickPosition = Vector2.zero;
    private Camera cam = new Camera();

    void Start()
    {
        // Computed only once, so every later OnDrag measures from this screen point.
        joystickPosition = RectTransformUtility.WorldToScreenPoint(cam, background.position);

    }

	public override void OnDrag(PointerEventData eventData)
    {
        Vector2 direction = eventData.position - joystickPosition;
        // With a background 200 wide (radius 100), a drag 50 px right gives (0.5, 0), and a drag
        // 300 px right is capped to the unit vector (1, 0).
        inputVector = (direction.magnitude > background.sizeDelta.x / 2f) ? direction.normalized : direction / (background.sizeDelta.x / 2f);
        ClampJoystick();
        // The handle offset is the input scaled back to the radius and by handleLimit, so a full
        // push at limit 1 puts the handle 100 px out.
        handle.anchoredPosition = (inputVector * background.sizeDelta.x / 2f) * handleLimit;
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        OnDrag(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        inputVector = Vector2.zero;
        handle.anchoredPosition = Vector2.zero;
    }
}

//MOBILE
public class FloatingJoystick : Joystick
{
    Vector2 joystickCenter = Vector2.zero;

    void Start()
    {
        background.gameObject.SetActive(true);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        Vector2 direction = eventData.position - joystickCenter;
        inputVector = (direction.magnitude > background.sizeDelta.x / 2f) ? direction.normalized : direction / (background.sizeDelta.x / 2f);
        ClampJoystick();
        handle.anchoredPosition = (inputVector * background.sizeDelta.x / 2f) * handleLimit;
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        background.gameObject.SetActive(true);
        // The joystick is recentered under the touch, so every press starts from zero input.
        background.position = eventData.position;
        handle.anchoredPosition = Vector2.zero;
        joystickCenter = eventData.position;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        background.gameObject.SetActive(false);
        inputVector = Vector2.zero;
    }
}
