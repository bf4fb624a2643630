// Stand-in for Unity's UnityEngine.Audio.AudioMixer and AudioMixerGroup (not the real engine): nothing is mixed.
// A mixer keeps the exposed parameters set on it (SetFloat/GetFloat) and its groups by path
// ("Master/Voice/v01"). The groups are those the host adds (AddGroup, host side) or that a mixer loaded from a
// .json file lists in "groupPaths"; FindMatchingGroups gives those whose path holds the text asked for, and
// makes one under that name when none does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
    public class AudioMixer : ScriptableObject
    {
        [SerializeField] string[] groupPaths;
        readonly Dictionary<string, float> m_Parameters = new Dictionary<string, float>();
        readonly List<AudioMixerGroup> m_Groups = new List<AudioMixerGroup>();
        bool m_ReadPaths;

        public bool SetFloat(string name, float value)
        {
            if (string.IsNullOrEmpty(name)) return false;
            m_Parameters[name] = value;
            return true;
        }

        /// <summary>False (and 0) for a parameter never set.</summary>
        public bool GetFloat(string name, out float value)
        {
            if (name != null && m_Parameters.TryGetValue(name, out value)) return true;
            value = 0f;
            return false;
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            ReadPaths();
            var found = m_Groups.Where(g => g.m_Path.IndexOf(subPath ?? "", StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
            return found.Length > 0 ? found : new[] { AddGroup(subPath ?? "") };
        }

        /// <summary>Adds a group at this path (host side; Unity's groups are made in the editor).</summary>
        public AudioMixerGroup AddGroup(string path)
        {
            ReadPaths();
            var g = m_Groups.FirstOrDefault(x => x.m_Path == path);
            if (g != null) return g;
            g = new AudioMixerGroup(path);
            m_Groups.Add(g);
            return g;
        }

        void ReadPaths()
        {
            if (m_ReadPaths) return;
            m_ReadPaths = true;
            if (groupPaths != null) foreach (var p in groupPaths) AddGroup(p);
        }
    }

    public class AudioMixerGroup : Object
    {
        internal readonly string m_Path;

        internal AudioMixerGroup(string path)
        {
            m_Path = path;
            int slash = path.LastIndexOf('/');
            name = slash < 0 ? path : path.Substring(slash + 1);
        }
    }
}
