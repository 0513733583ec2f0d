using System;
using System.Reflection;
using DORLABEX;
using MapParam;
using PCE2.MapData;
using RALDEDOR.Pattern;
using UnityEngine;
using Xunit;

// The small rules that play and the UI animation rest on: what a maze block lets each character do and
// eat, the block names of map data, camera turns, the time since a ghost's last turn, the easing curves, the nearest
// ghost of a colour, jump pads, and a quit during a skin change.
public class RuleTests : IDisposable
{
    const Attr Walk = Attr.kPacmanCanWalk | Attr.kGhostCanWalk | Attr.kGhostCanLanding;

    public void Dispose() { GameSetup.Clear(); }

    static MapBlockParam Block(MapItem item, MapGimmick gimmick = MapGimmick.NOTHING, MapCharacter chara = MapCharacter.NOTHING)
    {
        var block = new MapBlockParam();
        block.Reset();
        block._elemMap = item;
        block._elemGimmick = gimmick;
        block._elemChara = chara;
        return block;
    }

    // A block's attributes from its floor, gimmick and item, as movement asks for them (ghost filters on or off).
    [Theory]
    [InlineData(MapItem.PASS, MapGimmick.NOTHING, MapCharacter.NOTHING, Direction.DIR.NOTHING, false, Walk)]
    [InlineData(MapItem.NEST_ENTER, MapGimmick.NOTHING, MapCharacter.NOTHING, Direction.DIR.NOTHING, false, Walk)]
    [InlineData(MapItem.NEST, MapGimmick.NOTHING, MapCharacter.NOTHING, Direction.DIR.NOTHING, false, Attr.kGhostCanWalk | Attr.kGhostNest)]
    [InlineData(MapItem.HOR_WALL, MapGimmick.NOTHING, MapCharacter.NOTHING, Direction.DIR.NOTHING, false, Attr.kNothing)]
    [InlineData(MapItem.PASS, MapGimmick.WARP_X, MapCharacter.NOTHING, Direction.DIR.NOTHING, false, Walk | Attr.kPacmanWarpX)]
    [InlineData(MapItem.PASS, MapGimmick.WARP_Y, MapCharacter.NOTHING, Direction.DIR.NOTHING, false, Walk | Attr.kPacmanWarpY)]
    [InlineData(MapItem.PASS, MapGimmick.SLOW, MapCharacter.NOTHING, Direction.DIR.NOTHING, false, Walk | Attr.kGhostSlow)]
    [InlineData(MapItem.PASS, MapGimmick.FILTER_U, MapCharacter.NOTHING, Direction.DIR.UP, true, Walk)]
    [InlineData(MapItem.PASS, MapGimmick.FILTER_U, MapCharacter.NOTHING, Direction.DIR.LEFT, true, Walk & ~Attr.kGhostCanWalk)]
    [InlineData(MapItem.PASS, MapGimmick.FILTER_R, MapCharacter.NOTHING, Direction.DIR.RIGHT, true, Walk)]
    [InlineData(MapItem.PASS, MapGimmick.FILTER_R, MapCharacter.NOTHING, Direction.DIR.DOWN, true, Walk & ~Attr.kGhostCanWalk)]
    [InlineData(MapItem.PASS, MapGimmick.FILTER_R, MapCharacter.NOTHING, Direction.DIR.DOWN, false, Walk)]
    [InlineData(MapItem.PASS, MapGimmick.FILTER_ANY, MapCharacter.NOTHING, Direction.DIR.UP, true, (Walk & ~Attr.kGhostCanWalk) | Attr.kGhostNoEntry)]
    [InlineData(MapItem.PASS, MapGimmick.FILTER_ANY, MapCharacter.NOTHING, Direction.DIR.UP, false, Walk | Attr.kGhostNoEntry)]
    [InlineData(MapItem.PASS, MapGimmick.NOTHING, MapCharacter.ESA, Direction.DIR.NOTHING, false, Walk | Attr.kPacmanCanEat)]
    public void BlockAttributes(MapItem item, MapGimmick gimmick, MapCharacter chara, Direction.DIR dir, bool ghostFilter, Attr expected)
    {
        var block = Block(item, gimmick, chara);

        Assert.Equal(expected, block.GetAttr(dir, ghostFilter));
        Assert.True(block.CheckAttr(Attr.kGhostCanWalk, dir, ghostFilter) == expected.HasFlag(Attr.kGhostCanWalk));
    }

    // The player eats a pellet only when the map's pellets are eatable, the filter asks for pellets and no item ghost holds
    // it; eating takes it off the block. A bomb block is eatable ground but gives no pellet kind.
    [Theory]
    [InlineData(MapCharacter.ESA, true, false, false, EatEsaKind.kAll, EatEsaKind.kCookie)]
    [InlineData(MapCharacter.ESA, false, false, false, EatEsaKind.kAll, EatEsaKind.kNothing)]
    [InlineData(MapCharacter.ESA, true, false, false, EatEsaKind.kPow | EatEsaKind.kFruit, EatEsaKind.kNothing)]
    [InlineData(MapCharacter.ESA, true, true, false, EatEsaKind.kAll, EatEsaKind.kNothing)]
    [InlineData(MapCharacter.ESA, true, true, true, EatEsaKind.kAll, EatEsaKind.kCookie)]
    [InlineData(MapCharacter.BOMB, true, false, false, EatEsaKind.kAll, EatEsaKind.kNothing)]
    public void EatingFromABlock(MapCharacter chara, bool eatable, bool itemGhost, bool asItemGhost, EatEsaKind filter, EatEsaKind expected)
    {
        ScoreTests.StartGame();
        MapObject map = GameFramework.Instance.GetMapFramework().CreateMap();
        // MapObject's setup (which needs the map's model) makes pellets eatable; the flag is set here in its place.
        typeof(MapObject).GetField("_isEatableCookie", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(map, eatable);
        var block = Block(MapItem.PASS, chara: chara);
        block.SetParentMapObject(map);
        block._isItemGhost = itemGhost;

        Assert.Equal(expected, block.CheckEatEsa(filter, asItemGhost));
        Assert.Equal(expected == EatEsaKind.kCookie ? MapCharacter.NOTHING : chara, block._elemChara);
    }

    // Map data names its blocks; an unknown name stops the load. The user list stops before the internal B-blocks.
    [Fact]
    public void BlockNamesOfMapData()
    {
        Assert.Equal(MapBlockType.HSRect, MapBlockTypeUtility.GetBlockType("HSRect"));
        Assert.Equal(MapBlockType.BVertical, MapBlockTypeUtility.GetBlockType("BVertical"));
        Assert.Throws<Exception>(() => MapBlockTypeUtility.GetBlockType("hsrect"));

        string[] list = MapBlockTypeUtility.GetBlockTypeList();
        Assert.Equal("HSRect", list[0]);
        Assert.Equal("LDBud", list[list.Length - 1]);
        Assert.Equal((int)MapBlockType.BLUCorner, list.Length);
        Assert.DoesNotContain(list, name => name.StartsWith("B"));
    }

    // The map-change camera's heading r and elevation s are in turns, so whole turns either way give the same vector.
    [Theory]
    [InlineData(0.25f, 0f, 2f, 0f, 0f)]
    [InlineData(-0.75f, 0f, 2f, 0f, 0f)]
    [InlineData(0f, 2.125f, 0f, 1.4142f, 1.4142f)]
    public void CameraTurnsWrap(float r, float s, float x, float y, float z)
    {
        var v = Vector3.zero;
        new Rsv(r, s, 2f).GetVector(ref v);

        Assert.Equal(x, v.x, 3);
        Assert.Equal(y, v.y, 3);
        Assert.Equal(z, v.z, 3);
    }

    // A ghost may turn again once enough frames passed since its last turn; a timer that restarted counts as long ago.
    [Theory]
    [InlineData(100u, 160u, 60u)]
    [InlineData(100u, 100u, 0u)]
    [InlineData(100u, 40u, uint.MaxValue)]
    public void TimeSinceTheLastTurn(uint turnedAt, uint now, uint expected)
    {
        var turn = new TurnInfo(Direction.DIR.LEFT, new Vector2(3f, 4f), turnedAt, Direction.DIR.UP);

        Assert.Equal(expected, turn.GetElapsedTime(now));
    }

    static float Eased(DLEasing.Type type, DLEasing.InOutType inOut, float time)
    {
        return new DLEasingManager(type, inOut) { EndTime = 2f, Time = time }.Position;
    }

    // Every curve runs from 0 at the start to 1 at the end; In starts slow, Out ends slow, InOut does both and passes
    // the middle at one half. Linear is the straight line.
    [Theory]
    [InlineData(DLEasing.Type.EASING_TYPE_SINE)]
    [InlineData(DLEasing.Type.EASING_TYPE_QUAD)]
    [InlineData(DLEasing.Type.EASING_TYPE_CUBIC)]
    [InlineData(DLEasing.Type.EASING_TYPE_QUINT)]
    [InlineData(DLEasing.Type.EASING_TYPE_BACK)]
    [InlineData(DLEasing.Type.EASING_TYPE_BOUNCE)]
    [InlineData(DLEasing.Type.EASING_TYPE_LINEAR)]
    public void EasingCurves(DLEasing.Type type)
    {
        foreach (DLEasing.InOutType inOut in Enum.GetValues(typeof(DLEasing.InOutType)))
        {
            Assert.Equal(0f, Eased(type, inOut, 0f), 5);
            Assert.Equal(1f, Eased(type, inOut, 2f), 5);
            Assert.Equal(1f, Eased(type, inOut, 3f), 5);
        }
        Assert.Equal(0.5f, Eased(type, DLEasing.InOutType.EASING_INOUT_TYPE_INOUT, 1f), 5);

        float quarterIn = Eased(type, DLEasing.InOutType.EASING_INOUT_TYPE_IN, 0.5f);
        float quarterOut = Eased(type, DLEasing.InOutType.EASING_INOUT_TYPE_OUT, 0.5f);
        float quarterInOut = Eased(type, DLEasing.InOutType.EASING_INOUT_TYPE_INOUT, 0.5f);
        float threeQuartersInOut = Eased(type, DLEasing.InOutType.EASING_INOUT_TYPE_INOUT, 1.5f);
        if (type == DLEasing.Type.EASING_TYPE_LINEAR)
        {
            Assert.Equal(new[] { 0.25f, 0.25f, 0.25f, 0.75f }, new[] { quarterIn, quarterOut, quarterInOut, threeQuartersInOut });
            return;
        }
        Assert.True(quarterIn < 0.25f && quarterOut > 0.25f && quarterInOut < 0.25f && threeQuartersInOut > 0.75f,
            $"{quarterIn} {quarterOut} {quarterInOut} {threeQuartersInOut}");
        Assert.Equal(1f - quarterIn, Eased(type, DLEasing.InOutType.EASING_INOUT_TYPE_OUT, 1.5f), 5);
        Assert.Equal(type == DLEasing.Type.EASING_TYPE_BACK, quarterIn < 0f);
    }

    // A UI animation (here a scale, as menus use them) follows its curve over AnimationTime, then stops at the end.
    [Fact]
    public void AnimationFollowsItsCurveAndStopsAtTheEnd()
    {
        EngineLoop.Reset();
        var go = new GameObject("Panel", typeof(RectTransform));
        var anim = go.AddComponent<DLScaleAnimation>();
        anim.BeginParam = Vector2.zero;
        anim.EndParam = new Vector2(2f, 2f);
        anim.AnimationTime = 1f;
        anim.Type = DLEasing.Type.EASING_TYPE_QUAD;
        anim.InOutType = DLEasing.InOutType.EASING_INOUT_TYPE_IN;
        anim.IsPause = false;

        for (int i = 0; i < 30; i++) EngineLoop.RunFrame();
        Assert.Equal(0.5f, go.transform.localScale.x, 3);

        for (int i = 0; i < 31; i++) EngineLoop.RunFrame();
        Assert.Equal(2f, go.transform.localScale.x, 5);
        Assert.True(anim.IsFinishAnimation());
        Assert.False(anim.IsPlaying());
    }

    // The nearest ghost of a colour is found also when it leads a train, as the kAosuke ghosts' aim asks for the red one.
    [Fact]
    public void NearestGhostOfAColourLeadsATrain()
    {
        ScoreTests.StartGame();
        GhostLeaderCharacter red = GameFramework.Instance.CreateGhost(GhostCharacterBase.ColorType.kAkabei);
        typeof(GameFramework).GetMethod("ExecAddObjectToController", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(GameFramework.Instance, null);
        red.Pos = new Vector3(5f, 3f, 0f);

        Assert.Same(red, GameFramework.Instance.FindNearestGhost(Vector3.zero, GhostCharacterBase.ColorType.kAkabei));
    }

    // A jump pad lands on the end pad of its id, also when the end comes first in the map (row by row); the pad draws the
    // line.
    [Fact]
    public void JumpPadFindsAnEndBeforeIt()
    {
        ScoreTests.StartGame();
        MapObject map = GameFramework.Instance.GetMapFramework().CreateMap();
        var pad = Block(MapItem.PASS, MapGimmick.SRT_JUMP);
        var end = Block(MapItem.PASS, MapGimmick.END_JUMP);
        pad._gimmickId = end._gimmickId = 3;
        map._MapBlockParamJump.AddRange(new[] { end, pad });

        map.SetupJumpGimmick();

        Assert.Same(end, pad._jumpTgtBlockParam);
        Assert.True(pad._drawLine);
    }

    // A quit asked for while a skin pick is still queued ends the skin change at once (no half-done change to wait for).
    [Fact]
    public void SkinChangeQuitsWithAPickQueued()
    {
        ScoreTests.StartGame();
        Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetBgmTableId(0);
        var state = new StateGameChangeSkin();
        state.SetRequestQuit();

        state.Update();

        Assert.True(GameFramework.Instance.HasNotify(GameFramework.NotifyLabel.SKIN_CHANGE_COMPLETE));
    }
}
