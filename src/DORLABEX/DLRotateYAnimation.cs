/*
 * Eases the GUI's Y rotation through SetRotateY. _Reset sets both endpoints to the current Y
 * rotation, so playback then holds it.
 */
using UnityEngine;

namespace DORLABEX {
public class DLRotateYAnimation : DLEasingAnimationTypeFloat {

    /*===== Initialize =====*/

    public DLRotateYAnimation() {
    }

    /*===== Override =====*/

    protected override void _ChangeParameter(float iParameter) {
        this.GetGUI().SetRotateY(iParameter);
    }

    protected override void _Reset(DLGUI iGUI) {
        BeginParam = EndParam = iGUI.GetRotateY();
    }

}
}
