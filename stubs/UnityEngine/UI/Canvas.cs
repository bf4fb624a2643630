// Stand-in for Unity's UnityEngine.Canvas and UnityEngine.CanvasGroup (not the real engine): a Canvas is the
// root a UI hierarchy is drawn in (nothing is drawn here); a CanvasGroup holds the alpha, interactable and
// blocksRaycasts of its subtree (Selectable.IsInteractable reads interactable).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;

        public float alpha { get { return m_Alpha; } set { m_Alpha = value < 0f ? 0f : value > 1f ? 1f : value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
    }
}
