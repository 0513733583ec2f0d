// Stand-in for UnityEngine.Animator (Unity can't be had here): no controller asset can be read, so an animator knows
// only the states that code plays. Each state lasts one second (its clip is a blank one of that length); its time runs
// with the frame's time times speed, so code that waits for a state's end goes on. A view may attach state machine
// behaviours: m_Behaviours with, in m_BehaviourStates, the name of the state each sits on; they hear that state's
// exit (its end, or another state played).
using System.Collections.Generic;
using System.Text;
using UnityEngine.Experimental.Director;

namespace UnityEngine
{
    public sealed class Animator : DirectorPlayer
    {
        const float StateLength = 1f;
        static readonly List<Animator> s_Playing = new List<Animator>();
        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
        static uint[] s_Crc;

        [SerializeField] StateMachineBehaviour[] m_Behaviours = new StateMachineBehaviour[0];
        [SerializeField] string[] m_BehaviourStates = new string[0];
        int m_State;
        double m_Time;
        bool m_Ended;

        public float speed { get; set; } = 1f;
        public int layerCount { get { return 1; } }

        // CRC-32 of the name, as Unity hashes state and parameter names.
        public static int StringToHash(string name)
        {
            if (s_Crc == null)
            {
                s_Crc = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    s_Crc[n] = c;
                }
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name)) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            int hash = (int)(crc ^ 0xFFFFFFFFu);
            s_Names[hash] = name;
            return hash;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        // Without a time, a state still playing goes on; another, or one that has ended, starts from its beginning.
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (stateNameHash != m_State || m_Ended)
            {
                if (!m_Ended) NotifyExit();
                m_State = stateNameHash;
                m_Time = 0f;
                m_Ended = false;
            }
            if (!float.IsNegativeInfinity(normalizedTime)) SetStateTime(normalizedTime * StateLength);
            Watch();
        }

        public void SetFloat(string name, float value) { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_State, (float)(m_Time / StateLength), StateLength);
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            string name;
            s_Names.TryGetValue(m_State, out name);
            return new[] { new AnimatorClipInfo(new AnimationClip { name = name ?? string.Empty, length = StateLength }) };
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            var found = new List<T>();
            foreach (var b in m_Behaviours) if (b is T) found.Add((T)b);
            return found.ToArray();
        }

        public void Update(float deltaTime)
        {
            SetStateTime(m_Time + (double)deltaTime * speed);
        }

        internal override void SetTimeInternal(double time)
        {
            SetStateTime(time);
            Watch();
        }

        void SetStateTime(double time)
        {
            m_Time = time;
            if (m_Time < StateLength) m_Ended = false;
            else if (!m_Ended)
            {
                m_Ended = true;
                NotifyExit();
            }
        }

        void NotifyExit()
        {
            var info = GetCurrentAnimatorStateInfo(0);
            for (int i = 0; i < m_Behaviours.Length && i < m_BehaviourStates.Length; i++)
                if (m_Behaviours[i] != null && StringToHash(m_BehaviourStates[i]) == m_State) m_Behaviours[i].OnStateExit(this, info, 0);
        }

        void Watch()
        {
            if (!s_Playing.Contains(this)) s_Playing.Add(this);
        }

        internal static void Tick(float deltaTime)
        {
            s_Playing.RemoveAll(a => a == null);
            foreach (var a in s_Playing.ToArray())
                if (a.enabled && a.gameObject.activeInHierarchy) a.Update(deltaTime);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly int m_Name;
        readonly float m_NormalizedTime, m_Length;

        internal AnimatorStateInfo(int name, float normalizedTime, float length)
        {
            m_Name = name;
            m_NormalizedTime = normalizedTime;
            m_Length = length;
        }

        public int shortNameHash { get { return m_Name; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
    }

    public struct AnimatorClipInfo
    {
        readonly AnimationClip m_Clip;

        internal AnimatorClipInfo(AnimationClip clip) { m_Clip = clip; }

        public AnimationClip clip { get { return m_Clip; } }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}

namespace UnityEngine.Experimental.Director
{
    // Unity 5's base of Animator: SetTime puts the current state at that time.
    public class DirectorPlayer : Behaviour
    {
        public void SetTime(double time) { SetTimeInternal(time); }
        internal virtual void SetTimeInternal(double time) { }
    }
}
