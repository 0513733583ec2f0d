// Part of the UnityEngine stand-in (Unity can't be had here): the player's frame loop, which the start program drives
// (RunFrame once a frame, until IsQuitRequested). Messages and coroutines go in Unity's order.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<Object> s_Destroys = new List<Object>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static bool s_QuitSent, s_FocusSent;

        public static bool IsQuitRequested { get; private set; }

        internal static void RequestQuit() { IsQuitRequested = true; }

        public static void RunFrame()
        {
            Time.Advance();
            Input.BeginFrame();
            // As the player does for a focused window: the scene's scripts hear of the focus before their first Start.
            if (!s_FocusSent)
            {
                s_FocusSent = true;
                foreach (var mb in Scripts()) Messages.Send(mb, "OnApplicationFocus", true);
            }
            RunStarts();
            Send("Update", true);
            Coroutine.ResumeAll(false);
            RunInvokes();
            Send("LateUpdate", true);
            // The engine's own work after the scripts: animators and particle systems advance.
            Animator.Tick(Time.deltaTime);
            ParticleSystem.Tick(Time.deltaTime);
            Send("OnGUI", true);
            Coroutine.ResumeAll(true);
            RunDestroys();
            if (IsQuitRequested && !s_QuitSent)
            {
                s_QuitSent = true;
                Send("OnApplicationQuit", false);
            }
        }

        // Forgets every object and starts time again (the tests start the game several times in one process).
        public static void Reset()
        {
            foreach (var go in GameObject.s_Live.ToArray())
            {
                foreach (var c in go.m_Components) c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
            GameObject.s_Live.Clear();
            Coroutine.s_Running.Clear();
            s_Destroys.Clear();
            s_Invokes.Clear();
            Resources.s_Assets.Clear();
            Time.Reset();
            IsQuitRequested = false;
            s_QuitSent = false;
            s_FocusSent = false;
        }

        // The scripts that are on (enabled, on an active object), in the order their objects were made.
        static List<MonoBehaviour> Scripts()
        {
            var scripts = new List<MonoBehaviour>();
            foreach (var go in GameObject.s_Live)
                foreach (var c in go.m_Components)
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null && mb.m_EnabledSent) scripts.Add(mb);
                }
            return scripts;
        }

        // Start before the first Update; scripts made by a Start get theirs in the same frame.
        static void RunStarts()
        {
            for (bool any = true; any; )
            {
                any = false;
                foreach (var mb in Scripts())
                {
                    if (mb.m_Started || !mb.m_EnabledSent || mb.m_Destroyed) continue;
                    mb.m_Started = true;
                    any = true;
                    var routine = Messages.Send(mb, "Start") as System.Collections.IEnumerator;
                    if (routine != null) mb.StartCoroutine(routine);
                }
            }
        }

        static void Send(string message, bool startedOnly)
        {
            foreach (var mb in Scripts())
                if (mb.m_EnabledSent && !mb.m_Destroyed && (mb.m_Started || !startedOnly)) Messages.Send(mb, message);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            s_Invokes.Add(new Invocation { target = target, method = method, time = Time.time + delay, frame = Time.frameCount });
        }

        static void RunInvokes()
        {
            foreach (var i in s_Invokes.ToArray())
            {
                if (Time.time < i.time || Time.frameCount == i.frame) continue;
                s_Invokes.Remove(i);
                if (i.target != null) Messages.Send(i.target, i.method);
            }
        }

        static void RunDestroys()
        {
            while (s_Destroys.Count > 0)
            {
                var obj = s_Destroys[0];
                s_Destroys.RemoveAt(0);
                if (obj != null) obj.OnDestroyObject();
            }
        }

        sealed class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float time;
            public int frame;
        }
    }
}
