// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour (not the real engine): the MonoBehaviour base of the
// UI components, whose messages are protected virtual so that subclasses override them.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected UIBehaviour() { }

        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        /// <summary>Active in the hierarchy and enabled.</summary>
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}
