/*
 * Holds sprites for keyboard keys and gamepad buttons that are assigned in the Unity Inspector,
 * and exposes each one through a read-only property. Every sprite sits in a private serialized
 * field whose getter returns it unchanged, so callers get null for any slot left unassigned in the
 * scene or prefab. No method here loads or changes a sprite at run time.
 */
using UnityEngine;

/// <summary>
/// Unity stores Inspector assignments by serialized field name, so renaming any underscore field
/// drops its sprite from existing scenes and prefabs unless the old name is migrated; the property
/// names can change freely.
/// </summary>
public class ExtFontSpriteHolderX64 : MonoBehaviour {
    /// <summary>
    /// Keyboard sprites start here: Enter in normal and large variants, Backspace, then the single
    /// letter keys.
    /// </summary>
    [SerializeField]
    Sprite _X64EnterKey;
    public Sprite X64_EnterKey
    {
        get { return _X64EnterKey; }
    }
    [SerializeField]
    Sprite _X64EnterKeyLarge;
    public Sprite X64_EnterKeyLarge
    {
        get { return _X64EnterKeyLarge; }
    }
    [SerializeField]
    Sprite _X64BackspaceKey;
    public Sprite X64_BackspaceKey
    {
        get { return _X64BackspaceKey; }
    }
    [SerializeField]
    Sprite _X64KB_A_Key;
    public Sprite X64KB_A_Key
    {
        get { return _X64KB_A_Key; }
    }
    [SerializeField]
    Sprite _X64KB_S_Key;
    public Sprite X64KB_S_Key
    {
        get { return _X64KB_S_Key; }
    }
    [SerializeField]
    Sprite _X64KB_D_Key;
    public Sprite X64KB_D_Key
    {
        get { return _X64KB_D_Key; }
    }
    [SerializeField]
    Sprite _X64KB_W_Key;
    public Sprite X64KB_W_Key
    {
        get { return _X64KB_W_Key; }
    }
    [SerializeField]
    Sprite _X64KB_Z_Key;
    public Sprite X64KB_Z_Key
    {
        get { return _X64KB_Z_Key; }
    }
    [SerializeField]
    Sprite _X64KB_X_Key;
    public Sprite X64KB_X_Key
    {
        get { return _X64KB_X_Key; }
    }
    /// <summary>
    /// One sprite covers the four letter keys together, separate from the single-key sprites above.
    /// </summary>
    [SerializeField]
    Sprite _X64KB_ASDW_Key;
    public Sprite X64KB_ASDW_Key
    {
        get { return _X64KB_ASDW_Key; }
    }
    [SerializeField]
    Sprite _X64KB_Space_Key;
    public Sprite X64KB_Space_Key
    {
        get { return _X64KB_Space_Key; }
    }
    /// <summary>
    /// Four Shift sprites follow, told apart only by their suffixes Up, Down, LR and UD.
    /// </summary>
    [SerializeField]
    Sprite _X64KB_Shift_Up;
    public Sprite X64KB_Shift_Up
    {
        get { return _X64KB_Shift_Up; }
    }
    [SerializeField]
    Sprite _X64KB_Shift_Down;
    public Sprite X64KB_Shift_Down
    {
        get { return _X64KB_Shift_Down; }
    }
    [SerializeField]
    Sprite _X64KB_Shift_LR;
    public Sprite X64KB_Shift_LR
    {
        get { return _X64KB_Shift_LR; }
    }
    [SerializeField]
    Sprite _X64KB_Shift_UD;
    public Sprite X64KB_Shift_UD {
        get { return _X64KB_Shift_UD; }
    }

    [SerializeField]
    Sprite _X64KB_Alt_Key;
    public Sprite X64KB_Alt_Key{
        get { return _X64KB_Alt_Key; }
    }
    [SerializeField]
    Sprite _X64KB_Ctrl_Key;
    public Sprite X64KB_Ctrl_Key
    {
        get { return _X64KB_Ctrl_Key; }
    }
    [SerializeField]
    Sprite _X64KB_Esc_Key;
    public Sprite X64KB_Esc_Key
    {
        get { return _X64KB_Esc_Key; }
    }
    /// <summary>
    /// Four single-arrow sprites are followed by one combined ArrowKeyAll sprite.
    /// </summary>
    [SerializeField]
    Sprite _X64KB_Up;
    public Sprite X64KB_Up
    {
        get { return _X64KB_Up; }
    }
    [SerializeField]
    Sprite _X64KB_Down;
    public Sprite X64KB_Down
    {
        get { return _X64KB_Down; }
    }
    [SerializeField]
    Sprite _X64KB_Left;
    public Sprite X64KB_Left
    {
        get { return _X64KB_Left; }
    }
    [SerializeField]
    Sprite _X64KB_Right;
    public Sprite X64KB_Right
    {
        get { return _X64KB_Right; }
    }
    [SerializeField]
    Sprite _X64KB_ArrowKeyAll;
    public Sprite X64KB_ArrowKeyAll
    {
        get { return _X64KB_ArrowKeyAll; }
    }

    /// <summary>
    /// Gamepad sprites begin here, and these properties use the X64_ prefix while the keyboard ones
    /// above mostly use X64KB_, so callers must pick the right prefix.
    /// </summary>
    [SerializeField]
    Sprite _X64PadAButton;
    public Sprite X64_PadAButton
    {
        get { return _X64PadAButton; }
    }
    [SerializeField]
    Sprite _X64PadBButton;
    public Sprite X64_PadBButton
    {
        get { return _X64PadBButton; }
    }
    [SerializeField]
    Sprite _X64PadXButton;
    public Sprite X64_PadXButton
    {
        get { return _X64PadXButton; }
    }
    [SerializeField]
    Sprite _X64PadYButton;
    public Sprite X64_PadYButton
    {
        get { return _X64PadYButton; }
    }
    /// <summary>
    /// The L1, L2, R1 and R2 buttons and the left and right sticks each get one sprite.
    /// </summary>
    [SerializeField]
    Sprite _X64L1Button;
    public Sprite X64_L1Button
    {
        get { return _X64L1Button; }
    }
    [SerializeField]
    Sprite _X64L2Button;
    public Sprite X64_L2Button
    {
        get { return _X64L2Button; }
    }
    [SerializeField]
    Sprite _X64R1Button;
    public Sprite X64_R1Button
    {
        get { return _X64R1Button; }
    }
    [SerializeField]
    Sprite _X64R2Button;
    public Sprite X64_R2Button
    {
        get { return _X64R2Button; }
    }
    [SerializeField]
    Sprite _X64LStick;
    public Sprite X64_LStick
    {
        get { return _X64LStick; }
    }
    [SerializeField]
    Sprite _X64RStick;
    public Sprite X64_RStick
    {
        get { return _X64RStick; }
    }

    /// <summary>
    /// The property name X64_StartButton differs from its field _X64Start, and the Inspector shows
    /// the field name, so look for Start there.
    /// </summary>
    [SerializeField]
    Sprite _X64Start;
    public Sprite X64_StartButton{
        get { return _X64Start; }
    }
    /// <summary>
    /// The Direction sprites and the PadArrowKey sprites below are separate fields with separate
    /// getters, so each set must be assigned on its own.
    /// </summary>
    [SerializeField]
    Sprite _X64DirectionUp;
    public Sprite X64_DirectionUp{
        get { return _X64DirectionUp; }
    }
    [SerializeField]
    Sprite _X64DirectionDown;
    public Sprite X64_DirectionDown{
        get { return _X64DirectionDown; }
    }
    [SerializeField]
    Sprite _X64DirectionLeft;
    public Sprite X64_DirectionLeft{
        get { return _X64DirectionLeft; }
    }
    [SerializeField]
    Sprite _X64DirectionRight;
    public Sprite X64_DirectionRight{
        get { return _X64DirectionRight; }
    }

    [SerializeField]
    Sprite _X64PadArrowKeyUp;
    public Sprite X64_PadArrowKeyUp{
        get { return _X64PadArrowKeyUp; }
    }
    [SerializeField]
    Sprite _X64PadArrowKeyDown;
    public Sprite X64_PadArrowKeyDown
    {
        get { return _X64PadArrowKeyDown; }
    }
    [SerializeField]
    Sprite _X64PadArrowKeyLeft;
    public Sprite X64_PadArrowKeyLeft{
        get { return _X64PadArrowKeyLeft; }
    }
    [SerializeField]
    Sprite _X64PadArrowKeyRight;
    public Sprite X64_PadArrowKeyRight{
        get { return _X64PadArrowKeyRight; }
    }
    /// <summary>
    /// A single combined pad arrow sprite, alongside the four directional ones above.
    /// </summary>
    [SerializeField]
    Sprite _X64PadArrowKey;
    public Sprite X64_PadArrowKey{
        get { return _X64PadArrowKey; }
    }
    [SerializeField]
    Sprite _X64AEnter;
    public Sprite X64_AEnter {
        get { return _X64AEnter; }
    }
}
