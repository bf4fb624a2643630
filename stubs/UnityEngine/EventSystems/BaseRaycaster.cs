// Stand-in for Unity's UnityEngine.EventSystems.BaseRaycaster and PhysicsRaycaster (not the real engine):
// components that say whether their objects take pointer events; no rays are cast here.
namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
    }

    public class PhysicsRaycaster : BaseRaycaster
    {
    }
}
