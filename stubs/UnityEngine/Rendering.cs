// Stand-in for UnityEngine's rendering, audio and particle types as plain data: nothing is drawn or
// played. Camera.Render fills its target texture with the background colour.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { RGB24 = 3 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class RenderTexture : Texture
    {
        internal Color fill;
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>Copies the active render texture's pixels into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (var y = 0; y < (int) source.height; y++)
                for (var x = 0; x < (int) source.width; x++)
                    pixels[(destY + y) * width + destX + x] = RenderTexture.active.fill;
        }

        /// <summary>
        /// Coordinates outside the texture throw or land in another row here, e.g. x equal to width
        /// reads the next row's first pixel; Unity clamps or repeats them by wrapMode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        public void Apply() { }
    }

    public class Camera : Behaviour
    {
        public float aspect = 16f / 9;
        public float orthographicSize = 5;
        public Color backgroundColor;
        public RenderTexture targetTexture;

        public void Render()
        {
            if (targetTexture != null) targetTexture.fill = backgroundColor;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name yields a new Shader, whereas Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; name = source.name; }
    }

    public class Renderer : Component
    {
        public Bounds bounds;
        public Material sharedMaterial;
    }

    public class Collider : Component
    {
        public Bounds bounds;
    }

    public class Sprite : Object { }

    public enum AudioDataLoadState { Unloaded, Loaded }

    public class AudioClip : Object
    {
        public AudioDataLoadState loadState = AudioDataLoadState.Loaded;
        public bool UnloadAudioData()
        {
            loadState = AudioDataLoadState.Unloaded;
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class ParticleSystem : Component
    {
        public float emissionRate = 10;
    }
}
