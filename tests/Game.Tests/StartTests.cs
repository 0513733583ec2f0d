using System;
using System.Diagnostics;
using System.IO;
using Xunit;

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
        string host = AppContext.BaseDirectory.Replace(Path.Combine("tests", "Game.Tests"), "host");
        var info = new ProcessStartInfo("dotnet") { WorkingDirectory = dir, RedirectStandardOutput = true, UseShellExecute = false };
        foreach (var arg in new[] { Path.Combine(host, "Host.dll"), "--frames", "1500", "--keys", "1300:Return", "--screen" }) info.ArgumentList.Add(arg);
        info.Environment["GAME_DATA_DIR"] = Path.Combine(dir, "data");
        // The user's application-data folder, to which the game joins its save folder with Windows separators: here
        // that names one entry beside it, inside dir.
        info.Environment["XDG_CONFIG_HOME"] = Path.Combine(dir, "config");

        string output;
        using (var process = Process.Start(info))
        {
            output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
        }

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
