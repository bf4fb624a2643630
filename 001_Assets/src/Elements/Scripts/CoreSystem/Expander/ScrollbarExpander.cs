/*
 * ExpanderBase specialised for Scrollbar, with no added members; it requires a Scrollbar on the
 * same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CoreSystem.Expander
{
    [AddComponentMenu("Core/Expander/ScrollbarExpander")]
    [RequireComponent(typeof(Scrollbar))]
    [DisallowMultipleComponent()]
    public class ScrollbarExpander : ExpanderBase<Scrollbar>
    {
    }
}
