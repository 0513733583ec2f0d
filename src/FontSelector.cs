/*
 * Picks the font and size for the Text on this object, depending on whether the current language
 * is Japanese. Awake applies it once, unless Refresh has already been called. Refresh can be
 * called again later to switch fonts while the game is running.
 */
using UnityEngine;
using UnityEngine.UI;
using PCE2.SM;
using CreativeSpore;
using PCE2.Font;

public class FontSelector : MonoBehaviour {

    private bool _isRefreshed = false;

    public int _fontSizeDefault = 0;    //デフォルトのフォントサイズ

    public int _fontSizeJP = 0;			//日本語のフォントサイズ

    [SerializeField] public FontList _defaultFontType = FontList.NorthRiver;   //デフォルトのフォントタイプ

    [SerializeField] public FontList _JPFontType = FontList.DF_Heisei_W5;      //日本語のフォントタイプ

    void Awake() {
        if (!_isRefreshed)
            Refresh();
    }

    //フォントを実行中に変えるための関数
    public void Refresh() {

        if (TextComponent == null) {
            Debug.LogError("Text Component Not Found");
            return;
        }

        // アタッチされているTextのフォントを切り替える
        if (SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.IsLanguageJP()) {
            TextComponent.font = Singleton<FontManager>.Instance.GetFont(_JPFontType);

            //フォントサイズの変更
            TextComponent.fontSize = _fontSizeJP;
            // The best-fit maximum matches the chosen size, so auto-resizing never grows the text
            // past it.
            TextComponent.resizeTextMaxSize = _fontSizeJP;
        }
        else {
            TextComponent.font = Singleton<FontManager>.Instance.GetFont(_defaultFontType);

            //フォントサイズの変更
            TextComponent.fontSize = _fontSizeDefault;
            TextComponent.resizeTextMaxSize = _fontSizeDefault;
        }

		// Uses the TextExtension overload, which either queues the glyph request or renders it
		// into the font texture now.
		TextComponent.RequestCharacters(TextComponent.text, TextComponent.fontSize);

        _isRefreshed = true;
    }

    Text _textComponent;
    /// <summary>
    /// Calls GetComponent on first use only and caches the result.
    /// </summary>
    Text TextComponent {
        get {
            if (_textComponent == null)
                _textComponent = GetComponent<Text>();
            return _textComponent;
        }
    }
}
