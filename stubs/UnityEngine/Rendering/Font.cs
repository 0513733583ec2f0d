// Stand-in for UnityEngine.Font (Unity can't be had here): no glyphs are made; a font keeps its size and material.
namespace UnityEngine
{
    public sealed class Font : Object
    {
        public Font() { material = new Material(Shader.Find("UI/Default Font")); }

        public Material material { get; set; }
        public int fontSize { get; set; }
        public bool dynamic { get; set; } = true;

        public void RequestCharactersInTexture(string characters, int size) { }
    }
}
