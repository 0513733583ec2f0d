using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Xunit;
using Language = Property.SystemSettingParamBase.Language;

// Language: the game's language comes from the Steam language once Steam has started, and from the OS
// language before that; MultiLanguageTextManager takes it over with its number separators.
public class LanguageTests : IDisposable
{
    // TargetInitializer keeps "Steam has started" in a protected static, which X64TargetInitializer sets from SteamAPI.Init.
    class SteamStart : TargetInitializer
    {
        public static void Set(bool started) { _bInitialized = started; }
    }

    readonly CultureInfo _osLanguage = CultureInfo.CurrentUICulture;

    public void Dispose()
    {
        SteamStart.Set(false);
        CultureInfo.CurrentUICulture = _osLanguage;
        Environment.SetEnvironmentVariable("STEAM_LANGUAGE", null);
    }

    static Language GameLanguage(string steamLanguage, string osLanguage, bool steamStarted)
    {
        Environment.SetEnvironmentVariable("STEAM_LANGUAGE", steamLanguage);
        CultureInfo.CurrentUICulture = new CultureInfo(osLanguage);
        SteamStart.Set(steamStarted);
        Singleton<Property>.Destroy();
        return Singleton<Property>.Instance.SystemSetting.GetLanguage();
    }

    [Fact]
    public void SteamLanguage_SetsTextLanguageAndSeparator()
    {
        Environment.SetEnvironmentVariable("STEAM_LANGUAGE", "french");
        SteamStart.Set(true);
        EngineLoop.Reset();
        Singleton<Property>.Destroy();
        var texts = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;

        // WaitLoadTextData ends with SetupLanguage once the text bundles are in; the bundles' texts play no part in it.
        typeof(MultiLanguageTextManager).GetMethod("SetupLanguage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(texts, null);
        EngineLoop.RunFrame();

        Assert.Equal(LanguageEnums.LanguageID.French, texts.GetLanguageID());
        Assert.Equal("1 234 567", texts.GetSeparatedNumber(1234567));
    }

    [Theory]
    [InlineData("japanese", Language.Japanese)]
    [InlineData("english", Language.English)]
    [InlineData("italian", Language.Italy)]
    [InlineData("german", Language.Germany)]
    [InlineData("spanish", Language.Spanish)]
    public void SteamLanguageNames(string steamLanguage, Language expected)
    {
        Assert.Equal(expected, GameLanguage(steamLanguage, "en-US", true));
    }

    // A Steam language the game has no texts for falls back by region: Japanese on a Japanese OS, English elsewhere.
    [Theory]
    [InlineData("ja-JP", Language.Japanese)]
    [InlineData("fr-FR", Language.English)]
    public void UnknownSteamLanguage_FallsBackByRegion(string osLanguage, Language expected)
    {
        Assert.Equal(expected, GameLanguage("koreana", osLanguage, true));
    }

    // Before Steam has started, the OS language decides with the same mapping, and the Steam setting is not read.
    [Theory]
    [InlineData("ja-JP", Language.Japanese)]
    [InlineData("fr-FR", Language.French)]
    [InlineData("it-IT", Language.Italy)]
    [InlineData("de-DE", Language.Germany)]
    [InlineData("es-ES", Language.Spanish)]
    [InlineData("ko-KR", Language.English)]
    public void BeforeSteamStarts_OsLanguage(string osLanguage, Language expected)
    {
        Assert.Equal(expected, GameLanguage("german", osLanguage, false));
    }
}
