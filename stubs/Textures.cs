// Stand-in for Unity's textures and the phone's camera. Pixels are real and JPEG and PNG are
// encoded and decoded through SkiaSharp, but there is no renderer, so ReadPixels leaves them blank.
// WebCamTexture only has the size asked for; the host may set WebCamTexture.devices.
using SkiaSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGB24, RGBA32 }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        internal SKBitmap bitmap;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        /// <summary>
        /// format and mipChain are ignored: every texture is a black bitmap in SkiaSharp's default
        /// four-channel format, even for RGB24.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            var blank = new SKBitmap(width, height);
            blank.Erase(SKColors.Black);
            Set(blank);
        }

        internal void Set(SKBitmap pixels)
        {
            bitmap = pixels;
            width = pixels.Width;
            height = pixels.Height;
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }

        public void Apply() { }

        public byte[] EncodeToJPG()
        {
            return bitmap.Encode(SKEncodedImageFormat.Jpeg, 75).ToArray();
        }

        public bool LoadImage(byte[] data)
        {
            using SKCodec codec = SKCodec.Create(new SKMemoryStream(data));
            if (codec == null) return false;
            Set(SKBitmap.Decode(codec));
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        /// <summary>
        /// The pivot and pixelsPerUnit are dropped; only the texture and rect are kept.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public struct WebCamDevice
    {
        public string name;
        public bool isFrontFacing;
    }

    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices = { new WebCamDevice { name = "Back camera" } };
        public bool isPlaying;

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
        {
            name = deviceName;
            width = requestedWidth;
            height = requestedHeight;
        }

        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }
}
