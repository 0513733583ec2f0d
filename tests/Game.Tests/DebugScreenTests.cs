/*
 * Runs debug and test scenes through the start program and checks what each run prints, or a file
 * it writes, against fixed text. Every test gets a fresh temporary folder holding an empty config
 * folder, and Dispose deletes the folder afterwards. Most tests go through Run with a scene name,
 * a frame count and a key script. The replay test works differently: it loads its view itself
 * inside a SaveWorld, and it listens on a loopback UDP port for the message that the scene sends.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

// The debug and test screens, each started from its scene view by the start program on a short input script.
public class DebugScreenTests : IDisposable
{
    /// <summary>
    /// The GUID keeps the folders apart, and xUnit builds a new instance for each test, so no run
    /// sees files left by another.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "debug-" + Guid.NewGuid().ToString("N"));

    public DebugScreenTests() { Directory.CreateDirectory(Path.Combine(dir, "config")); }

    public void Dispose() { Directory.Delete(dir, true); }

    /// <summary>
    /// Passes this test's folder and the arguments to the start program, and returns what the whole
    /// run printed.
    /// </summary>
    string Run(params string[] args) { return Start.Run(dir, null, args); }

    [Fact]
    public void NetTestShowsTheRankingOnItsOnScreenLog()
    {
        // Each script item has the form frame:action. A click names an IMGUI button label here;
        // other tests give a scene object path instead.
        string output = Run("--scene", "NetTest", "--frames", "20", "--keys", "2:click:Init 4:click:RegisterScore 10:click:RequestOwnRank");
        Assert.Contains("IMGUI [RequestFriendOwnRank]", output);
        // The embedded newline makes the rank line follow the callback line directly. The text
        // stops after "name = ", so any name passes.
        Assert.Contains("IMGUI ranking_GotOwnRank\nIMGUI Rank = 1 Poing = 340 name = ", output);
    }

    [Fact]
    public void BriririaButtonTestSavesAndLoadsTheProfile()
    {
        string output = Run("--scene", "BriririaButtonTest", "--frames", "40", "--keys", "4:click:test1 10:click:save Test2 30:click:load Test2");
        // The profile's JSON prints with two-space indentation. It comes from the save clicked at
        // frame 10, and the load at frame 30 must then report success.
        Assert.Contains("{\n  \"intValue\": 112\n}", output);
        Assert.Contains("load success", output);
    }

    // RIGHT (the Horizontal axis) four times walks the menu to test1, and Submit runs it.
    [Fact]
    public void BriririaButtonTestWalksItsMenuWithTheArrowKeys()
    {
        string output = Run("--scene", "BriririaButtonTest", "--frames", "100", "--keys", "20:RightArrow 40:RightArrow 60:RightArrow 80:RightArrow 90:Return");
        Assert.Contains("{\n  \"intValue\": 112\n}", output);
    }

    [Fact]
    public void EventTestChecksAMissionGoalAndSavesTheXml()
    {
        // The check button and the XML save button are both clicked in frame 10.
        string output = Run("--scene", "EventTest", "--frames", "12", "--keys", "5:click:次のイベント作成 8:click:ゴーストを怒らせた 10:click:チェックする 10:click:Canvas/SaveXmlButton");
        Assert.Contains("Canvas/TargetName [Text] \"Training01\"", output);
        Assert.Contains("Canvas/CheckValue [Text] \"1\"", output);
        // The save button writes testxml.xml into the run's folder.
        Assert.Contains("<Label>Training01</Label>", File.ReadAllText(Path.Combine(dir, "testxml.xml")));
    }

    [Fact]
    public void PadTestShowsTheRawAndMappedInputs()
    {
        string output = Run("--scene", "BrirabexDebugMenu", "--frames", "12", "--keys", "5:Return 10:UpArrow+5");
        Assert.Contains("Canvas/InputInfo4 [Text] \" InputInfo:[4]0000000000000000 0 0 0 1 0 0 0 0 0\"", output);
        Assert.Contains("Canvas/InputInfo5 [Text] \">InputInfo:[5]0000000000000000\"", output);
        // The expected text has no closing quote, so only the start of the SystemInput line is
        // matched.
        Assert.Contains("Canvas/SystemInput [Text] \"SystemInput:1000 00 00000000 - 0000", output);
    }

    // The development scenes load what the bundles hold: they run until they meet blank content (the map colours).
    [Theory]
    [InlineData("s2t_Main", 1)]
    [InlineData("s2t_MapChecker", 1)]
    [InlineData("s2t_CharaChecker", 0)]
    [InlineData("AB_LoadTest", 0)]
    public void DevelopmentScenesRunUntilBlankBundleContent(string scene, int mapColourErrors)
    {
        // s2t_Main reads the manifest from the current folder, as the editor ran it from the project folder.
        Directory.CreateDirectory(Path.Combine(dir, "AssetBundles", "bin"));
        // The bundle manifest is copied from the host's StreamingAssets to AssetBundles/bin/bin
        // inside the run's folder.
        File.Copy(Path.Combine(Start.HostDir, "StreamingAssets", "bin", "bin"), Path.Combine(dir, "AssetBundles", "bin", "bin"));
        var lines = Run("--scene", scene, "--frames", "60").Split('\n');
        Assert.Equal(mapColourErrors, lines.Count(l => l.StartsWith("Error:")));
        Assert.Equal(mapColourErrors, lines.Count(l => l.Contains("MapModelManager.cs:line 385")));
    }

    [Fact]
    public void DebugSceneStartsSteamAndTheGameStates()
    {
        string output = Run("--scene", "debug", "--frames", "3");
        Assert.Contains("SteamAPI.Init succeed", output);
        // The first state loads the chosen course's maps: no course is chosen in this scene.
        Assert.Contains("at StateGameLoading.Update()", output);
    }

    [Fact]
    public void UiSampleSwitchesToTheDialogPanelAndShowsAndClosesDialogs()
    {
        const string group = "Canvas/ContentGroup/DialogGroup/";
        string output = Run("--scene", "DORLABEX.Sample", "--frames", "200", "--keys", "70:click:Canvas/DLToggleGroup/Dialog "
            + "72:click:" + group + "ButtonKindGroup/ButtonKindToggleGroup/OK 74:click:" + group + "ShowButton100 "
            + "120:click:Canvas/DialogLayer/Window0/Window/Content/ButtonGroup/1Button/Button1 150:click:" + group + "ShowButton200");
        // Nothing under an AnimationGroup path may appear in the output.
        Assert.DoesNotContain("AnimationGroup/", output);
        Assert.Contains("<color=yellow>CLICK_BUTTON_OK</color>", output);
        // The backslash-n is literal because the printed Text value shows its line break escaped.
        Assert.Contains("Canvas/DialogLayer/Window1/Window/Content/MainContent/Text [Text] \"Dialog Window ID : 1\\nDialog Window Priority : 200\"", output);
    }

    [Fact]
    public void CallCheckSendsToThisMachineWhenAReplayPackLoads()
    {
        // The receiver binds port 36353 before the scene loads, so the datagram sent later waits
        // in its queue.
        using (new SaveWorld())
        using (var receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, 36353)))
        {
            ViewLoader.LoadScene(Path.Combine(Start.HostDir, "Views", "CallCheck.xml"));
            EngineLoop.RunFrame();
            var profile = SaveWorld.NewProfile();
            bool saved = false;
            profile.OnReplaySaved += () => saved = true;
            profile.SaveReplayPack();
            // Saving ends on the OnReplaySaved event, so frames run until that event fires.
            SaveWorld.RunFramesUntil(() => saved);
            // The first call only moves the counter on; the second is sent.
            for (int i = 0; i < 2; i++)
            {
                int loads = 0;
                // A new handler and a new counter are added on each pass; the first pass's handler
                // keeps counting its own variable.
                profile.OnReplayLoaded += d => loads++;
                Assert.True(profile.LoadReplayPack());
                SaveWorld.RunFramesUntil(() => loads > 0);
            }
            // With this timeout, Receive throws after five seconds instead of blocking the test
            // when nothing was sent.
            receiver.Client.ReceiveTimeout = 5000;
            var from = new IPEndPoint(IPAddress.Any, 0);
            Assert.Matches(@"^\[\d+\] onReplayPackLoaded md5 = [0-9a-f]{32}$", Encoding.UTF8.GetString(receiver.Receive(ref from)));
            // The log's socket is process-wide: later tests load replays with no one listening.
            var client = typeof(CallCheck).GetField("client", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            ((UdpClient)client.GetValue(null)).Close();
            // Nulling the field makes the next use start over instead of reusing the closed
            // socket.
            client.SetValue(null, null);
        }
    }
}
