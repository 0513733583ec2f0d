/*
 * Checks ReplayRecord from several sides: its encrypted serialization round trip, refusal of
 * altered data, saving and loading through the user profile's replay pack, and recording live play
 * input then playing it back. Record builds one fixed record that the other tests compare against
 * field by field through AssertSameReplay. The save and play tests run inside a SaveWorld scope
 * and wait a frame at a time for the profile's save and load events.
 */
using System.IO;
using System.Linq;
using GaltaRio;
using Xunit;

public class ReplayTests
{
    /// <summary>
    /// Read as (count, input) pairs like the recorded data checked below, the counts 255, 45, 1 and
    /// 30 add up to the 331 that Record passes as the input time.
    /// </summary>
    static readonly byte[] Runs = { 255, 2, 45, 4, 1, 16, 30, 0 };

    internal static ReplayRecord Record(int courceId)
    {
        var record = new ReplayRecord();
        record.SetCourceId(courceId);
        record.SetCharaSkinTableId(2);
        record.SetMazeSkinTableId(3);
        record.SetBgmId(5);
        record.SetCameraId(GameFramework.SlantType.SLANT2);
        record.SetStartHighScore(777000);
        record.SetInputRecordData(331, Runs.Length, Runs, true);
        return record;
    }

    static void AssertSameReplay(ReplayRecord expected, ReplayRecord actual)
    {
        Assert.Equal(expected.GetCourceId(), actual.GetCourceId());
        Assert.Equal(expected.GetCharaSkinTableId(), actual.GetCharaSkinTableId());
        Assert.Equal(expected.GetMazeSkinTableId(), actual.GetMazeSkinTableId());
        Assert.Equal(expected.GetBgmId(), actual.GetBgmId());
        Assert.Equal(expected.GetCameraId(), actual.GetCameraId());
        Assert.Equal(expected.GetStartHighScore(), actual.GetStartHighScore());
        Assert.Equal(expected.GetInputRecordTime(), actual.GetInputRecordTime());
        // Only the first GetInputRecordSize bytes are compared, because the data array may be
        // longer than the part in use.
        Assert.Equal(expected.GetInputRecordData().Take(expected.GetInputRecordSize()), actual.GetInputRecordData().Take(actual.GetInputRecordSize()));
        Assert.Equal(expected.Info._hash, actual.Info._hash);
        Assert.True(actual.IsEnable());
    }

    [Fact]
    public void RecordRoundTripsThroughItsEncryptedForm()
    {
        var record = Record(10302);
        var data = record.Serialize(true);
        // Envelope.Open is called only to show that the serialized bytes open as an envelope
        // before the record reads them.
        Envelope.Open(data);

        var copy = new ReplayRecord();
        Assert.True(copy.Deserialize(data, true));
        AssertSameReplay(record, copy);
    }

    [Theory]
    [InlineData(false)] // a ciphertext byte changed: the envelope's SHA-256 fails
    [InlineData(true)]  // an input byte changed and the envelope sealed again: the record's own SHA-256 fails
    public void TamperedRecordIsRefused(bool resealed)
    {
        var data = Record(10302).Serialize(true);
        // The flipped byte is the second to last of the opened data, and the envelope is sealed
        // again, so only the record's own hash check can catch the change.
        if (resealed) data = Envelope.Reseal(data, d => { d[d.Length - 2] ^= 1; return d; }, true);
        else data[150] ^= 1;

        var copy = new ReplayRecord();
        Assert.False(copy.Deserialize(data, true));
        // A refused record keeps no input, so its input size stays 0.
        Assert.Equal(0, copy.GetInputRecordSize());
    }

    [Fact]
    public void ReplayPackRoundTripsThroughUserProfile()
    {
        using (new SaveWorld())
        {
            var profile = SaveWorld.NewProfile();
            // SaveReplay.Init gives each table slot its score attack course from the tuning.
            profile.saveReplay.GetSaRecord(0, 0).CourceId = 10101;
            profile.saveReplay.GetSaRecord(2, 1).CourceId = 10302;
            var record = Record(10302);
            // The record's course 10302 matches the slot set up just above, while the 10101 slot
            // gets nothing, which the load check below relies on.
            Assert.True(profile.saveReplay.SetSaRecord(record, true));

            bool saved = false;
            profile.OnReplaySaved += () => saved = true;
            Assert.True(profile.SaveReplayPack());
            // Saving finishes over later frames; OnReplaySaved is the only sign that the file has
            // been written.
            SaveWorld.RunFramesUntil(() => saved);
            Assert.True(saved);
            var file = File.ReadAllBytes(SaveWorld.UserFile("ReplaySave", "Replay.dat"));
            // The saved Replay.dat must itself open as an envelope, not just the single records
            // inside it.
            Envelope.Open(file);

            var loaded = SaveWorld.NewProfile();
            byte[] data = null;
            FileMessage error = null;
            loaded.OnReplayLoaded += d => data = d;
            loaded.OnReplayLoadError += m => error = m;
            Assert.True(loaded.LoadReplayPack());
            SaveWorld.RunFramesUntil(() => data != null || error != null);
            Assert.Null(error);
            AssertSameReplay(record, loaded.saveReplay.GetSaRecord(10302));
            Assert.False(loaded.saveReplay.GetSaRecord(10101).IsEnable());
        }
    }

    [Fact]
    public void BrokenReplayPackIsReportedAsFileBroken()
    {
        using (new SaveWorld())
        {
            var profile = SaveWorld.NewProfile();
            bool saved = false;
            profile.OnReplaySaved += () => saved = true;
            profile.SaveReplayPack();
            SaveWorld.RunFramesUntil(() => saved);
            var path = SaveWorld.UserFile("ReplaySave", "Replay.dat");
            // Cutting the saved file to its first 400 bytes makes it unreadable, and the load must
            // report this through OnReplayLoadError rather than fail to finish.
            File.WriteAllBytes(path, File.ReadAllBytes(path).Take(400).ToArray());

            var loaded = SaveWorld.NewProfile();
            FileMessage error = null;
            loaded.OnReplayLoadError += m => error = m;
            Assert.True(loaded.LoadReplayPack());
            SaveWorld.RunFramesUntil(() => error != null);
            Assert.Equal(ErrorService.ErrorReason.FileBroken, PlatformManageObject.errorService.getFileReason(error));
        }
    }

    // One frame of play as GameFramework runs it: the controller's keyboard bits reach the player input, the player's
    // states ask GamePlayInput, then the game timer moves on.
    static GamePlayInput.InputData Frame(uint keys)
    {
        var keyboard = GaUserInputStatic.GetController((int)GameSetting.PlayerId.PLAYER_KEYBOARD);
        // The bits are cleared first so keys from the previous frame do not stay held.
        keyboard.ClearDigital();
        keyboard.SetDigital(keys, 1);
        // Each call moves the player input on by one 1/60 s step, matching the game timer's frame.
        Pce2Input.PlayerInput.UpdateKeyData(1.0f / 60.0f);

        var input = GameFramework.Instance.GetGamePlayInput();
        var dir = input.CheckInputDirection();
        // The returned flags are what GamePlayInput reports to the game, so in a replay they come
        // from the record and not from the keys.
        var seen = input.CheckInputStop() ? GamePlayInput.InputData.Stop : GamePlayInput.InputData.None;
        if (input.CheckInputBombJump()) seen |= GamePlayInput.InputData.BombJump;
        if (dir == Direction.DIR.UP) seen |= GamePlayInput.InputData.DirUp;
        if (dir == Direction.DIR.LEFT) seen |= GamePlayInput.InputData.DirLeft;
        if (dir == Direction.DIR.RIGHT) seen |= GamePlayInput.InputData.DirRight;
        GameFramework.Instance.GetGamePlayInfo().UpdateGameTimer();
        return seen;
    }

    static void StartPlay()
    {
        GameFramework.CreateInstance(null);
        GameFramework.Instance.GetGamePlayInfo().StartTimer();
    }

    [Fact]
    public void GamePlayInputRecordsAByteAFrameAndPlaysItBack()
    {
        // Keyboard bits as Pce2Input maps them to the player's labels.
        const uint Up = 8192, Left = 32768, Right = 65536, Stop = 64, Jump = 32;
        uint[] keys = { Up, Up, Up, Up, Left | Stop, Left | Stop, Left | Stop, Jump, 0, 0, 0 };
        using (new SaveWorld())
        {
            SaveWorld.DormantFramework();
            Singleton<Property>.Instance.GameSetting.Mode = Property.GameSettingParam.GameMode.SCORE_ATTACK;
            // Reading Instance creates the Pce2Input singleton before its player keys are mapped.
            _ = Singleton<Pce2Input>.Instance;
            Pce2Input.MapKey_PlayerInput_TypeA();
            try
            {
                StartPlay();
                GameFramework.Instance.GetGamePlayInput().Start();
                var played = keys.Select(Frame).ToList();
                GameFramework.Instance.GetGamePlayInput().End();
                int courceId = GameFramework.Instance.GetGamePlayInfo().CourceId;

                // The last frame sampled ends the recording: the frames before it are kept, as (count, input) runs.
                var record = Singleton<Property>.Instance.GetReplayRecord(courceId);
                // Eleven frames are sampled and the last one closes the recording, so 10 frames
                // are kept.
                Assert.Equal(keys.Length - 1, record.GetInputRecordTime());
                // The counts 4, 3, 1 and 2 add up to those 10 frames: four Up, three Left with
                // Stop, one Jump, and two of the three empty frames.
                Assert.Equal(new byte[] { 4, 2, 3, 36, 1, 16, 2, 0 }, record.GetInputRecordData().Take(record.GetInputRecordSize()));

                // A replay starts the game again with the record set, and the live keys no longer count.
                StartPlay();
                GameFramework.Instance.GetGamePlayInput().SetInputRecordData(record.GetInputRecordTime(), record.GetInputRecordSize(), record.GetInputRecordData());
                GameFramework.Instance.GetGamePlayInput().Start();
                // Right is held on every replayed frame; the results still match the recorded
                // play, which shows that the record alone drives the input.
                var replayed = keys.Take(keys.Length - 1).Select(k => Frame(Right)).ToList();
                Assert.Equal(played.Take(keys.Length - 1), replayed);
            }
            finally
            {
                GameFramework.DeleteInstance();
                // The finally block resets the framework and game mode so that later tests do not
                // start in score attack.
                Singleton<Property>.Instance.GameSetting.Mode = Property.GameSettingParam.GameMode.NONE;
            }
        }
    }
}
