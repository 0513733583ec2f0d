// Stand-in for UnityEngine.CustomYieldInstruction (Unity can't be had here): a coroutine runs it as a
// sub-routine that yields every frame while keepWaiting.
using System.Collections;

namespace UnityEngine
{
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
}
