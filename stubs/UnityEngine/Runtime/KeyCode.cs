// Stand-in for UnityEngine.KeyCode (Unity can't be had here): Unity's names and values for the keys.
namespace UnityEngine
{
    public enum KeyCode
    {
        Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, B = 98, D = 100, F = 102, H = 104, P = 112,
        R = 114, S = 115, W = 119, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftShift = 304,
        LeftControl = 306, LeftAlt = 308, Mouse0 = 323, Joystick1Button0 = 350, Joystick1Button1 = 351,
        Joystick1Button10 = 360, Joystick1Button11 = 361, Joystick1Button12 = 362, Joystick1Button13 = 363
    }
}
