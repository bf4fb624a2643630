// Stand-in for Unity's UnityEngine.UI.Slider (not the real engine): a value kept between minValue and maxValue
// (rounded with wholeNumbers), onValueChanged on each change, and move events along its direction stepping the
// value (a tenth of the range, or 1 with wholeNumbers) as Unity's keyboard/pad control does. There are no fill
// or handle visuals, and dragging with the pointer does not set the value.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        /// <summary>
        /// Unity's Slider.Direction has four values (LeftToRight, RightToLeft, BottomToTop,
        /// TopToBottom), but this stub has no BottomToTop (2), so a vertical slider here can only
        /// run top to bottom.
        /// </summary>
        public enum Direction { LeftToRight, RightToLeft, TopToBottom = 3 }

        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] Direction m_Direction = Direction.LeftToRight;
        [SerializeField] float m_MinValue = 0f;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers = false;
        [SerializeField] protected float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        protected Slider() { }

        public float minValue { get { return m_MinValue; } set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); } }

        public virtual float value
        {
            get { return m_WholeNumbers ? (float)Math.Round(m_Value, MidpointRounding.ToEven) : m_Value; }
            set { Set(value); }
        }

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        float ClampValue(float input)
        {
            float lo = Math.Min(m_MinValue, m_MaxValue), hi = Math.Max(m_MinValue, m_MaxValue);
            float v = input < lo ? lo : input > hi ? hi : input;
            if (m_WholeNumbers) v = (float)Math.Round(v, MidpointRounding.ToEven);
            return v;
        }

        protected virtual void Set(float input, bool sendCallback = true)
        {
            float newValue = ClampValue(input);
            if (m_Value == newValue) return;
            m_Value = newValue;
            if (sendCallback) m_OnValueChanged.Invoke(newValue);
        }

        bool Horizontal { get { return m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft; } }
        bool Reverse { get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; } }
        float StepSize { get { return m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f; } }

        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) { base.OnMove(eventData); return; }
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    if (Horizontal && FindSelectableOnLeft() == null) Set(Reverse ? value + StepSize : value - StepSize);
                    else base.OnMove(eventData);
                    break;
                case MoveDirection.Right:
                    if (Horizontal && FindSelectableOnRight() == null) Set(Reverse ? value - StepSize : value + StepSize);
                    else base.OnMove(eventData);
                    break;
                case MoveDirection.Up:
                    if (!Horizontal && FindSelectableOnUp() == null) Set(Reverse ? value - StepSize : value + StepSize);
                    else base.OnMove(eventData);
                    break;
                case MoveDirection.Down:
                    if (!Horizontal && FindSelectableOnDown() == null) Set(Reverse ? value + StepSize : value - StepSize);
                    else base.OnMove(eventData);
                    break;
            }
        }

        // With automatic navigation, moves along the slider's own axis change its value instead of leaving it.
        public override Selectable FindSelectableOnLeft()
        {
            if (navigation.mode == Navigation.Mode.Automatic && Horizontal) return null;
            return base.FindSelectableOnLeft();
        }
        public override Selectable FindSelectableOnRight()
        {
            if (navigation.mode == Navigation.Mode.Automatic && Horizontal) return null;
            return base.FindSelectableOnRight();
        }
        public override Selectable FindSelectableOnUp()
        {
            if (navigation.mode == Navigation.Mode.Automatic && !Horizontal) return null;
            return base.FindSelectableOnUp();
        }
        public override Selectable FindSelectableOnDown()
        {
            if (navigation.mode == Navigation.Mode.Automatic && !Horizontal) return null;
            return base.FindSelectableOnDown();
        }
    }
}
