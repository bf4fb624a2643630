// Stand-in for Unity's UnityEngine.UI.ScrollRect (not the real engine): moves its content RectTransform inside
// the viewport (or its own rect). The normalized positions are measured from the content's and the view's
// rects (0 = left/bottom, 1 = right/top); setting one moves the content; a scroll event moves the content by
// scrollDelta × scrollSensitivity, kept inside the view (as the Clamped movement type; there is no elastic or
// inertial movement and no dragging). onValueChanged runs in LateUpdate when the content moved, as in Unity.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IScrollHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] float m_ScrollSensitivity = 1f;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        [NonSerialized] Vector2 m_PrevPosition;
        [NonSerialized] bool m_HasPrev;

        protected ScrollRect() { }

        RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }

        // The view's and the content's extents on an axis, in the view's local space.
        bool GetBounds(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
        {
            viewMin = viewSize = contentMin = contentSize = 0f;
            var view = viewRect;
            if (view == null || m_Content == null) return false;
            var vr = view.rect;
            viewMin = axis == 0 ? vr.xMin : vr.yMin;
            viewSize = axis == 0 ? vr.width : vr.height;
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            float min = float.PositiveInfinity, max = float.NegativeInfinity;
            foreach (var c in corners)
            {
                var p = view.InverseTransformPoint(c);
                float v = axis == 0 ? p.x : p.y;
                if (v < min) min = v;
                if (v > max) max = v;
            }
            contentMin = min;
            contentSize = max - min;
            return true;
        }

        float GetNormalizedPosition(int axis)
        {
            if (!GetBounds(axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)) return 0f;
            if (contentSize <= viewSize + 0.001f) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        void SetNormalizedPosition(float value, int axis)
        {
            if (!GetBounds(axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)) return;
            float hidden = contentSize - viewSize;
            float newContentMin = viewMin - value * hidden;
            float move = newContentMin - contentMin;
            if (Math.Abs(move) <= 0.01f) return;
            // the move is in the view's space; turn it into the content parent's space
            var view = viewRect;
            Vector3 delta = axis == 0 ? new Vector3(move, 0f, 0f) : new Vector3(0f, move, 0f);
            Vector3 worldFrom = view.TransformPoint(Vector3.zero), worldTo = view.TransformPoint(delta);
            var parent = m_Content.parent;
            Vector3 localFrom = parent != null ? parent.InverseTransformPoint(worldFrom) : worldFrom;
            Vector3 localTo = parent != null ? parent.InverseTransformPoint(worldTo) : worldTo;
            m_Content.localPosition = m_Content.localPosition + (localTo - localFrom);
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }
        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || m_Content == null) return;
            Vector2 delta = data.scrollDelta;
            delta.y *= -1f; // a scroll down is positive, while up is positive in the UI
            if (m_Vertical && !m_Horizontal) { if (Math.Abs(delta.x) > Math.Abs(delta.y)) delta.y = delta.x; delta.x = 0f; }
            if (m_Horizontal && !m_Vertical) { if (Math.Abs(delta.y) > Math.Abs(delta.x)) delta.x = delta.y; delta.y = 0f; }
            for (int axis = 0; axis < 2; axis++)
            {
                float d = (axis == 0 ? delta.x : delta.y) * m_ScrollSensitivity;
                if (d == 0f || !(axis == 0 ? m_Horizontal : m_Vertical)) continue;
                if (!GetBounds(axis, out _, out float viewSize, out _, out float contentSize)) continue;
                float hidden = contentSize - viewSize;
                if (hidden <= 0f) continue;
                // content moving up (+d) shows what lies below: the normalized position goes down
                float n = GetNormalizedPosition(axis) - d / hidden;
                SetNormalizedPosition(n < 0f ? 0f : n > 1f ? 1f : n, axis);
            }
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            var pos = m_Content.anchoredPosition;
            if (m_HasPrev && pos != m_PrevPosition) m_OnValueChanged.Invoke(normalizedPosition);
            m_PrevPosition = pos;
            m_HasPrev = true;
        }
    }
}
