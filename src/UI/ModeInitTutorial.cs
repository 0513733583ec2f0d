/*
 * Reuses the controls option mode unchanged under its own mode type.
 */
namespace UI {
    public class ModeInitTutorial : ModeOptionControls {
    }
}
