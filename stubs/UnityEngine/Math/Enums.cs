// Stand-in for Unity's small engine enums (not the real engine): FilterMode (texture sampling), kept for the stand-in Texture.
namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2,
    }
}
