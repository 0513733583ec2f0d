// Stand-in for UnityEngine.Sprite (Unity can't be had here): a blank sprite over a blank texture.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        internal Sprite() { texture = new Texture2D(0, 0); }

        public Texture2D texture { get; private set; }
        public Rect textureRect { get { return new Rect(0f, 0f, texture.width, texture.height); } }
    }
}
