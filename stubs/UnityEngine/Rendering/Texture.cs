// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and their enums (Unity can't be had here): no pixels are
// kept or drawn; sizes and settings are.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }

    public enum RenderTextureReadWrite { Default = 0 }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> s_Temporary = new List<RenderTexture>();
        bool m_Created;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
            name = string.Empty;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool generateMips { get; set; } = true;
        public bool enableRandomWrite { get; set; }

        public bool Create() { m_Created = true; return true; }
        public bool IsCreated() { return m_Created; }
        public void Release() { m_Created = false; }

        // A released temporary of the same settings is handed out again, as Unity's pool does.
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default,
            RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default, int antiAliasing = 1)
        {
            // readWrite is ignored here, so it never splits the pool; in Unity it sets the color
            // space and is part of the match.
            var rt = s_Temporary.Find(t => t.width == width && t.height == height && t.depth == depthBuffer && t.format == format && t.antiAliasing == antiAliasing);
            if (rt != null) s_Temporary.Remove(rt);
            else rt = new RenderTexture(width, height, depthBuffer, format) { antiAliasing = antiAliasing };
            rt.Create();
            return rt;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            // Released temporaries stay pooled here for good; Unity frees pooled ones that go
            // unused for a few frames.
            if (temp != null && !s_Temporary.Contains(temp)) s_Temporary.Add(temp);
        }
    }
}
