// Stand-in for Unity's Standard Assets image and particle effects (a script package not in the repository): settings only, nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Bloom : MonoBehaviour
    {
        public float bloomThreshold = 0.5f;
        public float bloomIntensity = 0.5f;
    }
}

namespace UnityStandardAssets.CinematicEffects
{
    public class AntiAliasing : MonoBehaviour
    {
    }
}

namespace UnityStandardAssets.Effects
{
    public class ParticleSystemMultiplier : MonoBehaviour
    {
        public float multiplier = 1;
    }
}
