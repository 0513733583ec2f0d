// Stand-in for XInputDotNetPure, the XInput game pad library: no pad is driven here; SetVibration keeps each pad's
// last motor values.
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
    }
}
