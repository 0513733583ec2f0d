/*
 * Eases the GUI's width through SetWidth. _Reset sets both endpoints to the current width, so
 * playback then holds it unchanged.
 */
using UnityEngine;

namespace DORLABEX {
// 幅のアニメーションクラス

public class DLSizeWAnimation : DLEasingAnimationTypeFloat {

    /*===== Initialize ======*/
    
    public DLSizeWAnimation() {
    }

    /*===== Override =====*/

    protected override void _ChangeParameter(float iParameter) {
        this.GetGUI().SetWidth(iParameter);
    }

    protected override void _Reset(DLGUI iGUI) {
        BeginParam = EndParam = iGUI.GetWidth();
    }
    
}
}
