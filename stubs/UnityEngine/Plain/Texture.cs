// Stand-in for UnityEngine's Texture, Texture2D, TextureFormat, RenderTexture and Sprite (Unity engine): plain, they keep
// their size and format and hold no pixels.

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGB565 = 7
    }

    public partial class Texture : Object
    {
        internal int w, h;

        public virtual int width
        {
            get { return w; }
        }

        public virtual int height
        {
            get { return h; }
        }
    }

    public partial class Texture2D : Texture
    {
        internal TextureFormat format;
        internal bool mipChain;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            w = width;
            h = height;
            format = textureFormat;
            this.mipChain = mipChain;
        }

        // Pixels are not kept, so reading from the active render target and uploading do nothing.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }

    public partial class RenderTexture : Texture
    {
        public static RenderTexture active;
        internal int depth;

        public RenderTexture(int width, int height, int depth)
        {
            w = width;
            h = height;
            this.depth = depth;
        }
    }

    // A blank placeholder picture; size is in world units: rect size / pixelsPerUnit when that is given, else 1x1 (not
    // Unity's 100 pixels per unit; the start class's sprite sizes rely on the 1x1).
    public partial class Sprite : Object
    {
        internal Vector2 size = new Vector2(1f, 1f);

        Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite();
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { size = rect.size / pixelsPerUnit };
        }
    }
}
