using UnityEngine;

namespace UI {
    /// <summary>
    /// オプション 操作設定モード
    /// </summary>
	public class ModeOptionControls : ModeDLBase {
	}
}
