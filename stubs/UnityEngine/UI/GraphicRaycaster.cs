// Stand-in for Unity's UnityEngine.UI.GraphicRaycaster (not the real engine): the component that lets a
// canvas take pointer events when enabled; no rays are cast here (the host sends events with ExecuteEvents).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        protected GraphicRaycaster() { }
    }
}
