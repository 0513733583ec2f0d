// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerGroup (Unity can't be had here): the mixer asset can't be
// read, so this blank one answers every group path with a group of that name and every exposed parameter with the
// value last set (0 dB before that).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Parameters = new Dictionary<string, float>();
        readonly Dictionary<string, AudioMixerGroup> m_Groups = new Dictionary<string, AudioMixerGroup>();

        internal AudioMixer() { }

        public bool SetFloat(string name, float value) { m_Parameters[name] = value; return true; }

        public bool GetFloat(string name, out float value)
        {
            m_Parameters.TryGetValue(name, out value);
            return true;
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            AudioMixerGroup group;
            if (!m_Groups.TryGetValue(subPath, out group)) m_Groups[subPath] = group = new AudioMixerGroup { name = subPath };
            return new[] { group };
        }
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup() { }
    }
}
