// Stand-in for Unity's Light, Animation, Collider/BoxCollider and Caching (not the real engine): plain state,
// nothing is lit, animation curves are not rebuilt (an Animation plays a named clip for its length and stops).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public float intensity = 1f;
        public float range = 10f;
        public float spotAngle = 30f;
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public float length { get { return clip.length; } }
    }

    /// <summary>Clips by name; Play runs one for its length.</summary>
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        float m_Left;
        public AnimationState this[string name] { get { return m_States.TryGetValue(name ?? "", out var s) ? s : null; } }
        public bool isPlaying { get { return m_Left > 0f; } }
        public bool Play(string animation)
        {
            var s = this[animation];
            if (s == null) return false;
            m_Left = s.length;
            return true;
        }
        public void Stop() { m_Left = 0f; }
        void Update() { if (m_Left > 0f) m_Left -= Time.deltaTime; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }
    }
}
