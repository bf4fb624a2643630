// Stand-in for Unity's UnityEngine.UI.Scrollbar (not the real engine): a value and a handle size between 0 and
// 1, the value snapped to numberOfSteps when there are more than one, onValueChanged on each change.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] float m_Value;
        [SerializeField] float m_Size = 0.2f;
        [SerializeField] int m_NumberOfSteps = 0;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

        protected Scrollbar() { }

        public float value
        {
            get
            {
                float v = m_Value;
                if (m_NumberOfSteps > 1) v = (float)Math.Round(v * (m_NumberOfSteps - 1), MidpointRounding.ToEven) / (m_NumberOfSteps - 1);
                return v;
            }
            set { Set(value); }
        }
        public float size { get { return m_Size; } set { m_Size = value < 0f ? 0f : value > 1f ? 1f : value; } }
        public int numberOfSteps { get { return m_NumberOfSteps; } set { m_NumberOfSteps = value; Set(m_Value); } }
        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        void Set(float input, bool sendCallback = true)
        {
            float before = value;
            m_Value = input < 0f ? 0f : input > 1f ? 1f : input;
            if (before == value) return;
            if (sendCallback) m_OnValueChanged.Invoke(value);
        }
    }
}
