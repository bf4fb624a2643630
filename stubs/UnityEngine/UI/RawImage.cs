// Stand-in for Unity's UnityEngine.UI.RawImage (not the real engine): a graphic showing a texture.
namespace UnityEngine.UI
{
    /// <summary>
    /// SetNativeSize stays the empty Graphic one in this stub, while Unity's RawImage sizes itself
    /// to its texture.
    /// </summary>
    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }
}
