// Stand-in for Unity's assets, Resources, audio, rendering components and inspector attributes (UnityEngine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly string[] textExtensions = { ".json", ".txt", ".bytes", ".csv", ".xml" };
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        static Object Load(string path, Type type)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(path);
            string file = Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name && Path.GetExtension(f) != ".meta");
            return file == null ? null : FromFile(file, type);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => Path.GetExtension(f) != ".meta")
                .OrderBy(f => f, StringComparer.Ordinal).Select(f => FromFile(f, typeof(T))).OfType<T>().ToArray();
        }

        /// <summary>
        /// Frees nothing in this stub, unlike Unity, which unloads assets that nothing references
        /// any more. The operation it returns carries no progress or completion state.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        // Text files become TextAssets; any file can stand for a Sprite, Texture or AudioClip (a blank one named after the file).
        static Object FromFile(string file, Type type)
        {
            if (cache.TryGetValue((file, type), out Object cached)) return cached;
            bool isText = textExtensions.Contains(Path.GetExtension(file).ToLowerInvariant());
            Object asset;
            if (type.IsAssignableFrom(typeof(TextAsset)) && isText) asset = new TextAsset(File.ReadAllText(file));
            else if (type == typeof(Sprite)) asset = new Sprite();
            else if (type == typeof(AudioClip)) asset = new AudioClip();
            else if (type.IsAssignableFrom(typeof(Texture2D))) asset = new Texture2D(1, 1);
            else return null;
            asset.name = Path.GetFileNameWithoutExtension(file);
            return cache[(file, type)] = asset;
        }
    }

    public class TextAsset : Object
    {
        [SerializeField] private string m_Text;
        public TextAsset(string text) { m_Text = text; }
        public string text { get { return m_Text; } }
        public override string ToString() { return m_Text; }
    }

    // Placeholder assets: constructible so the host can make blank ones named in the settings.
    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are ignored in this stub, unlike Unity, which makes a texture of that
        /// size.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object { }

    public class AudioClip : Object
    {
        [SerializeField] private float m_Length;
        /// <summary>
        /// This setter exists only in this stub. In Unity an AudioClip's length is read-only and
        /// comes from the clip's data.
        /// </summary>
        public float length { get { return m_Length; } set { m_Length = value; } }
    }

    public class Material : Object
    {
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        /// <summary>
        /// This stub allows a Material with no shader. Unity's constructors take a Shader or
        /// another Material.
        /// </summary>
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
        }
        public float GetFloat(string propertyName) { return floats.TryGetValue(propertyName, out float v) ? v : 0f; }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
    }

    // Playing lasts the clip's length in game time (Time.time); a clip of length 0 ends at once.
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1;
        bool playing, paused;
        float position, resumedAt, oneShotEnd;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float time
        {
            get { return playing && !paused ? position + Time.time - resumedAt : position; }
            set { position = value; resumedAt = Time.time; }
        }
        public bool isPlaying
        {
            get { return (playing && !paused && m_Clip != null && time < m_Clip.length) || Time.time < oneShotEnd; }
        }

        public void Play() { playing = true; paused = false; time = 0; }
        public void Stop() { playing = false; paused = false; position = 0; }
        public void Pause() { if (playing && !paused) { position = time; paused = true; } }
        public void UnPause() { if (paused) { paused = false; resumedAt = Time.time; } }
        public void PlayOneShot(AudioClip clip) { if (clip != null) oneShotEnd = Mathf.Max(oneShotEnd, Time.time + clip.length); }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Any Camera found first counts as main here, while Unity returns the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
        /// <summary>
        /// Returns its argument unchanged in this stub, unlike Unity, which maps screen pixels
        /// through the camera's projection into world space.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] private bool m_BlocksRaycasts = true;
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
    }

    public class Renderer : Component { }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
