/*
 * Eases the GUI's height through SetHeight. _Reset sets both endpoints to the current height, so
 * playback then holds it unchanged.
 */
using UnityEngine;

namespace DORLABEX {
// 高さのアニメーションクラス

public class DLSizeHAnimation : DLEasingAnimationTypeFloat {

    /*===== Initialize ======*/
    
    public DLSizeHAnimation() {
    }
    
    /*===== Override =====*/

    protected override void _ChangeParameter(float iParameter) {
        this.GetGUI().SetHeight(iParameter);
    }

    protected override void _Reset(DLGUI iGUI) {
        BeginParam = EndParam = iGUI.GetHeight();
    }

}
}
