// Stand-in for UnityEngine.Graphics, GL, RenderSettings and ComputeShader (Unity can't be had here): nothing is
// drawn or computed; the calls are accepted and settings kept.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Every call here does nothing; in Unity, Blit draws the source into the target, through the
    /// material's pass when one is given.
    /// </summary>
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
        public static void Blit(Texture source, Material mat, int pass = -1) { }
        public static void SetRenderTarget(RenderTexture rt) { }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public sealed class ComputeShader : Object
    {
        readonly List<string> m_Kernels = new List<string>();

        internal ComputeShader() { }

        /// <summary>
        /// Any name gets an index here, and a new name takes the next one; Unity instead looks the
        /// kernel up in the compiled shader.
        /// </summary>
        public int FindKernel(string name)
        {
            if (!m_Kernels.Contains(name)) m_Kernels.Add(name);
            return m_Kernels.IndexOf(name);
        }

        public void SetInt(string name, int val) { }
        public void SetFloat(string name, float val) { }
        public void SetTexture(int kernelIndex, string name, Texture texture) { }
        public void Dispatch(int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ) { }
    }
}
