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

/// <summary>
/// Base of the on-screen joysticks: receives the pointer events through virtual handlers that the
/// subclasses override, and exposes the clamped input vector as Horizontal and Vertical.
/// </summary>
public abstract class Joystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public RectTransform background;
    public RectTransform handle;

    /// <summary>
    /// How far the handle travels, as a share of the background's radius.
    /// </summary>
    public float handleLimit = 1f;
    public JoystickMode joystickMode = JoystickMode.AllAxis;

    protected Vector2 inputVector = Vector2.zero;

    public float Horizontal { get { return inputVector.x; } }
    public float Vertical { get { return inputVector.y; } }

    public virtual void OnDrag(PointerEventData eventData)
    {
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Zeroes the axis the mode does not allow, so a Horizontal joystick never reports Vertical.
    /// </summary>
    protected void ClampJoystick()
    {
        if (joystickMode == JoystickMode.Horizontal)
        {
            inputVector = new Vector2(inputVector.x, 0f);
        }
        if (joystickMode == JoystickMode.Vertical)
        {
            inputVector = new Vector2(0f, inputVector.y);
        }
    }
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
        background.gameObject.SetActive(false);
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
