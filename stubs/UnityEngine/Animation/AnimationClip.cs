// Stand-in for UnityEngine.AnimationClip and the legacy Animation component (Unity can't be had here): a clip has a
// name, a length and a wrap mode; sampling moves nothing, as there are no curves.
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length { get; internal set; }
        public WrapMode wrapMode { get; set; }

        public void SampleAnimation(GameObject go, float time) { }
    }

    public sealed class Animation : Behaviour { }
}
