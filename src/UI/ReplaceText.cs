/*
 * Expands TextFormat by replacing the first {key} with the multi-language text for key, again and
 * again, until no complete brace pair is left; an empty format returns a red placeholder instead.
 */
using UnityEngine;

namespace UI{
//各言語ラベルに「{}」で囲まれた文字列があれば、
//置換するクラス
//①：文字列中にある「{}」を探す
//②：「{}」の中身を抜く
//③：抜いた中身のラベルを探し、それを該当文字列に挿入する
//上記の処理を「{}」を発見しなくなるまで行い
//最終的に出来上がったstringクラスを取得する
public class ReplaceText : MonoBehaviour {
	public string TextFormat;

	//最終的に出来上がった言語ラベルを取得
	public string GetText()
	{
		if(string.IsNullOrEmpty(TextFormat))
		{
			return "<color=red>" + "未入力です"  + "</color>";
		}

		MultiLanguageTextManager mlt = MultiLanguageTextManager.Instance;

		string full_text = TextFormat;
		while(true)
		{
			int l_bracket = full_text.IndexOf("{");
			if(l_bracket == -1)
	            break;

			int r_bracket = full_text.IndexOf("}", l_bracket);
			if(r_bracket == -1)
	            break;

			// The length counts both braces: for "a{X}b", l_bracket is 1 and r_bracket is 3, so
			// the length is 3, the inner substring is "X", and Remove(1, 3) leaves "ab" before the
			// insert.
			int length_inside_parenthesis = r_bracket - l_bracket + 1;
			string text_inside_parenthesis = full_text.Substring(l_bracket + 1, length_inside_parenthesis - 2);	//戻り値がstringなので初期化（Clear）は不要

			// パースする元になった文字列を削除
			full_text = full_text.Remove(l_bracket, length_inside_parenthesis);

			// 括弧内のテキストデータを検索し変換後の文字列が取得できれば挿入
			full_text = full_text.Insert(l_bracket, mlt.GetText(text_inside_parenthesis));
		}

		return full_text;
	}

}

}
