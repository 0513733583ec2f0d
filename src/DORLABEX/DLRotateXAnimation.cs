/*
 * Eases the GUI's X rotation through SetRotateX. _Reset sets both endpoints to the current X
 * rotation, so playback then holds it.
 */
using UnityEngine;

namespace DORLABEX {
public class DLRotateXAnimation : DLEasingAnimationTypeFloat {

    /*===== Initialize =====*/

    public DLRotateXAnimation() {
    }

    /*===== Override =====*/

    protected override void _ChangeParameter(float iParameter) {
        this.GetGUI().SetRotateX(iParameter);
    }

    protected override void _Reset(DLGUI iGUI) {
        BeginParam = EndParam = iGUI.GetRotateX();
    }

}
}
