/*
 * Specializes ExpanderBase for a Slider and, on reset, clears the click, enter and exit flags it
 * inherits.
 */
namespace CoreSystem.Expander
{
    using UnityEngine;
    using UnityEngine.UI;

	[AddComponentMenu("Core/Expander/SliderExpander")]
	[DisallowMultipleComponent]
	[RequireComponent(typeof(Slider))]
	public class SliderExpander : ExpanderBase<Slider> {
        public override void ResetControlComponents() {
            m_enableClick = false;
            m_enableEnter = false;
            m_enableExit = false;
        }
	}
}
