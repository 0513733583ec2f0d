// Stand-in for the engine's own per-frame work on animators and particle systems (Unity can't be had here): a hidden
// script, made when the first one plays, advances them by the frame's time after the scripts' Updates.
namespace UnityEngine
{
    internal sealed class EngineTicker : MonoBehaviour
    {
        static EngineTicker s_Ticker;

        internal static void Ensure()
        {
            if (s_Ticker != null) return;
            var go = new GameObject("EngineTicker");
            DontDestroyOnLoad(go);
            s_Ticker = go.AddComponent<EngineTicker>();
        }

        void LateUpdate()
        {
            Animator.Tick(Time.deltaTime);
            ParticleSystem.Tick(Time.deltaTime);
        }
    }
}
