// Stand-in for the Unity engine: the EventSystem sends the pointer that the player drives to the handlers on the target object.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }

        public Vector3 worldPosition { get; set; }
    }

    public class PointerEventData
    {
        public Vector2 position { get; set; }

        public RaycastResult pointerCurrentRaycast { get; set; }

        public bool dragging { get; set; }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    /// <summary>
    /// The one pointer: down on a target (or on nothing), moves, up. Handlers are looked up from
    /// the target upwards, as Unity's ExecuteEvents does.
    /// </summary>
    public static class EventSystem
    {
        private static PointerEventData _data;
        private static GameObject _pressed;

        public static void PointerDown(GameObject target, Vector2 screenPosition)
        {
            Input.SetPointer(screenPosition, true);
            _data = new PointerEventData { position = screenPosition };
            if (target != null && !Reachable(target))
            {
                target = null;
            }

            Raycast(target);
            // Unity looks up the drag target apart from the press target; here down, click and
            // drag events all go to the one object chosen on this line.
            _pressed = Handler<IPointerDownHandler>(target) ?? Handler<IPointerClickHandler>(target) ?? Handler<IDragHandler>(target) ?? target;
            Send<IPointerDownHandler>(_pressed, h => h.OnPointerDown(_data));
        }

        public static void PointerMove(Vector2 screenPosition)
        {
            Input.SetPointer(screenPosition, Input.GetMouseButton(0));
            if (_data == null)
            {
                return;
            }

            _data.position = screenPosition;
            Raycast(null);
            // A move of any size starts a drag here, while Unity waits until the pointer passes
            // its drag threshold.
            if (!_data.dragging)
            {
                _data.dragging = true;
                Send<IBeginDragHandler>(_pressed, h => h.OnBeginDrag(_data));
            }

            Send<IDragHandler>(_pressed, h => h.OnDrag(_data));
        }

        public static void PointerUp()
        {
            Input.SetPointer(Input.mousePosition, false);
            if (_data == null)
            {
                return;
            }

            PointerEventData data = _data;
            GameObject pressed = _pressed;
            _data = null;
            _pressed = null;
            Send<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
            if (data.dragging)
            {
                Send<IEndDragHandler>(pressed, h => h.OnEndDrag(data));
            }
            else
            {
                Send<IPointerClickHandler>(pressed, h => h.OnPointerClick(data));
            }
        }

        /// <summary>
        /// The ray passes through an object whose colliders are all disabled.
        /// </summary>
        private static bool Reachable(GameObject target)
        {
            Collider[] colliders = target.GetComponents<Collider>();
            return colliders.Length == 0 || System.Array.Exists(colliders, c => c.enabled);
        }

        private static void Raycast(GameObject target)
        {
            Camera cam = Camera.main;
            if (target != null)
            {
                _data.pointerCurrentRaycast = new RaycastResult { gameObject = target, worldPosition = target.transform.position };
                return;
            }

            if (cam && Physics.Raycast(cam.ScreenPointToRay(_data.position), out RaycastHit hit))
            {
                _data.pointerCurrentRaycast = new RaycastResult { gameObject = hit.collider.gameObject, worldPosition = hit.point };
                return;
            }

            _data.pointerCurrentRaycast = new RaycastResult { worldPosition = cam ? cam.ScreenToWorldPoint(_data.position) : Vector3.zero };
        }

        private static GameObject Handler<T>(GameObject target)
        {
            for (Transform t = target ? target.transform : null; t != null; t = t.parent)
            {
                foreach (T h in t.gameObject.GetComponents<T>())
                {
                    if (h is Behaviour b && b.isActiveAndEnabled)
                    {
                        return t.gameObject;
                    }
                }
            }

            return null;
        }

        private static void Send<T>(GameObject go, System.Action<T> call)
        {
            if (!go || !go.activeInHierarchy)
            {
                return;
            }

            foreach (T h in go.GetComponents<T>())
            {
                if (h is Behaviour b && b.isActiveAndEnabled)
                {
                    try
                    {
                        call(h);
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
