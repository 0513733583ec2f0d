using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using GaltaRio;
using UnityEngine;
using UserInfo;
using Xunit;

// A fresh save folder under a temp dir, and the object that Framework.Awake makes for files: PlatformManager, whose
// Start makes SteamService (which sets the user's save folder), X64ASyncFileManager and ErrorService.
sealed class SaveWorld : IDisposable
{
    readonly string m_OldDir = Directory.GetCurrentDirectory();
    readonly string m_OldData = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
    readonly string m_OldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
    readonly string m_Root = Path.Combine(Path.GetTempPath(), "savetest-" + Guid.NewGuid().ToString("N"));

    public SaveWorld()
    {
        Directory.CreateDirectory(m_Root);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(m_Root, "data"));
        // SteamService puts the save folder under the OS ApplicationData folder, which is XDG_CONFIG_HOME here.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(m_Root, "config")).FullName);
        // X64ASyncSaveImpl also makes the save's folder in the current directory.
        Directory.SetCurrentDirectory(m_Root);
        ResetStatics();
        new GameObject("PlatformManager").AddComponent<PlatformManageObject>();
        EngineLoop.RunFrame();
    }

    static void ResetStatics()
    {
        EngineLoop.Reset();
        SetStatic(typeof(X64ASyncFileManager), "s_instance", null);
        SetStatic(typeof(X64ASyncFileManager), "s_EverInialized", false);
        SetStatic(typeof(SteamService), "s_instance", null);
        SetStatic(typeof(SteamService), "s_EverInialized", false);
        SetStatic(typeof(SingletonMonoBehaviour<Framework>), "monoInstance", null);
    }

    static void SetStatic(Type type, string name, object value)
    {
        type.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
    }

    public static UserProfile NewProfile()
    {
        var profile = new UserProfile();
        profile.Init();
        return profile;
    }

    // The Framework that code reaches through SingletonMonoBehaviour<Framework>.Instance, holding only a profile and
    // the scene's settings assets: its object stays inactive, so its Awake (which needs the whole scene) never runs.
    public static void DormantFramework()
    {
        var go = new GameObject("Framework");
        go.SetActive(false);
        var framework = go.AddComponent<Framework>();
        framework.currentUserProfile = NewProfile();
        foreach (var field in typeof(Framework).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            if (typeof(ScriptableObject).IsAssignableFrom(field.FieldType))
                field.SetValue(framework, Resources.Load("Settings/" + field.FieldType.Name, field.FieldType));
        SetStatic(typeof(SingletonMonoBehaviour<Framework>), "monoInstance", framework);
    }

    // File tasks run a frame after their request.
    public static void RunFramesUntil(Func<bool> done)
    {
        for (int i = 0; i < 10 && !done(); i++) EngineLoop.RunFrame();
    }

    public static string UserFile(string folder, string file)
    {
        return X64ASyncFileManager.Instance.getUserPath() + folder + "/" + file;
    }

    public void Dispose()
    {
        ResetStatics();
        Directory.SetCurrentDirectory(m_OldDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", m_OldData);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_OldConfig);
        Directory.Delete(m_Root, true);
    }
}

// The envelope of SaveData.dat, Replay.dat and serialized replays: 128 seed bytes (AES key at 32, IV at 64), then
// AES-256-CBC of {hash length, data length, SHA-256 of the data, data}.
static class Envelope
{
    static Aes Cipher(byte[] file)
    {
        var aes = Aes.Create();
        aes.Key = file.Skip(32).Take(32).ToArray();
        aes.IV = file.Skip(64).Take(16).ToArray();
        return aes;
    }

    static byte[] Plain(byte[] file)
    {
        using (var aes = Cipher(file)) return aes.DecryptCbc(file.AsSpan(128), aes.IV);
    }

    // The data, once the whole file is checked to be that layout.
    public static byte[] Open(byte[] file)
    {
        var plain = Plain(file);
        var data = plain.Skip(40).ToArray();
        Assert.Equal(32, BitConverter.ToInt32(plain, 0));
        Assert.Equal(data.Length, BitConverter.ToInt32(plain, 4));
        Assert.Equal(SHA256.HashData(data), plain.Skip(8).Take(32).ToArray());
        return data;
    }

    // The same seed around changed data, under the old hash or a new one.
    public static byte[] Reseal(byte[] file, Func<byte[], byte[]> change, bool rehash)
    {
        var plain = Plain(file);
        var data = change(plain.Skip(40).ToArray());
        var hash = rehash ? SHA256.HashData(data) : plain.Skip(8).Take(32).ToArray();
        var body = BitConverter.GetBytes(32).Concat(BitConverter.GetBytes(data.Length)).Concat(hash).Concat(data).ToArray();
        using (var aes = Cipher(file)) return file.Take(128).Concat(aes.EncryptCbc(body, aes.IV)).ToArray();
    }
}

public class SaveDataTests
{
    // What ModeSaveData does: SaveProperty2, then frames until the profile reports.
    static void Save(UserProfile profile)
    {
        bool saved = false;
        FileMessage error = null;
        profile.OnSaved += () => saved = true;
        profile.OnSaveError += m => error = m;
        Assert.True(profile.SaveProperty2());
        SaveWorld.RunFramesUntil(() => saved || error != null);
        Assert.Null(error);
        Assert.True(saved);
    }

    // What ModeEntrance does: LoadProperty2 into a fresh profile, then frames until it reports.
    static (UserProfile profile, byte[] loaded, FileMessage error) Load()
    {
        var profile = SaveWorld.NewProfile();
        byte[] loaded = null;
        FileMessage error = null;
        profile.OnLoaded += d => loaded = d;
        profile.OnLoadError += m => error = m;
        Assert.True(profile.LoadProperty2());
        SaveWorld.RunFramesUntil(() => loaded != null || error != null);
        return (profile, loaded, error);
    }

    static UserProfile ProfileWithRecords()
    {
        var profile = SaveWorld.NewProfile();
        var records = profile.saveProperty.GetGameRecords();
        records.GetSaParam(3, 1).Set(10401, 4321987);
        records.GetSaParam(3, 1).Rank = 2;
        records.GetAdvParam(2, 5).Set(15011, 3, 9876);
        var options = profile.saveProperty.GetOptionRecords();
        options.KeyInputTypeOption.InputTypeA = false;
        options.AudioOption.MusicVolume = 2;
        options.SettingsOption.Gamma = 17;
        profile.saveProperty.setFlag(FlagKey.Dummy1, false);
        return profile;
    }

    [Fact]
    public void SavedRecordsLoadBackIntoAFreshProfile()
    {
        using (new SaveWorld())
        {
            Save(ProfileWithRecords());

            var file = File.ReadAllBytes(SaveWorld.UserFile("AutoSave", "SaveData.dat"));
            Assert.Contains("\"_gameRecords\"", Encoding.UTF8.GetString(Envelope.Open(file)));

            var (profile, loaded, error) = Load();
            Assert.Null(error);
            Assert.Equal(file, loaded);
            var records = profile.saveProperty.GetGameRecords();
            Assert.Equal(10401, records.GetSaParam(3, 1).CourceId);
            Assert.Equal(4321987, records.GetSaParam(3, 1).Score);
            Assert.Equal(2, records.GetSaParam(3, 1).Rank);
            Assert.Equal(9876, records.GetAdvParam(2, 5).Value);
            var options = profile.saveProperty.GetOptionRecords();
            Assert.False(options.KeyInputTypeOption.InputTypeA);
            Assert.Equal(2, options.AudioOption.MusicVolume);
            Assert.Equal(17, options.SettingsOption.Gamma);
            Assert.False(profile.saveProperty.getFlag(FlagKey.Dummy1));
        }
    }

    [Theory]
    [InlineData("short")]   // less than the 128 seed bytes
    [InlineData("edited")]  // the JSON edited under the envelope, its SHA-256 left as it was
    public void BrokenSaveDataIsReportedAsFileBroken(string damage)
    {
        using (new SaveWorld())
        {
            Save(ProfileWithRecords());
            var path = SaveWorld.UserFile("AutoSave", "SaveData.dat");
            var file = File.ReadAllBytes(path);
            if (damage == "short") file = file.Take(100).ToArray();
            if (damage == "edited")
                file = Envelope.Reseal(file, d => Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(d).Replace("4321987", "9999999")), false);
            File.WriteAllBytes(path, file);

            var (profile, loaded, error) = Load();
            Assert.Null(loaded);
            Assert.Equal(ErrorService.ErrorReason.FileBroken, PlatformManageObject.errorService.getFileReason(error));
            Assert.Equal(0, profile.saveProperty.GetGameRecords().GetSaParam(3, 1).Score);
        }
    }

    // ModeEntrance then makes a new save.
    [Fact]
    public void LoadWithoutSaveDataIsRefusedAtOnce()
    {
        using (new SaveWorld())
        {
            var profile = SaveWorld.NewProfile();
            bool reported = false;
            profile.OnLoaded += d => reported = true;
            profile.OnLoadError += m => reported = true;
            Assert.False(profile.LoadProperty2());
            SaveWorld.RunFramesUntil(() => reported);
            Assert.False(reported);
        }
    }

    [Fact]
    public void SaveThatCannotWriteIsReportedAsFileApiError()
    {
        using (new SaveWorld())
        {
            // A file where the save's folder should be.
            var folder = SaveWorld.UserFile("AutoSave", "").TrimEnd('/');
            Directory.CreateDirectory(Path.GetDirectoryName(folder));
            File.WriteAllText(folder, "");

            var profile = SaveWorld.NewProfile();
            FileMessage error = null;
            profile.OnSaveError += m => error = m;
            Assert.True(profile.SaveProperty2());
            SaveWorld.RunFramesUntil(() => error != null);
            Assert.Equal(ErrorService.ErrorReason.FileAPIError, PlatformManageObject.errorService.getFileReason(error));
        }
    }
}
