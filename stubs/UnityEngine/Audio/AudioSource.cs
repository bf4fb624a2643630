// Stand-in for Unity's UnityEngine.AudioSource (not the real engine): nothing is heard, but playing is kept as
// Unity keeps it. While it plays, its time goes on with the unscaled frame time (sound is not slowed by
// Time.timeScale) times the pitch, from Update, which the Host sends each frame; at the clip's end it stops and
// goes back to 0, or starts over when loop is set. PlayDelayed waits first; Pause keeps the time, Stop and a new
// clip put it back to 0. Disabling the component stops it; enabling it plays the clip when playOnAwake is set.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        float m_Time, m_Volume = 1f, m_Pitch = 1f, m_DelayLeft;
        bool m_Playing, m_Paused;
        readonly List<float> m_OneShotsLeft = new List<float>();

        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public AudioMixerGroup outputAudioMixerGroup;

        /// <summary>Setting another clip stops the one playing.</summary>
        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if (ReferenceEquals(value, m_Clip)) return;
                m_Clip = value;
                m_Playing = m_Paused = false;
                m_DelayLeft = 0f;
                m_Time = 0f;
            }
        }

        public float volume { get { return m_Volume; } set { m_Volume = value < 0f ? 0f : value > 1f ? 1f : value; } }

        /// <summary>The playing position in seconds (0..clip.length).</summary>
        public float time
        {
            get { return m_Time; }
            set
            {
                float len = m_Clip == null ? 0f : m_Clip.length;
                m_Time = value < 0f ? 0f : value > len ? len : value;
            }
        }

        /// <summary>True while the clip plays (its delay included) or a one-shot sound lasts; false while paused.</summary>
        public bool isPlaying { get { return (m_Playing && !m_Paused) || m_OneShotsLeft.Count > 0; } }

        /// <summary>Plays the clip from its time (from the start when it was already playing; resumes when paused).</summary>
        public void Play()
        {
            if (m_Clip == null) return;
            if (m_Playing && !m_Paused) m_Time = 0f;
            m_Playing = true;
            m_Paused = false;
            m_DelayLeft = 0f;
        }

        public void PlayDelayed(float delay)
        {
            Play();
            if (m_Playing) m_DelayLeft = delay > 0f ? delay : 0f;
        }

        public void Pause() { if (m_Playing) m_Paused = true; }

        public void Stop()
        {
            m_Playing = m_Paused = false;
            m_DelayLeft = 0f;
            m_Time = 0f;
            m_OneShotsLeft.Clear();
        }

        void OnEnable() { if (playOnAwake && m_Clip != null) Play(); }
        void OnDisable() { Stop(); }

        void Update()
        {
            float dt = Time.unscaledDeltaTime;
            float rate = m_Pitch < 0f ? -m_Pitch : m_Pitch;
            for (int i = m_OneShotsLeft.Count - 1; i >= 0; i--)
            {
                m_OneShotsLeft[i] -= dt * rate;
                if (m_OneShotsLeft[i] <= 0f) m_OneShotsLeft.RemoveAt(i);
            }
            if (!m_Playing || m_Paused) return;
            if (m_DelayLeft > 0f)
            {
                m_DelayLeft -= dt;
                if (m_DelayLeft > 0f) return;
                dt = -m_DelayLeft;
                m_DelayLeft = 0f;
            }
            if (m_Clip == null) { m_Playing = false; m_Time = 0f; return; }
            float len = m_Clip.length;
            m_Time += dt * m_Pitch;
            if (m_Time >= len || m_Time < 0f)
            {
                if (loop && len > 0f) { m_Time %= len; if (m_Time < 0f) m_Time += len; }
                else { m_Playing = false; m_Time = 0f; }
            }
        }
    }
}
