/*
 * Eases the GUI's Y scale through SetScaleY. _Reset sets both endpoints to the current Y scale, so
 * playback then holds it.
 */
using UnityEngine;

namespace DORLABEX {
public class DLScaleYAnimation : DLEasingAnimationTypeFloat {

    /*===== Initialize =====*/

    public DLScaleYAnimation() {
    }

    /*===== Override =====*/

    protected override void _ChangeParameter(float iParameter) {
        this.GetGUI().SetScaleY(iParameter);
    }

    protected override void _Reset(DLGUI iGUI) {
        BeginParam = EndParam = iGUI.GetScaleY();
    }

}
}
