using System;
using System.Collections.Generic;
using System.Linq;
using HumanInput;
using UnityEngine;
using Xunit;

// Key config: keys reach the game's input labels through the Input Manager names, ControllerManager and
// Pce2Input's key maps, with GaUserInput's trigger, level and repeat, one frame at a time as the player runs them.
public sealed class InputTests : IDisposable
{
    static readonly KeyCode[] Used =
    {
        KeyCode.Return, KeyCode.Space, KeyCode.LeftAlt, KeyCode.LeftControl, KeyCode.Escape, KeyCode.P,
        KeyCode.LeftShift, KeyCode.R, KeyCode.H, KeyCode.A, KeyCode.D, KeyCode.W, KeyCode.S,
        KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow,
    };

    readonly ControllerManager _manager;

    // Framework.Awake makes the manager (which creates Pce2Input and maps the keys); fresh singletons each test.
    public InputTests()
    {
        EngineLoop.Reset();
        Pce2Input.Destroy();
        GaUserInputStatic.Destroy();
        _manager = new ControllerManager();
    }

    public void Dispose()
    {
        foreach (var key in Used) UnityEngine.Input.SetKey(key, false);
        EngineLoop.RunFrame();
    }

    // One frame: the engine takes the held keys, then Framework.UpdateController updates the manager.
    void Frame(params KeyCode[] held)
    {
        foreach (var key in Used) UnityEngine.Input.SetKey(key, held.Contains(key));
        EngineLoop.RunFrame();
        _manager.Update();
    }

    static uint Bit<T>(T label) { return 1u << Convert.ToInt32(label); }

    [Fact]
    public void ReturnTriggersOkOnceThenHoldsItUntilReleased()
    {
        var input = Pce2Input.SystemInput;

        Frame(KeyCode.Return);
        Assert.True(input.IsTrig(SystemInputLabel.OK));
        Assert.True(input.IsLevel(SystemInputLabel.OK));

        Frame(KeyCode.Return);
        Assert.False(input.IsTrig(SystemInputLabel.OK));
        Assert.True(input.IsLevel(SystemInputLabel.OK));

        Frame();
        Assert.False(input.IsLevel(SystemInputLabel.OK));
        Assert.True(input.IsRelease(SystemInputLabel.OK));
    }

    // A key raises its menu label alone; in game, Alt brakes.
    [Fact]
    public void KeysGiveTheirMenuAndPlayLabels()
    {
        Frame(KeyCode.Escape);
        Assert.Equal(Bit(SystemInputLabel.CANCEL), Pce2Input.SystemInput.GetTrig());

        Frame(KeyCode.LeftAlt);
        Assert.Equal(Bit(PlayerInputLabel.STOP), Pce2Input.PlayerInput.GetLevel());
    }

    // Type A/B (ModeEntrance._InitializeOption) swaps jump and brake on the pad's face buttons only; the keyboard
    // keeps its keys. Pad 1's buttons are set as ControllerManager sets them, then Pce2Input reads them.
    [Theory]
    [InlineData(true, 32u, PlayerInputLabel.JUMP)]   // bottom face button
    [InlineData(false, 32u, PlayerInputLabel.STOP)]
    public void TypeBSwapsPadJumpAndBrake(bool typeA, uint padButton, PlayerInputLabel expected)
    {
        if (typeA) Pce2Input.MapKey_PlayerInput_TypeA(); else Pce2Input.MapKey_PlayerInput_TypeB();

        Frame(KeyCode.Space);
        Assert.Equal(Bit(PlayerInputLabel.JUMP), Pce2Input.PlayerInput.GetLevel());

        Frame();
        GaUserInputStatic.GetController(0).SetDigital(padButton, 1);
        Pce2Input.Update();
        Assert.Equal(Bit(expected), Pce2Input.PlayerInput.GetLevel());
    }

    // A held menu key repeats after 0.25 s (15 updates of 1/60 s), then every 0.125 s, rounded up to 8 updates.
    // The 0.25 s start takes hold at the first update without the key, as it does at boot.
    [Fact]
    public void HeldKeyRepeatsAfterTheDelay()
    {
        Frame();
        var repeats = new List<int>();
        for (int frame = 0; frame <= 40; frame++)
        {
            Frame(KeyCode.DownArrow);
            if (Pce2Input.SystemInput.IsRepeat(SystemInputLabel.DOWN)) repeats.Add(frame);
        }

        Assert.Equal(new[] { 0, 15, 23, 31, 39 }, repeats);
    }
}
