// Stand-in for the maker's Talmenix runtime library: pointer and gesture components that take the EventSystem's events and call the handlers registered through the extensions.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Talmenix.CodingTools
{
    public class DownEvent : MonoBehaviour, IPointerDownHandler
    {
        internal Action<DownEvent> handler;

        public PointerEventData PointerEventData { get; private set; }

        public void OnPointerDown(PointerEventData eventData)
        {
            PointerEventData = eventData;
            handler?.Invoke(this);
        }
    }

    public class UpEvent : MonoBehaviour, IPointerUpHandler
    {
        internal Action<UpEvent> handler;

        public PointerEventData PointerEventData { get; private set; }

        public void OnPointerUp(PointerEventData eventData)
        {
            PointerEventData = eventData;
            handler?.Invoke(this);
        }
    }

    public class ClickEvent : MonoBehaviour, IPointerClickHandler
    {
        internal Action<ClickEvent> handler;

        public PointerEventData PointerEventData { get; private set; }

        public void OnPointerClick(PointerEventData eventData)
        {
            PointerEventData = eventData;
            handler?.Invoke(this);
        }
    }

    public enum LimitShaft
    {
        None,
        Y,
        Normal
    }

    /// <summary>
    /// Drags its object after the pointer through a camera, keeping the grab offset and the
    /// object's depth; a limit keeps the movement along one axis.
    /// </summary>
    public class DragEvent3D : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        internal Camera camera;
        internal Action<DragEvent3D> down;
        internal Action<DragEvent3D> drag;
        internal Action<DragEvent3D> up;
        private bool _updatePosition = true;
        private LimitShaft _limit;
        private Vector3 _axis;
        private Vector3 _offset;
        private Vector3 _start;

        public PointerEventData PointerEventData { get; private set; }

        public DragEvent3D SetUpdatePositionState(bool update)
        {
            _updatePosition = update;
            return this;
        }

        public DragEvent3D SetLimitShaft(LimitShaft limit)
        {
            _limit = limit;
            _axis = limit == LimitShaft.Y ? Vector3.up : Vector3.forward;
            return this;
        }

        public DragEvent3D SetAxisLimit(LimitShaft limit, Vector3 axis)
        {
            _limit = limit;
            _axis = axis.normalized;
            return this;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            PointerEventData = eventData;
            _start = transform.position;
            _offset = transform.position - PointerWorld(eventData.position);
            down?.Invoke(this);
        }

        public void OnDrag(PointerEventData eventData)
        {
            PointerEventData = eventData;
            if (_updatePosition)
            {
                Vector3 target = PointerWorld(eventData.position) + _offset;
                if (_limit != LimitShaft.None)
                {
                    target = _start + _axis * Vector3.Dot(target - _start, _axis);
                }

                transform.position = target;
            }

            drag?.Invoke(this);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            PointerEventData = eventData;
            up?.Invoke(this);
        }

        private Vector3 PointerWorld(Vector2 screen)
        {
            Camera cam = camera ? camera : Camera.main;
            float depth = cam.WorldToScreenPoint(transform.position).z;
            return cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, depth));
        }
    }

    /// <summary>
    /// Drags a UI object after the pointer; the stand-in's canvases have no camera.
    /// </summary>
    public class DragEvent2D : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        internal Action<DragEvent2D> down;
        internal Action<DragEvent2D> drag;
        internal Action<DragEvent2D> up;
        private bool _updatePosition = true;

        public PointerEventData PointerEventData { get; private set; }

        public DragEvent2D SetUpdatePositionState(bool update)
        {
            _updatePosition = update;
            return this;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            PointerEventData = eventData;
            down?.Invoke(this);
        }

        public void OnDrag(PointerEventData eventData)
        {
            PointerEventData = eventData;
            if (_updatePosition && RectTransformUtility.ScreenPointToWorldPointInRectangle((RectTransform)transform, eventData.position, null, out Vector3 world))
            {
                transform.position = world;
            }

            drag?.Invoke(this);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            PointerEventData = eventData;
            up?.Invoke(this);
        }
    }

    /// <summary>
    /// Turns its object around an axis as the pointer circles it on screen; reports each turn's
    /// angle in degrees, counter-clockwise on screen positive.
    /// </summary>
    public class TurnEvent : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        public enum TurnShaftType
        {
            Z
        }

        public enum TurnDirectionType
        {
            逆时针
        }

        internal Camera camera;
        internal Action down;
        internal Action<float> turn;
        internal Action end;
        private TurnDirectionType? _direction;
        private bool _rectify;
        private Vector2 _last;

        /// <summary>
        /// Z, the object's forward axis, is the only shaft.
        /// </summary>
        public TurnEvent SetShaft(TurnShaftType shaft) => this;

        public TurnEvent SetTurnDirection(TurnDirectionType direction)
        {
            _direction = direction;
            return this;
        }

        /// <summary>
        /// Turns the object the way the pointer turns as seen from the camera, also when the axis
        /// points toward it.
        /// </summary>
        public TurnEvent DirectionRectify()
        {
            _rectify = true;
            return this;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _last = eventData.position - Center();
            down?.Invoke();
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector2 now = eventData.position - Center();
            float angle = Vector2.SignedAngle(_last, now);
            _last = now;
            if (_direction == TurnDirectionType.逆时针 && angle < 0f)
            {
                return;
            }

            Vector3 axis = transform.forward;
            bool toward = _rectify && Vector3.Dot(axis, Cam().transform.forward) < 0f;
            transform.rotation = Quaternion.AngleAxis(toward ? -angle : angle, axis) * transform.rotation;
            turn?.Invoke(angle);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            end?.Invoke();
        }

        private Camera Cam() => camera ? camera : Camera.main;

        private Vector2 Center() => Cam().WorldToScreenPoint(transform.position);
    }

    public enum EightDirectionType
    {
        上,
        下,
        左,
        右,
        左上,
        左下,
        右上,
        右下
    }

    /// <summary>
    /// Reads swipes of the pointer (press to release, 50 pixels at least) as one of eight
    /// directions.
    /// </summary>
    public class EightDirectionEvent : MonoSingleton<EightDirectionEvent>
    {
        private readonly List<Action<EightDirectionType>> _handlers = new List<Action<EightDirectionType>>();
        private Vector2 _start;

        public void OnUpdate(Action<EightDirectionType> handler) => _handlers.Add(handler);

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                _start = Input.mousePosition;
            }

            if (!Input.GetMouseButtonUp(0))
            {
                return;
            }

            Vector2 swipe = (Vector2)Input.mousePosition - _start;
            if (swipe.magnitude < 50f)
            {
                return;
            }

            float angle = Mathf.Repeat(Mathf.Atan2(swipe.y, swipe.x) * Mathf.Rad2Deg + 22.5f, 360f);
            EightDirectionType[] byAngle = { EightDirectionType.右, EightDirectionType.右上, EightDirectionType.上, EightDirectionType.左上, EightDirectionType.左, EightDirectionType.左下, EightDirectionType.下, EightDirectionType.右下 };
            EightDirectionType direction = byAngle[Mathf.Min((int)(angle / 45f), 7)];
            foreach (Action<EightDirectionType> handler in _handlers.ToArray())
            {
                handler(direction);
            }
        }
    }

    /// <summary>
    /// Hands the engine's trigger messages on to the registered handlers while enabled.
    /// </summary>
    public class MonoOnTrigger : MonoBehaviour
    {
        internal Action<Collider> enter;
        internal Action<Collider> exit;

        private void OnTriggerEnter(Collider other)
        {
            if (enabled)
            {
                enter?.Invoke(other);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (enabled)
            {
                exit?.Invoke(other);
            }
        }
    }

    public static class PointerEventExtension
    {
        private static T Get<T>(GameObject go) where T : Component => go.GetComponent<T>() ?? go.AddComponent<T>();

        /// <summary>
        /// Dragged and trigger objects need a collider; a placeholder gets a blank box.
        /// </summary>
        internal static void EnsureCollider(GameObject go)
        {
            if (go.GetComponent<Collider>() == null)
            {
                go.GetComponent<BoxCollider>();
            }
        }

        public static DownEvent OnDown(this GameObject go, Action<DownEvent> handler)
        {
            DownEvent e = Get<DownEvent>(go);
            e.handler = handler;
            return e;
        }

        public static DownEvent OnDown(this GameObject go, Action handler) => go.OnDown(e => handler());

        public static DownEvent OnDown(this Component c, Action<DownEvent> handler) => c.gameObject.OnDown(handler);

        public static UpEvent OnUp(this Component c, Action<UpEvent> handler)
        {
            UpEvent e = Get<UpEvent>(c.gameObject);
            e.handler = handler;
            return e;
        }

        public static ClickEvent OnClick(this Component c, Action<ClickEvent> handler)
        {
            ClickEvent e = Get<ClickEvent>(c.gameObject);
            e.handler = handler;
            return e;
        }

        public static DragEvent3D OnDrag3D(this GameObject go, Camera camera, Action<DragEvent3D> down, Action<DragEvent3D> drag, Action<DragEvent3D> up)
        {
            EnsureCollider(go);
            DragEvent3D e = Get<DragEvent3D>(go);
            e.camera = camera;
            e.down = down;
            e.drag = drag;
            e.up = up;
            return e;
        }

        public static DragEvent3D OnDrag3D(this Component c, Camera camera, Action<DragEvent3D> down, Action<DragEvent3D> drag, Action<DragEvent3D> up)
            => c.gameObject.OnDrag3D(camera, down, drag, up);

        public static DragEvent2D OnDrag2D(this Component c, Canvas canvas, Action<DragEvent2D> down, Action<DragEvent2D> drag, Action<DragEvent2D> up)
        {
            DragEvent2D e = Get<DragEvent2D>(c.gameObject);
            e.down = down;
            e.drag = drag;
            e.up = up;
            return e;
        }

        public static TurnEvent OnTurn(this Component c, Camera camera, Action down, Action<float> turn, Action end)
        {
            TurnEvent e = Get<TurnEvent>(c.gameObject);
            e.camera = camera;
            e.down = down;
            e.turn = turn;
            e.end = end;
            return e;
        }

        public static MonoOnTrigger OnTrigger(this Component c, Action<Collider> enter, Action<Collider> stay = null, Action<Collider> exit = null)
        {
            EnsureCollider(c.gameObject);
            MonoOnTrigger e = Get<MonoOnTrigger>(c.gameObject);
            e.enter = enter;
            e.exit = exit;
            return e;
        }
    }

    public static class RayExtension
    {
        /// <summary>
        /// Whether the camera's ray through the world point hits the target's collider boxes; a
        /// placeholder target gets a unit box.
        /// </summary>
        public static bool IsRayHit(this GameObject target, Camera camera, Vector3 worldPosition) => target.IsRayHit(camera, (Vector2)camera.WorldToScreenPoint(worldPosition));

        /// <summary>
        /// The same through a screen point.
        /// </summary>
        public static bool IsRayHit(this GameObject target, Camera camera, Vector2 screenPosition)
        {
            Ray ray = camera.ScreenPointToRay(screenPosition);
            PointerEventExtension.EnsureCollider(target);
            foreach (Collider c in target.GetComponentsInChildren<Collider>())
            {
                if (c.enabled && c.Raycast(ray, out RaycastHit hit, float.MaxValue))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
