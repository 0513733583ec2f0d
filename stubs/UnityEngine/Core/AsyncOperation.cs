// Stand-in for UnityEngine.AsyncOperation (Unity can't be had here): a coroutine that yields it waits for isDone.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
