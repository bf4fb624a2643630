/*
 * Gives ToggleExpander objects the drag handling of DrugExpanderBase. All behaviour comes from
 * that base, and a CanvasGroup is required alongside.
 */
namespace CoreSystem.Expander
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    
    [AddComponentMenu("Core/Expander/ToggleDrugExpander")]
    [DisallowMultipleComponent]
    [RequireComponent(typeof(ToggleExpander))]
    [RequireComponent(typeof(CanvasGroup))]
    public class ToggleDrugExpander : DrugExpanderBase<ToggleExpander, Toggle>, IBeginDragHandler, IDragHandler, IEndDragHandler {
    }
}
