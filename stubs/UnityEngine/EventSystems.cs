// Stand-in for UnityEngine.EventSystems: UIBehaviour, EventSystem, event data, handler interfaces and EventTrigger.
// Nothing reads a device here: a test gives pointer input through EventSystem's stand-in hooks, which send the
// handler calls (down, up, click, begin drag, drag, end drag, drop) up the hierarchy as Unity's input module does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public Vector2 screenPosition;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }

        GameObject _pointerPress;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        public bool eligibleForClick { get; set; }
        public bool dragging { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerDrag { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject lastPress { get; private set; }
        public GameObject pointerPress
        {
            get => _pointerPress;
            set
            {
                if (_pointerPress == value) return;
                lastPress = _pointerPress;
                _pointerPress = value;
            }
        }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        const float DragThreshold = 10f, DoubleClickTime = 0.3f;
        static readonly List<EventSystem> Systems = new List<EventSystem>();
        static readonly Dictionary<int, PointerEventData> Pointers = new Dictionary<int, PointerEventData>();

        static EventSystem() => EngineHost.OnReset += () => { Systems.Clear(); Pointers.Clear(); };

        /// <summary>The pointer data belongs to the scene's event system: a scene loaded alone starts without it.</summary>
        internal static void ForgetPointers() => Pointers.Clear();

        public static EventSystem current
        {
            get => Systems.Count > 0 ? Systems[0] : null;
            set
            {
                Systems.Remove(value);
                if (value != null) Systems.Insert(0, value);
            }
        }

        protected override void OnEnable() { if (!Systems.Contains(this)) Systems.Add(this); }
        protected override void OnDisable() => Systems.Remove(this);

        // ---- stand-in input ----

        /// <summary>Stand-in only: the pointer goes down over target (the object a raycast hit) at a screen position.</summary>
        public static void PointerDown(GameObject target, Vector2 position, int pointerId = 0)
        {
            var e = Pointer(pointerId);
            var over = Hit(target);
            e.position = position;
            e.delta = Vector2.zero;
            e.pressPosition = position;
            e.eligibleForClick = true;
            e.dragging = false;
            e.pointerEnter = over;
            e.pointerCurrentRaycast = new RaycastResult { gameObject = over, screenPosition = position };
            var pressed = ExecuteHierarchy<IPointerDownHandler>(over, h => h.OnPointerDown(e)) ?? HandlerOf<IPointerClickHandler>(over);
            var now = Time.unscaledTime;
            if (pressed != null && pressed == e.lastPress && now - e.clickTime < DoubleClickTime) e.clickCount++;
            else e.clickCount = 1;
            e.clickTime = now;
            e.pointerPress = pressed;
            e.rawPointerPress = over;
            // Unity's input module also sends InitializePotentialDrag to the drag handler and
            // changes the selected object on press. This stub does neither, and it sends no
            // pointer enter or exit.
            e.pointerDrag = HandlerOf<IDragHandler>(over);
        }

        /// <summary>Stand-in only: the pressed pointer moves to a screen position (a drag once it passes the drag threshold).</summary>
        public static void PointerMove(Vector2 position, int pointerId = 0)
        {
            var e = Pointer(pointerId);
            e.delta = position - e.position;
            e.position = position;
            if (e.pointerDrag == null) return;
            if (!e.dragging && (position - e.pressPosition).sqrMagnitude >= DragThreshold * DragThreshold)
            {
                Execute<IBeginDragHandler>(e.pointerDrag, h => h.OnBeginDrag(e));
                e.dragging = true;
            }
            // Unity's input module skips drag handling when the pointer has not moved (zero
            // delta). This stub still sends OnDrag for a move to the same position once dragging.
            if (!e.dragging) return;
            if (e.pointerPress != e.pointerDrag)
            {
                Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
                e.eligibleForClick = false;
                e.pointerPress = null;
                e.rawPointerPress = null;
            }
            Execute<IDragHandler>(e.pointerDrag, h => h.OnDrag(e));
        }

        /// <summary>Stand-in only: the pointer comes up at a screen position over releasedOver (null: over nothing that takes rays).</summary>
        public static void PointerUp(GameObject releasedOver, Vector2 position, int pointerId = 0)
        {
            var e = Pointer(pointerId);
            var over = Hit(releasedOver);
            e.delta = position - e.position;
            e.position = position;
            e.pointerCurrentRaycast = new RaycastResult { gameObject = over, screenPosition = position };
            Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
            var clickHandler = HandlerOf<IPointerClickHandler>(over);
            if (e.pointerPress != null && e.pointerPress == clickHandler && e.eligibleForClick)
                Execute<IPointerClickHandler>(e.pointerPress, h => h.OnPointerClick(e));
            else if (e.pointerDrag != null && e.dragging)
                ExecuteHierarchy<IDropHandler>(over, h => h.OnDrop(e));
            e.eligibleForClick = false;
            e.pointerPress = null;
            e.rawPointerPress = null;
            if (e.pointerDrag != null && e.dragging) Execute<IEndDragHandler>(e.pointerDrag, h => h.OnEndDrag(e));
            e.dragging = false;
            e.pointerDrag = null;
            e.pointerEnter = over;
        }

        /// <summary>Stand-in only: a tap on target: down then up over it at its screen position.</summary>
        public static void Click(GameObject target, int pointerId = 0)
        {
            var at = target != null ? (Vector2)target.transform.position : Vector2.zero;
            PointerDown(target, at, pointerId);
            PointerUp(target, at, pointerId);
        }

        /// <summary>Stand-in only: presses on target at from, moves to to in steps, and releases there over releasedOver
        /// (by default target; it counts only if it still takes rays).</summary>
        public static void Drag(GameObject target, Vector2 from, Vector2 to, int steps = 5, GameObject releasedOver = null, int pointerId = 0)
        {
            PointerDown(target, from, pointerId);
            for (var i = 1; i <= steps; i++) PointerMove(Vector2.Lerp(from, to, (float)i / steps), pointerId);
            PointerUp(releasedOver ?? target, to, pointerId);
        }

        /// <summary>Stand-in only: the event data kept for a pointer (as the input module keeps it between events).</summary>
        public static PointerEventData Pointer(int pointerId = 0)
        {
            if (!Pointers.TryGetValue(pointerId, out var e)) Pointers[pointerId] = e = new PointerEventData(current) { pointerId = pointerId };
            return e;
        }

        // A ray hits target unless it is inactive, a CanvasGroup above it blocks rays, or its graphics don't take rays.
        static GameObject Hit(GameObject target)
        {
            // Unlike Unity's GraphicRaycaster, which finds the object under the screen position,
            // this stub takes the object it is given as the hit and ignores the position.
            if (target == null || !target.activeInHierarchy) return null;
            for (var t = target.transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.blocksRaycasts) return null;
            var graphics = target.GetComponents<UI.Graphic>();
            // An object with no Graphic component still counts as hit here, while a graphic
            // raycaster in Unity only ever hits graphics.
            if (graphics.Length > 0 && !graphics.Any(g => g.isActiveAndEnabled && g.raycastTarget)) return null;
            return target;
        }

        static IEnumerable<T> Handlers<T>(GameObject go) where T : class =>
            go == null ? Enumerable.Empty<T>() :
            go.GetComponents<Component>().Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>();

        static GameObject HandlerOf<T>(GameObject go) where T : class
        {
            for (var t = go != null ? go.transform : null; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
            return null;
        }

        static bool Execute<T>(GameObject go, Action<T> call) where T : class
        {
            var any = false;
            foreach (var h in Handlers<T>(go).ToList())
            {
                if (h is Object o && o == null) continue;
                any = true;
                try { call(h); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
            return any;
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class
        {
            for (var t = go != null ? go.transform : null; t != null; t = t.parent)
                if (Execute(t.gameObject, call)) return t.gameObject;
            return null;
        }
    }

    public enum EventTriggerType
    {
        PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected,
        Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel
    }

    /// <summary>
    /// Unity's EventTrigger also handles enter, exit, scroll, select, deselect, move, submit,
    /// cancel, update-selected and initialize-potential-drag. This stub implements only seven
    /// handlers, so entries with those other event IDs never fire.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
        IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [FormerlySerializedAs("delegates"), SerializeField] List<Entry> m_Delegates;

        public List<Entry> triggers
        {
            get => m_Delegates ?? (m_Delegates = new List<Entry>());
            set => m_Delegates = value;
        }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var entry in triggers.ToList())
                if (entry.eventID == id) entry.callback?.Invoke(eventData);
        }

        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public virtual void OnBeginDrag(PointerEventData eventData) => Execute(EventTriggerType.BeginDrag, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
        public virtual void OnEndDrag(PointerEventData eventData) => Execute(EventTriggerType.EndDrag, eventData);
        public virtual void OnDrop(PointerEventData eventData) => Execute(EventTriggerType.Drop, eventData);
    }
}
