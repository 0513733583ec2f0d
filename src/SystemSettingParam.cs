/*
 * Picks the game's region and language for the base settings class. The region follows the
 * operating system language: Japanese gives JP and anything else gives US. The language comes from
 * the operating system until TargetInitializer reports it is initialized, and from Steam's game
 * language after that. An unknown Steam value is logged and replaced by Japanese or English,
 * chosen by region.
 */
using UnityEngine;
using System.Collections.Generic;
using SINGLETON;
using Steamworks;

using MisaRel;

/* ロケール取得 */
public class SystemSettingParam:Property.SystemSettingParamBase
{
    public override Property.SystemSettingParamBase.Region GetRegion()
    {
        // 日本語なら日本リージョン、それ以外は北米リージョン
        SystemLanguage lang = Application.systemLanguage;
        switch (lang)
        {
        case SystemLanguage.Japanese:
            return Property.SystemSettingParamBase.Region.JP;
        default:
            return Property.SystemSettingParamBase.Region.US;
        }
    }

    static Dictionary<string, int> aas;
    public override Property.SystemSettingParamBase.Language GetLanguage()
    {
        // Until then Steam's language isn't queried, and any system language not listed here
        // becomes English.
        if (!TargetInitializer.Initialized)
        {
            switch (Application.systemLanguage)
            {
            case SystemLanguage.Japanese:
                return Property.SystemSettingParamBase.Language.Japanese;
            case SystemLanguage.French:
                return Property.SystemSettingParamBase.Language.French;
            case SystemLanguage.Italian:
                return Property.SystemSettingParamBase.Language.Italy;
            case SystemLanguage.German:
                return Property.SystemSettingParamBase.Language.Germany;
            case SystemLanguage.Spanish:
                return Property.SystemSettingParamBase.Language.Spanish;
            default:
                return Property.SystemSettingParamBase.Language.English;
            }
        }

        // Steam reports languages as lowercase English names; for example, german maps to Germany.
        string lang_str = SteamApps.GetCurrentGameLanguage();
        switch (lang_str)
        {
        case "japanese":
            return Property.SystemSettingParamBase.Language.Japanese;
        case "english":
            return Property.SystemSettingParamBase.Language.English;
        case "french":
            return Property.SystemSettingParamBase.Language.French;
        case "italian":
            return Property.SystemSettingParamBase.Language.Italy;
        case "german":
            return Property.SystemSettingParamBase.Language.Germany;
        case "spanish":
            return Property.SystemSettingParamBase.Language.Spanish;
        default:
            // For example, a Steam value of russian on a Japanese system gives Japanese, and on
            // any other system gives English.
            Debug.LogError("SystemSettingParam.GetLanguage()は不明な言語設定です:" + lang_str);
            return (GetRegion() == Region.JP)
            ? Property.SystemSettingParamBase.Language.Japanese
            : Property.SystemSettingParamBase.Language.English;
        }
    }
}
