// Stand-in for UnityEngine.ParticleSystem (Unity can't be had here): no particles are made; a system keeps whether it
// plays and emits, and its time, which the engine stand-in's frame loop advances while it plays.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        static readonly List<ParticleSystem> s_Playing = new List<ParticleSystem>();

        bool m_Playing;
        bool m_Paused;
        bool m_Emitting = true;

        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public float time { get; set; }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }
            public bool enabled { get { return m_System.m_Emitting; } set { m_System.m_Emitting = value; } }
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
            {
                if (!ps.m_Playing) ps.time = 0f;
                ps.m_Playing = true;
                ps.m_Paused = false;
                if (!s_Playing.Contains(ps)) s_Playing.Add(ps);
            }
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (var ps in Family(withChildren)) ps.m_Playing = false; }

        // As in Unity, the system is left paused at the simulated time.
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (var ps in Family(withChildren))
            {
                if (restart) ps.time = 0f;
                ps.m_Playing = true;
                ps.m_Paused = true;
                ps.Advance(t);
            }
        }

        // Without particles of its own, a system lives while it emits within its duration (or loops).
        public bool IsAlive(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
                if (ps.m_Playing && (ps.loop || ps.time < ps.duration)) return true;
            return false;
        }

        void Advance(float dt)
        {
            time += dt;
            if (loop && duration > 0f) time %= duration;
            else if (time > duration) time = duration;
        }

        IEnumerable<ParticleSystem> Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        internal static void Tick(float dt)
        {
            s_Playing.RemoveAll(ps => ps == null || !ps.m_Playing);
            foreach (var ps in s_Playing.ToArray())
                if (!ps.m_Paused && ps.gameObject.activeInHierarchy) ps.Advance(dt);
        }
    }
}
