// Stand-in for XInputDotNetPure, the XInput game pad library: no pad is driven here; SetVibration keeps each pad's
// last motor values, which a run or a test reads through GetVibration.
namespace XInputDotNetPure
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    public static class GamePad
    {
        static readonly float[,] s_Motors = new float[4, 2];

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            s_Motors[(int)playerIndex, 0] = leftMotor;
            s_Motors[(int)playerIndex, 1] = rightMotor;
        }

        // The last left and right motor values sent to that pad (stand-in only).
        public static UnityEngine.Vector2 GetVibration(PlayerIndex playerIndex)
        {
            return new UnityEngine.Vector2(s_Motors[(int)playerIndex, 0], s_Motors[(int)playerIndex, 1]);
        }
    }
}
