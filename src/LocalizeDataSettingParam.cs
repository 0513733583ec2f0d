/*
 * Asset holding a table from text ID to one string per language. It is built by _SetData from
 * parsed rows: either string arrays with a map from column name to index, or rows keyed by column
 * name. Each row becomes one entry, and duplicate text IDs are not merged. Each entry lists one
 * text for every LanguageID value, in the order Enum.GetValues returns them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///  キーと文字列のセットを保持したもの
/// </summary>
[CreateAssetMenu]
public class LocalizeDataSettingParam : ScriptableObject {

    [System.Serializable]
    public class TextIDAndLanguageIDs {
        [HideInInspector]
        public string textID; //テキストのキー
        public List<LanguageIDAndText> languageIDAndText; //言語のキーと文字列
    }

    [System.Serializable]
    public class LanguageIDAndText {
        [HideInInspector]
        public string name;             //可読性のための名前
        [HideInInspector]
        public LanguageEnums.LanguageID languageID; //言語のキー
        public string text;             //本文
    }

    //テキストのキーと言語のキー、文字列を持っている
    public List<TextIDAndLanguageIDs> _stringDictionary;

    //キーを渡すと言語ごとの文字列を返す
    public string GetText(int textID, LanguageEnums.LanguageID languageID) {
        // The textID here is a list position, not the stored textID string. The language index
        // works as (int)languageID when the enum values run 0, 1, 2…, because GetValues returns
        // them in ascending order. Indexes out of range throw.
        return _stringDictionary[textID].languageIDAndText[(int)languageID].text;
    }

    public void _SetData(List<string[]> datas, Dictionary<string, int> typeDictionary) {

        _stringDictionary = new List<TextIDAndLanguageIDs>();

        foreach (string[] lineParam in datas) {
            // typeDictionary maps column headers to positions, so a missing "TextID" column or
            // language column throws KeyNotFoundException.
            string text_id = lineParam[typeDictionary["TextID"]];

            TextIDAndLanguageIDs languageIDAndTexts = new TextIDAndLanguageIDs();
            languageIDAndTexts.languageIDAndText = new List<LanguageIDAndText>();

            languageIDAndTexts.textID = text_id;
            _stringDictionary.Add(languageIDAndTexts);

            System.Type enumType = typeof(LanguageEnums.LanguageID);
            foreach (var languageID in System.Enum.GetValues(enumType)) {
                LanguageIDAndText languageIDAndText = new LanguageIDAndText();
                languageIDAndText.languageID = (LanguageEnums.LanguageID)languageID;
                languageIDAndText.name = System.Enum.GetName(enumType, languageIDAndText.languageID);
                // Each language's text comes from the column named after its enum member.
                languageIDAndText.text = lineParam[typeDictionary[System.Enum.GetName(enumType, languageID)]];

                languageIDAndTexts.languageIDAndText.Add(languageIDAndText);
            }
        }
    }
    /// <summary>
    /// Builds the same structure from rows already keyed by column name. The entry is added after
    /// it is filled, which gives the same result as the first overload.
    /// </summary>
    public void _SetData(List<Dictionary<string, string>> textLines) {
        System.Type enumType = typeof(LanguageEnums.LanguageID);

        _stringDictionary = new List<TextIDAndLanguageIDs>();

        foreach (var line in textLines) {
            string textID = line["TextID"];
            TextIDAndLanguageIDs languageIDAndTexts = new TextIDAndLanguageIDs();
            languageIDAndTexts.languageIDAndText = new List<LanguageIDAndText>();

            languageIDAndTexts.textID = textID;

            foreach (var language in System.Enum.GetValues(enumType)) {
                LanguageIDAndText languageIDAndText = new LanguageIDAndText();
                languageIDAndText.languageID = (LanguageEnums.LanguageID)language;
                languageIDAndText.name = System.Enum.GetName(enumType, languageIDAndText.languageID);
                languageIDAndText.text = line[System.Enum.GetName(enumType, languageIDAndText.languageID)];
                languageIDAndTexts.languageIDAndText.Add(languageIDAndText);
            }

            _stringDictionary.Add(languageIDAndTexts);
        }
    }
}
