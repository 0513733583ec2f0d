// The start: does what the Unity player does for this game. It builds the objects of a scene, the game's first
// (Views/Scene.xml) unless --scene names others, runs the frame loop until Application.Quit() or --frames N, plays the
// input script, and can print what the screen shows at the end.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    const string Usage = "usage: Host [--scene NAME ...] [--aging] [--frames N] [--keys \"FRAME:KEY[+HOLD] FRAME:click:LABEL|PATH ...\"] [--screen]";

    static int Main(string[] args)
    {
        int frames = -1;
        bool screen = false, aging = false;
        var scenes = new List<string>();
        var script = new Dictionary<int, List<Action>>();
        try
        {
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--frames" && i + 1 < args.Length) frames = int.Parse(args[++i]);
                else if (args[i] == "--keys" && i + 1 < args.Length) ReadKeys(args[++i], script);
                else if (args[i] == "--screen") screen = true;
                else if (args[i] == "--scene" && i + 1 < args.Length) scenes.Add(args[++i]);
                else if (args[i] == "--aging") aging = true;
                else throw new FormatException("unknown option " + args[i]);
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
        {
            Console.Error.WriteLine(e.Message + "\n" + Usage);
            return 2;
        }

        if (scenes.Count == 0) scenes.Add("Scene");
        foreach (var name in scenes)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Views", name + ".xml");
            if (!File.Exists(path)) { Console.Error.WriteLine("no scene " + path + "\n" + Usage); return 2; }
            LoadScene(path);
        }
        // As the debug menu's aging toggle (TextID DBG_LB_ToggleAgingMode) would: the random-input run beside the boot.
        if (aging) SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeAging>();
        for (int frame = 1; !EngineLoop.IsQuitRequested && (frames < 0 || frame <= frames); frame++)
        {
            List<Action> actions;
            if (script.TryGetValue(frame, out actions)) foreach (var action in actions) action();
            EngineLoop.RunFrame();
        }
        if (screen) PrintScreen();
        return 0;
    }

    // As Unity loads a scene: every object exists before the first Awake, and the scene's objects are roots.
    static void LoadScene(string path)
    {
        System.Reflection.Assembly.Load("Game");  // the scene's scripts, which no line here names
        RenderSettings.skybox = new Material((Shader)null) { name = "Skybox" };  // the scene's lighting: a blank skybox (art)
        var scene = ViewLoader.LoadScene(path);
        foreach (Transform child in scene.transform) child.SetParent(null, false);
        UnityEngine.Object.DestroyImmediate(scene);
    }

    // "FRAME:KEY[+HOLD]" holds a key (KeyCode name) from that frame on, HOLD frames long (1 by default);
    // "FRAME:click:LABEL" clicks in that frame the uGUI object at that path (as --screen prints it), else the IMGUI button
    // of that label.
    static void ReadKeys(string text, Dictionary<int, List<Action>> script)
    {
        // An entry starts with its frame number, so that a label may hold spaces.
        foreach (var entry in System.Text.RegularExpressions.Regex.Split(text.Trim(), @"\s+(?=\d+:)"))
        {
            var parts = entry.Split(new[] { ':' }, 3);
            if (parts.Length < 2) throw new FormatException("bad input entry " + entry);
            int frame = int.Parse(parts[0]);
            if (parts[1] == "click" && parts.Length == 3)
            {
                string label = parts[2];
                At(script, frame, () => { if (!UnityEngine.EventSystems.Pointer.Click(label)) GUI.Click(label); });
                continue;
            }
            var keyHold = parts[1].Split('+');
            var key = (KeyCode)Enum.Parse(typeof(KeyCode), keyHold[0]);
            int hold = keyHold.Length > 1 ? int.Parse(keyHold[1]) : 1;
            At(script, frame, () => Input.SetKey(key, true));
            At(script, frame + hold, () => Input.SetKey(key, false));
        }
    }

    static void At(Dictionary<int, List<Action>> script, int frame, Action action)
    {
        List<Action> actions;
        if (!script.TryGetValue(frame, out actions)) script[frame] = actions = new List<Action>();
        actions.Add(action);
    }

    // What the screen shows: one line per graphic that is on under the root canvases (a Text only if it has text), with
    // its path, its text, and its alpha when not 1.
    static void PrintScreen()
    {
        Console.WriteLine("--- screen at frame " + Time.frameCount + " ---");
        foreach (var canvas in UnityEngine.Object.FindObjectsOfType<Canvas>().Where(c => c.transform.parent == null))
            foreach (var graphic in canvas.GetComponentsInChildren<Graphic>())
            {
                var text = graphic as Text;
                float alpha = 1f;
                for (var t = graphic.transform; t != null; t = t.parent)
                {
                    var group = t.GetComponent<CanvasGroup>();
                    if (group != null) alpha *= group.alpha;
                }
                if (!graphic.enabled || alpha == 0f || (text != null && text.text.Length == 0)) continue;
                Console.WriteLine(PathOf(graphic.transform) + " [" + graphic.GetType().Name + "]"
                    + (text != null ? " \"" + text.text.Replace("\n", "\\n") + "\"" : "") + (alpha < 1f ? " alpha=" + alpha : ""));
            }
        foreach (var line in GUI.drawn) Console.WriteLine("IMGUI " + line.Replace("\n", "\\n"));
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
