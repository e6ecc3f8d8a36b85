/*
 * Stand-in for Unity's RectTransform, the uGUI components and the UI event types, written for the
 * game scripts in src/. It is not Unity's code: only the members the scripts call. Nothing is
 * drawn and no events are raised by the stand-in; tests call the handlers themselves.
 */
namespace UnityEngine
{
    // A UI transform. No layout is done: anchoredPosition is the x,y of the local position.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { Vector3 p = localPosition; return new Vector2(p.x, p.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public static class RectTransformUtility
    {
        // The game passes `new Camera()`, which is not on a GameObject and so counts as none: an
        // overlay canvas, where world and screen coordinates are the same.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return new Vector2(worldPoint.x, worldPoint.y);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public struct SpriteState
    {
        public Sprite pressedSprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public SpriteState spriteState;
    }

    public class Button : Selectable
    {
    }

    public class Slider : Selectable
    {
        public float value;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
}
