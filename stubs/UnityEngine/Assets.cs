// Stand-in for the Unity engine: Resources and the assets it loads (text, textures, sprites,
// audio clips), the audio source, renderers, materials, shaders and lightmaps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Loads files under Resources/ in the program's base directory, by path without extension,
    /// and the objects the host put there with EngineHost.SetResource. The same asset comes back
    /// for the same path.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        static Object Load(string path, Type type)
        {
            Object asset;
            if (s_Assets.TryGetValue(path, out asset) && type.IsInstanceOfType(asset))
            {
                return asset;
            }
            string key = type.Name + ":" + path;
            if (s_Loaded.TryGetValue(key, out asset))
            {
                return asset;
            }
            string file = FindFile(path);
            if (file == null)
            {
                return null;
            }
            string name = Path.GetFileNameWithoutExtension(file);
            bool png = file.EndsWith(".png", StringComparison.OrdinalIgnoreCase);
            if (type == typeof(Sprite))
            {
                asset = png ? Sprite.FromTexture(Texture2D.FromPng(file, name)) : null;
            }
            else if (type == typeof(Texture2D) || (type == typeof(Object) && png))
            {
                asset = png ? Texture2D.FromPng(file, name) : null;
            }
            else if (type == typeof(AudioClip))
            {
                // Any file found gives an empty clip whatever it holds, while Unity loads only
                // audio files as clips.
                asset = new AudioClip();
            }
            else if (type == typeof(TextAsset) || type == typeof(Object))
            {
                asset = new TextAsset(File.ReadAllText(file, Encoding.UTF8));
            }
            if (asset != null)
            {
                asset.name = name;
                s_Loaded[key] = asset;
            }
            return asset;
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            string stem = Path.GetFileName(full);
            if (stem.Length == 0 || !Directory.Exists(dir))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(dir))
            {
                if (Path.GetFileNameWithoutExtension(file) == stem)
                {
                    return file;
                }
            }
            return null;
        }

        /// <summary>
        /// Frees nothing and returns an operation already done, while Unity unloads unused assets
        /// over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.isDone = true;
            return op;
        }

        internal static void Reset()
        {
            s_Assets.Clear();
            s_Loaded.Clear();
        }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;

        internal TextAsset(string text)
        {
            m_Text = text;
        }

        public string text
        {
            get { return m_Text; }
        }
    }

    public class Texture : Object
    {
        internal int m_Width, m_Height;

        public virtual int width
        {
            get { return m_Width; }
        }

        public virtual int height
        {
            get { return m_Height; }
        }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        // width and height from the PNG header
        internal static Texture2D FromPng(string file, string name)
        {
            byte[] head = new byte[24];
            using (FileStream fs = File.OpenRead(file))
            {
                fs.ReadExactly(head, 0, 24);
            }
            Texture2D tex = new Texture2D(ReadInt(head, 16), ReadInt(head, 20));
            tex.name = name;
            return tex;
        }

        static int ReadInt(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }
    }

    public sealed class Sprite : Object
    {
        Sprite()
        {
        }

        public Rect rect { get; private set; }

        /// <summary>
        /// Keeps only rect; the texture and pivot are ignored, while Unity's sprite keeps both.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.rect = rect;
            return s;
        }

        internal static Sprite FromTexture(Texture2D tex)
        {
            return Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }

    /// <summary>Plays nothing: keeps clip, loop, volume and whether it plays.</summary>
    public sealed class AudioSource : Behaviour
    {
        bool m_Paused;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>Host side: the last clip PlayOneShot played and its volume scale.</summary>
        public AudioClip oneShotClip { get; private set; }
        public float oneShotVolume { get; private set; }

        public void Play()
        {
            isPlaying = true;
            m_Paused = false;
        }

        public void Stop()
        {
            isPlaying = false;
            m_Paused = false;
        }

        public void Pause()
        {
            m_Paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = isPlaying || m_Paused;
            m_Paused = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            oneShotClip = clip;
            oneShotVolume = volumeScale;
            isPlaying = true;
        }
    }

    public sealed class Shader : Object
    {
        Shader()
        {
        }

        /// <summary>
        /// Makes a new shader for any name, while Unity returns null when no shader has that name.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; set; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapFar { get; set; }
        public Texture2D lightmapNear { get; set; }
    }

    /// <summary>As in Unity, lightmaps gives a copy: an edited array counts once assigned back.</summary>
    public sealed class LightmapSettings : Object
    {
        static LightmapData[] s_Lightmaps = new LightmapData[0];

        public static LightmapData[] lightmaps
        {
            get { return (LightmapData[])s_Lightmaps.Clone(); }
            set { s_Lightmaps = (LightmapData[])value.Clone(); }
        }
    }
}
