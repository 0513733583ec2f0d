// Stand-in for UnityEngine.YieldInstruction and the waits a coroutine yields (Unity can't be had here).
namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // Scaled game time, as in Unity.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
