// Stand-in for UnityEngine.WrapMode (Unity can't be had here).
namespace UnityEngine
{
    public enum WrapMode
    {
        Loop = 2
    }
}
