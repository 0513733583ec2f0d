/*
 * A table of debug commands serialized for the Inspector: each entry has a selection format, a
 * label, an int-argument UnityEvent and a button flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI {
// デバッグ設定用クラス
public class DebugModeDef : MonoBehaviour
{
    [System.Serializable]
    public class CommandChangeEvent : UnityEngine.Events.UnityEvent<int>
    {}

    // コマンドの情報
    [System.Serializable]
    public class DebugCommandInfo
    {
        public string SelectionFormat;
        public string CommandLabel;
        public CommandChangeEvent OnActionEvent;

        public bool IsButton;   // true:ボタン(選択名を後ろにつける)
    }
    // デバッグ用コマンドテーブル
    public DebugCommandInfo[] CommandInfoList;
}

} // namespace UI
