using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using GaltaRio;
using MisaRel;
using UnityEngine;
using UserInfo;
using Xunit;

// The screens past the main menu, each opened from the start program by a key script (README, "Screens past the
// main menu"). Main menu: panel 0 tutorial, LEFT to panel 3 options, RIGHT to panel 1 score attack.
public class ScreenTests : IDisposable
{
    const string ToMainMenu = "1300:Return ";
    const string ToOptions = ToMainMenu + "1500:LeftArrow 1600:Return ";
    readonly string dir = Path.Combine(Path.GetTempPath(), "screens-" + Guid.NewGuid().ToString("N"));

    public ScreenTests() { Directory.CreateDirectory(Path.Combine(dir, "config")); }

    public void Dispose() { Directory.Delete(dir, true); }

    string Run(int frames, string keys, string account = "1")
    {
        string host = AppContext.BaseDirectory.Replace(Path.Combine("tests", "Game.Tests"), "host");
        var info = new ProcessStartInfo("dotnet") { WorkingDirectory = dir, RedirectStandardOutput = true, UseShellExecute = false };
        foreach (var arg in new[] { Path.Combine(host, "Host.dll"), "--frames", frames.ToString(), "--keys", keys, "--screen" }) info.ArgumentList.Add(arg);
        info.Environment["GAME_DATA_DIR"] = Path.Combine(dir, "data");
        info.Environment["XDG_CONFIG_HOME"] = Path.Combine(dir, "config");
        info.Environment["STEAM_ACCOUNT_ID"] = account;
        using (var process = Process.Start(info))
        {
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
            Assert.DoesNotContain("NotFound ModePrefabPath", output);
            return output;
        }
    }

    OptionRecords SavedOptions()
    {
        string save = Assert.Single(Directory.GetFiles(dir, "SaveData.dat", SearchOption.AllDirectories));
        var json = Encoding.UTF8.GetString(Envelope.Open(File.ReadAllBytes(save)));
        return JsonUtility.FromJson<SaveProperty>(json).GetOptionRecords();
    }

    // Settings: RIGHT turns vibration off, DOWN and RIGHT x3 take brightness 0 to 3, DOWN to the confirm row, OK saves
    // and the dialog's OK closes the page. Audio: (one row down, the list keeps its row) LEFT x2 takes the SE volume down two steps, RU opens the details,
    // LEFT the eat-ghost volume, CANCEL back, DOWN x2 and OK save. The next run loads the settings back.
    [Fact]
    public void OptionsSettingsAndAudioAreSavedAndLoadedBack()
    {
        Run(3800, ToOptions + "1800:DownArrow 1900:Return 2000:RightArrow 2100:DownArrow 2200:RightArrow 2250:RightArrow "
            + "2300:RightArrow 2400:DownArrow 2450:Return 2650:Return 2900:DownArrow 3000:Return 3100:LeftArrow "
            + "3150:LeftArrow 3200:R 3350:LeftArrow 3400:Escape 3500:DownArrow 3550:DownArrow 3600:Return 3750:Return");
        var options = SavedOptions();
        Assert.False(options.SettingsOption.Vibration);
        Assert.Equal(3, options.SettingsOption.Gamma);
        Assert.Equal(new OptionRecords().AudioOption.SEVolume - 2, options.AudioOption.SEVolume);
        Assert.Equal(new OptionRecords().AudioOption.EatGhostVolume - 1, options.AudioOption.EatGhostVolume);

        string output = Run(2000, ToOptions + "1800:DownArrow 1900:Return");
        Assert.Contains("ModeOptionSettings/SelectGroup/VibrationGroup/OnOffGroup/OffGroup/Background [Image]", output);
    }
}
