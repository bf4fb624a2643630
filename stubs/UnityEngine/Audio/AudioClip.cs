// Stand-in for Unity's UnityEngine.AudioClip (not the real engine): a named sound with a length in seconds and
// no samples. Nothing is heard; the length is what an AudioSource plays for. Create(name, length) is the
// host's way to make one (Unity has no such overload); Resources makes them for sound files.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float m_Length;

        AudioClip() { }

        /// <summary>The length in seconds (settable here, for the host and tests).</summary>
        public float length { get { return m_Length; } set { m_Length = value < 0f ? 0f : value; } }

        /// <summary>A blank clip of this name and length (host side).</summary>
        public static AudioClip Create(string name, float length) { return new AudioClip { name = name, length = length }; }
    }
}
