// Stand-in for UnityEngine.AudioSource, AudioClip, AudioSettings and FFTWindow (Unity can't be had here): nothing is
// heard. A source keeps its settings; once played, its time runs with the game's time times pitch, and it stops at
// the clip's end unless it loops. The spectrum of silence is zeros.
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        bool m_Playing;
        bool m_Paused;
        bool m_Seeked;
        float m_Start;
        float m_Since;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float panStereo { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        // The place in the clip, not wrapped: where it was put or paused, plus the time it has played since.
        float Position { get { return m_Start + (m_Playing && !m_Paused ? (Time.time - m_Since) * pitch : 0f); } }
        float Length { get { return clip != null ? clip.length : 0f; } }

        public float time
        {
            get
            {
                if (Length <= 0f) return 0f;
                return loop ? Position % Length : Mathf.Min(Position, Length);
            }
            set
            {
                m_Start = value;
                m_Since = Time.time;
                m_Seeked = !m_Playing;
            }
        }

        public bool isPlaying { get { return m_Playing && !m_Paused && Length > 0f && (loop || Position < Length); } }

        public void Play()
        {
            if (!m_Seeked) m_Start = 0f;
            m_Seeked = false;
            m_Since = Time.time;
            m_Playing = true;
            m_Paused = false;
        }

        public void Pause()
        {
            if (!m_Playing || m_Paused) return;
            m_Start = Position;
            m_Paused = true;
        }

        public void UnPause()
        {
            if (!m_Paused) return;
            m_Paused = false;
            m_Since = Time.time;
        }

        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            System.Array.Clear(samples, 0, samples.Length);
        }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }

        public float length { get; internal set; }
    }

    public sealed class AudioSettings
    {
        public static int outputSampleRate { get { return 48000; } }
    }

    public enum FFTWindow { BlackmanHarris = 5 }
}
