/*
 * Eases the GUI's Z rotation through SetRotateZ. _Reset sets both endpoints to the current Z
 * rotation, so playback then holds it.
 */
using UnityEngine;

namespace DORLABEX {
public class DLRotateZAnimation : DLEasingAnimationTypeFloat {

    /*===== Initialize =====*/

    public DLRotateZAnimation() {
    }

    /*===== Override =====*/

    protected override void _ChangeParameter(float iParameter) {
        this.GetGUI().SetRotateZ(iParameter);
    }

    protected override void _Reset(DLGUI iGUI) {
        BeginParam = EndParam = iGUI.GetRotateZ();
    }

}
}
