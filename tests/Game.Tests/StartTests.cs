using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The start program (host/), as the README's start command runs it.
static class Start
{
    public static readonly string HostDir = AppContext.BaseDirectory.Replace(Path.Combine("tests", "Game.Tests"), "host");

    // A run in dir, with its data in dir/data and the user's application-data folder dir/config (to which the game joins
    // its save folder with Windows separators: here that names one entry beside it, inside dir); what it printed.
    public static string Run(string dir, string account, params string[] args)
    {
        var info = new ProcessStartInfo("dotnet") { WorkingDirectory = dir, RedirectStandardOutput = true, UseShellExecute = false };
        foreach (var arg in new[] { Path.Combine(HostDir, "Host.dll") }.Concat(args).Concat(new[] { "--screen" })) info.ArgumentList.Add(arg);
        info.Environment["GAME_DATA_DIR"] = Path.Combine(dir, "data");
        info.Environment["XDG_CONFIG_HOME"] = Path.Combine(dir, "config");
        if (account != null) info.Environment["STEAM_ACCOUNT_ID"] = account;
        using (var process = Process.Start(info))
        {
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
            return output;
        }
    }

    // The first scene built in this process, as the start builds it: every object before the first Awake, then roots.
    public static void LoadFirstScene()
    {
        RenderSettings.skybox = new Material((Shader)null) { name = "Skybox" };
        var scene = ViewLoader.LoadScene(Path.Combine(HostDir, "Views", "Scene.xml"));
        foreach (Transform child in scene.transform.Cast<Transform>().ToList()) child.SetParent(null, false);
        UnityEngine.Object.DestroyImmediate(scene);
    }
}

// The boot chain as the start program runs it: Framework → ModeBoot → ModeLoad + ModeLogo → ModeEngage →
// ModeEntrance (creates the save file) → ModeTitle → (Return) ModeMainMenu.
public class StartTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));

    public void Dispose() { Directory.Delete(dir, true); }

    [Fact]
    public void BootReachesTheMainMenuAndWritesTheSaveFile()
    {
        Directory.CreateDirectory(Path.Combine(dir, "config"));
        string output = Start.Run(dir, null, "--frames", "1500", "--keys", "1300:Return");

        // The main menu's panels show, both locked on a new save.
        Assert.Contains("UI3DCanvas/ModeMainMenu/SelectGroup/ScoreAttackWindow/LockIcon [Image]", output);
        Assert.Contains("UI3DCanvas/ModeMainMenu/SelectGroup/AdventureWindow/LockIcon [Image]", output);
        Assert.Contains("SaveData saving succeed", output);
        // The save: a 128-byte seed, then the AES ciphertext (whole 16-byte blocks).
        string save = Assert.Single(Directory.GetFiles(dir, "SaveData.dat", SearchOption.AllDirectories));
        long length = new FileInfo(save).Length;
        Assert.True(length > 128 && (length - 128) % 16 == 0, "length " + length);
    }
}
