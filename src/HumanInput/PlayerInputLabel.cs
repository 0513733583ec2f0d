/*
 * Names the seven gameplay input actions, indexed from 0 (JUMP) to 6 (SHIFT).
 */
namespace HumanInput {
    /// <summary> ゲーム用inputのラベル </summary>
    public enum PlayerInputLabel {
        JUMP,               // A
        STOP,               // Y
        UP,
        DOWN,
        LEFT,
        RIGHT,
        SHIFT,

        /// <summary>
        /// Equals 7, the count of labels above it.
        /// </summary>
        PLAYER_INPUT_LABEL_NUM,
    }
}
