/*
 * Extension methods that set UI text together with embedded ext-font sprites and handle glyph
 * requests. When FontManager.REQUEST_CHARACTERS_LATE is set, requests are queued in the static
 * CharacterList, without duplicates by text, size and font, to be processed later; otherwise
 * glyphs are rendered into the font texture at once. ClearStringList empties the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Textの拡張
/// </summary>
static class TextExtension {
    /// <summary>
    /// テキストを設定する
    /// </summary>
    /// <param name="uiText">uiText.</param>
    /// <param name="text">Text.</param>
    /// <param name="bFitSize">Boolean fit size.</param>
    public static void SetText(this Text uiText, string text, bool bFitSize = false, bool bUpdateTexture = true) {
        uiText.text = text;

        // Removes the sprite children from the previous text before embedding again; Destroy takes
        // effect at the end of the frame.
        ExtFontSpriteHolder[] extFonts = uiText.GetComponentsInChildren<ExtFontSpriteHolder>();
        foreach (var extFont in extFonts) {
            GameObject.Destroy(extFont.gameObject);
        }

        SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.EmbedExtFont(uiText, uiText.text, bFitSize, !bFitSize, false);

        if (bFitSize) {
            // Resizes the rect to the preferred size of the text that was embedded.
            uiText.rectTransform.sizeDelta = new Vector2(uiText.preferredWidth, uiText.preferredHeight);
        }


        // Only non-empty text on a dynamic font needs glyphs rendered.
        if (bUpdateTexture && uiText.text.Length > 0 && uiText.font.dynamic) {
            // ダイレクト描画

            if (!FontManager.REQUEST_CHARACTERS_LATE) {
                uiText.font.RequestCharactersInTexture(uiText.text, uiText.fontSize);
            }
            // テクスチャに描画指示をする文字列をセットする

            StringData styringData = new StringData(uiText.text, uiText.fontSize, uiText.font);

            // The string is queued in both modes, unless the same text, size and font are already
            // listed.
            if (!CharacterList.Exists(c => c.Text == uiText.text && c.FontSize == uiText.fontSize && c.FontType == uiText.font)) {
                CharacterList.Add(styringData);
            }
        }
    }

    public static Vector2 GetPreferredSize(this Text uiText, string text, bool bFitSize = false) {
        // Measures the text without keeping it: the previous text is put back once the preferred
        // size has been read.
        string oldText = (string)uiText.text.Clone();
        SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.EmbedExtFont(uiText, text, bFitSize, !bFitSize, true);
        Vector2 result = new Vector2(uiText.preferredWidth, uiText.preferredHeight);
        uiText.text = oldText;

        return result;
    }

	public class StringData {
		private StringData() { }
		public StringData(string str, int fontSize, Font fontType) {
			Text = str;
			FontSize = fontSize;
			FontType = fontType;
		}
		public string Text { get; set; }

		public int FontSize { get; set; }

		public Font FontType { get; set; }
	}
	public static List<StringData> CharacterList = new List<StringData>();

	public static void ClearStringList() {
		CharacterList.Clear();
	}

	public static void RequestCharacters(this Text uiText, string characters, int size) {
		RequestCharacters(characters, size, uiText.font);
	}
	public static void RequestCharacters(string characters, int size, Font font) {
		if (FontManager.REQUEST_CHARACTERS_LATE) {
			StringData styringData = new StringData(characters, size, font);

			// Queues the request only if this text, size and font are not already listed.
			if (!CharacterList.Exists(c => c.Text == characters && c.FontSize == size && c.FontType == font)) {
				CharacterList.Add(styringData);
			}
		} else {
		    font.RequestCharactersInTexture(characters, size);
		}
	}
}
