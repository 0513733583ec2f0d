/*
 * Eases the GUI's two-component scale through SetScale. _Reset sets both endpoints to the current
 * scale, so playback then holds it.
 */
using UnityEngine;

namespace DORLABEX {
// スケールのアニメーション

public class DLScaleAnimation : DLEasingAnimationTypeVector2 {

    /*===== Initialize =====*/

    public DLScaleAnimation() {
    }

    /*===== Override =====*/

    protected override void _ChangeParameter(Vector2 iParameter) {
        this.GetGUI().SetScale(iParameter);
    }

    protected override void _Reset(DLGUI iGUI) {
        BeginParam = EndParam = iGUI.GetScale();
    }

}
}
