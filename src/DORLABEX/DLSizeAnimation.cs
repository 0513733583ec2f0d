/*
 * Eases the GUI's size as a Vector2 through SetSize. _Reset sets both endpoints to the current
 * size, so playback then holds it.
 */
using UnityEngine;

namespace DORLABEX {
public class DLSizeAnimation : DLEasingAnimationTypeVector2 {

    /*===== Initialize =====*/

    public DLSizeAnimation() {
    }

    /*===== Override =====*/

    protected override void _ChangeParameter(Vector2 iParameter) {
        this.GetGUI().SetSize(iParameter);
    }

    protected override void _Reset(DLGUI iGUI) {
        BeginParam = EndParam = iGUI.GetSize();
    }

}
}
