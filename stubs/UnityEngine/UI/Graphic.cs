// Stand-in for Unity's UnityEngine.UI.Graphic and MaskableGraphic (not the real engine): the base of the UI
// drawables, holding colour and material. Nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultUI;
        // The material shared by the graphics that have none of their own, as Unity's default UI material.
        static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null) { s_DefaultUI = new Material(Shader.Find("UI/Default")); s_DefaultUI.name = "Default UI Material"; }
                return s_DefaultUI;
            }
        }

        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        /// <summary>The graphic's own material, or the default one (never null).</summary>
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
            set { m_Material = value; }
        }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>Sizes the graphic to its content's own size; a plain graphic has none.</summary>
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
