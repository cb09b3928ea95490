// Stand-in for UnityEngine.UI.ScrollRect: dragging moves the content, which then
// coasts with inertia and springs back inside the view (elastic movement); positions are in the view's local space,
// screen points map to it as on an overlay canvas.
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's ScrollRect, there is no viewport, scrollbar, movement-type or scroll-wheel
    /// support: the view is always this object's own rect, and content that leaves it always
    /// springs back.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        /// <summary>
        /// Unity exposes these as settable elasticity and decelerationRate with the same defaults;
        /// here they are fixed.
        /// </summary>
        const float Elasticity = 0.1f, DecelerationRate = 0.135f;

        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] bool m_Inertia = true;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        [NonSerialized] Vector2 _velocity, _pointerStart, _contentStart, _prevPosition;
        [NonSerialized] bool _dragging, _hasPrev;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public bool inertia { get => m_Inertia; set => m_Inertia = value; }
        public Vector2 velocity { get => _velocity; set => _velocity = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }
        public float horizontalNormalizedPosition { get => GetNormalizedPosition(0); set => SetNormalizedPosition(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalizedPosition(1); set => SetNormalizedPosition(value, 1); }

        RectTransform viewRect => transform as RectTransform;

        protected override void OnDisable()
        {
            _dragging = false;
            _velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            _velocity = Vector2.zero;
            _pointerStart = LocalPoint(eventData.position);
            _contentStart = m_Content.anchoredPosition;
            _dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            var position = _contentStart + (LocalPoint(eventData.position) - _pointerStart);
            var offset = Offset(position - m_Content.anchoredPosition);
            var view = viewRect.rect.size;
            for (var axis = 0; axis < 2; axis++)
                if (offset[axis] != 0f) position[axis] += offset[axis] - Mathf.Sign(offset[axis]) * Stretch(Mathf.Abs(offset[axis]), view[axis]);
            SetContentAnchoredPosition(position);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) _dragging = false;
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            var dt = Time.unscaledDeltaTime;
            var offset = Offset(Vector2.zero);
            if (!_dragging && (offset != Vector2.zero || _velocity != Vector2.zero))
            {
                var position = m_Content.anchoredPosition;
                for (var axis = 0; axis < 2; axis++)
                {
                    if (offset[axis] != 0f)
                    {
                        // spring back inside the view
                        _velocity[axis] = 0f;
                        // Unity eases this with SmoothDamp over the elasticity time; here each
                        // frame closes 1 - e^(-2dt/Elasticity) of the gap, about a third at dt =
                        // 0.02, and snaps once under half a unit.
                        position[axis] += Mathf.Abs(offset[axis]) < 0.5f ? offset[axis] : offset[axis] * (1f - Mathf.Exp(-dt * 2f / Elasticity));
                    }
                    else if (m_Inertia)
                    {
                        _velocity[axis] *= Mathf.Pow(DecelerationRate, dt);
                        if (Mathf.Abs(_velocity[axis]) < 1f) _velocity[axis] = 0f;
                        position[axis] += _velocity[axis] * dt;
                    }
                    else _velocity[axis] = 0f;
                }
                SetContentAnchoredPosition(position);
            }
            if (_dragging && m_Inertia && _hasPrev && dt > 0f)
                _velocity = Vector2.Lerp(_velocity, (m_Content.anchoredPosition - _prevPosition) / dt, dt * 10f);
            if (_hasPrev && m_Content.anchoredPosition != _prevPosition) m_OnValueChanged.Invoke(normalizedPosition);
            _prevPosition = m_Content.anchoredPosition;
            _hasPrev = true;
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            var current = m_Content.anchoredPosition;
            if (!m_Horizontal) position.x = current.x;
            if (!m_Vertical) position.y = current.y;
            if (position != current) m_Content.anchoredPosition = position;
        }

        Vector2 LocalPoint(Vector2 screen) => viewRect.InverseTransformPoint(screen);

        // How much stretch shows when the content is pulled past the view's edge by over.
        static float Stretch(float over, float viewSize) => viewSize <= 0f ? 0f : over * viewSize / (over + viewSize) * 0.5f;

        // The content's rect in the view's space; a content smaller than the view counts as the view's size about its pivot.
        Rect ContentBounds()
        {
            var view = viewRect.rect;
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            var min = new Vector2(float.MaxValue, float.MaxValue);
            var max = new Vector2(float.MinValue, float.MinValue);
            foreach (var c in corners)
            {
                Vector2 p = viewRect.InverseTransformPoint(c);
                min = Vector2.Min(min, p);
                max = Vector2.Max(max, p);
            }
            var size = max - min;
            for (var axis = 0; axis < 2; axis++)
            {
                var excess = view.size[axis] - size[axis];
                if (excess <= 0f) continue;
                min[axis] -= excess * m_Content.pivot[axis];
                size[axis] = view.size[axis];
            }
            return new Rect(min, size);
        }

        // The move that brings the content, shifted by delta, back to cover the view on the scrolling axes.
        Vector2 Offset(Vector2 delta)
        {
            var offset = Vector2.zero;
            if (m_Content == null) return offset;
            var c = ContentBounds();
            var v = viewRect.rect;
            if (m_Horizontal) offset.x = AxisOffset(c.xMin + delta.x, c.xMax + delta.x, v.xMin, v.xMax);
            if (m_Vertical) offset.y = AxisOffset(c.yMin + delta.y, c.yMax + delta.y, v.yMin, v.yMax);
            return offset;
        }

        static float AxisOffset(float cMin, float cMax, float vMin, float vMax)
        {
            if (cMin > vMin + 0.001f) return vMin - cMin;
            if (cMax < vMax - 0.001f) return vMax - cMax;
            return 0f;
        }

        float GetNormalizedPosition(int axis)
        {
            if (m_Content == null) return 0f;
            var c = ContentBounds();
            var v = viewRect.rect;
            var hidden = c.size[axis] - v.size[axis];
            if (hidden <= 0.001f) return v.min[axis] > c.min[axis] + 0.001f ? 1f : 0f;
            return (v.min[axis] - c.min[axis]) / hidden;
        }

        void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            var c = ContentBounds();
            var v = viewRect.rect;
            var hidden = c.size[axis] - v.size[axis];
            var move = v.min[axis] - value * hidden - c.min[axis];
            if (Mathf.Abs(move) <= 0.01f) return;
            var local = m_Content.localPosition;
            local[axis] += move;
            m_Content.localPosition = local;
            _velocity[axis] = 0f;
        }
    }
}
