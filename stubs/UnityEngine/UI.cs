// Stand-in for Unity's UI and event types: Canvas, CanvasGroup, Animator (parameters and
// triggers kept; there are no clips, so no animation events), Camera, RectTransformUtility (a
// screen-space canvas, where a screen point is a world point), the UnityEngine.UI components,
// UnityEvent and the pointer event data with the drag and drop handler interfaces.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; !ReferenceEquals(t, null); t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null)
                        root = c;
                }
                return root;
            }
        }
    }

    public class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts = true;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return FindObjectOfType<Camera>(); }
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>The states of the animator's controller, as the scene sets them up.</summary>
        public List<string> states = new List<string>();
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly HashSet<string> triggers = new HashSet<string>();
        public string currentState;

        /// <summary>
        /// Hashes with a simple 17-then-times-31 sum, so the values differ from Unity's
        /// StringToHash. HasState hashes with the same function, so the two agree with each other.
        /// </summary>
        public static int StringToHash(string name)
        {
            int hash = 17;
            foreach (char c in name)
                hash = hash * 31 + c;
            return hash;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        /// <summary>
        /// A trigger stays in the set until a caller clears it. Unity resets a trigger once a
        /// transition consumes it.
        /// </summary>
        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        /// <summary>
        /// The layer index is ignored here. Unity looks only in the given layer.
        /// </summary>
        public bool HasState(int layerIndex, int stateNameHash)
        {
            return states.Exists(s => StringToHash(s) == stateNameHash);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            currentState = stateName;
        }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            return true;
        }

        /// <summary>
        /// Returns the world point unchanged and ignores the camera. Unity projects the point
        /// through a camera when one is given.
        /// </summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return worldPoint;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public Font font;
    }

    public class GraphicRaycaster : Behaviour
    {
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
    }

    public class AspectRatioFitter : Behaviour
    {
        public float aspectRatio;
    }

    public class LayoutElement : Behaviour
    {
        public float preferredWidth, preferredHeight;
    }

    public class HorizontalLayoutGroup : Behaviour
    {
        public TextAnchor childAlignment;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 pressPosition;
        public Camera pressEventCamera;
        public GameObject pointerDrag;
    }

    public interface IEventSystemHandler
    {
    }

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
