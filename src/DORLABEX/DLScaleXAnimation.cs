/*
 * Eases the GUI's X scale through SetScaleX. _Reset sets both endpoints to the current X scale, so
 * playback then holds it.
 */
using UnityEngine;

namespace DORLABEX {
public class DLScaleXAnimation : DLEasingAnimationTypeFloat {

    /*===== Initialize =====*/

    public DLScaleXAnimation() {
    }

    /*===== Override =====*/

    protected override void _ChangeParameter(float iParameter) {
        this.GetGUI().SetScaleX(iParameter);
    }

    protected override void _Reset(DLGUI iGUI) {
        BeginParam = EndParam = iGUI.GetScaleX();
    }

}
}
