// Stand-in for UnityEngine.Input (Unity can't be had here): keys held as the start program's input script says; the
// Input Manager's virtual buttons and axes map to keys through ProjectSettings/InputManager.txt beside the program.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Next = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Prev = new HashSet<KeyCode>();
        static Dictionary<string, List<KeyCode[]>> s_Virtual;

        // Held state for the coming frame.
        public static void SetKey(KeyCode key, bool held)
        {
            if (held) s_Next.Add(key); else s_Next.Remove(key);
        }

        // Called by the frame loop at the start of each frame: Down/Up come from the previous frame's state.
        internal static void BeginFrame()
        {
            s_Prev = s_Held;
            s_Held = new HashSet<KeyCode>(s_Next);
        }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Held.Contains(key) && !s_Prev.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !s_Held.Contains(key) && s_Prev.Contains(key); }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        // Game pads attached: joysticks 1 to JOYSTICKS (a setting, read at each call; none by default).
        public static string[] GetJoystickNames()
        {
            int count;
            int.TryParse(Environment.GetEnvironmentVariable("JOYSTICKS"), out count);
            var names = new string[Math.Max(count, 0)];
            for (int i = 0; i < names.Length; i++) names[i] = "Joystick " + (i + 1);
            return names;
        }

        public static bool GetButton(string buttonName) { return Virtual(buttonName).Exists(e => GetKey(e[1])); }
        public static bool GetButtonUp(string buttonName) { return Virtual(buttonName).Exists(e => GetKeyUp(e[1])); }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

        public static float GetAxis(string axisName)
        {
            float value = 0f;
            foreach (var e in Virtual(axisName)) value += (GetKey(e[1]) ? 1f : 0f) - (GetKey(e[0]) ? 1f : 0f);
            return Mathf.Clamp(value, -1f, 1f);
        }

        // Each entry is { negative key, positive key }; a button has no negative key.
        static List<KeyCode[]> Virtual(string name)
        {
            if (s_Virtual == null) s_Virtual = ReadInputManager(Path.Combine(Application.dataPath, "ProjectSettings", "InputManager.txt"));
            List<KeyCode[]> entries;
            if (name == null || !s_Virtual.TryGetValue(name, out entries)) throw new ArgumentException("Input Button " + name + " is not setup.");
            return entries;
        }

        // One entry a line: "Name: Key" (button), "Name: NegativeKey PositiveKey" (axis) or "Name:" (no key bound); '#'
        // starts a comment.
        static Dictionary<string, List<KeyCode[]>> ReadInputManager(string path)
        {
            var map = new Dictionary<string, List<KeyCode[]>>();
            if (!File.Exists(path)) return map;
            foreach (var raw in File.ReadAllLines(path))
            {
                int hash = raw.IndexOf('#');
                string line = (hash >= 0 ? raw.Substring(0, hash) : raw).Trim();
                int colon = line.IndexOf(':');
                if (colon <= 0) continue;
                string name = line.Substring(0, colon).Trim();
                var keys = line.Substring(colon + 1).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (keys.Length > 2) { Debug.LogError("InputManager.txt: bad line: " + raw); continue; }
                List<KeyCode[]> entries;
                if (!map.TryGetValue(name, out entries)) map[name] = entries = new List<KeyCode[]>();
                if (keys.Length == 0) continue;  // a name with no key: set up, never held
                var entry = new KeyCode[2];
                try
                {
                    for (int i = 0; i < keys.Length; i++) entry[2 - keys.Length + i] = (KeyCode)Enum.Parse(typeof(KeyCode), keys[i]);
                }
                catch (ArgumentException) { Debug.LogError("InputManager.txt: unknown key: " + raw); continue; }
                entries.Add(entry);
            }
            return map;
        }
    }
}
