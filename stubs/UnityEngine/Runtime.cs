// Stands in for Unity's runtime services and plain components: Debug, PlayerPrefs (in memory),
// Application, Screen, Time, Input, AudioSource, Rigidbody, Terrain, SpriteRenderer, Sprite,
// Texture2D and WWW. No renderer, physics engine or mixer: positions, flags and values are the whole state.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key) => values.TryGetValue(key, out object v) && v is string s ? s : "";
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public enum SystemLanguage { English, Russian }

    public static class Application
    {
        // The device's language, from LANG.
        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ru") ? SystemLanguage.Russian : SystemLanguage.English;

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.quit = true;
        }

        /// <summary>
        /// Only logs the address; Unity opens it in the browser or store app.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key) => Engine.keysUp.Contains(key);
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float startedAt;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }

        // A source that doesn't loop stops by itself a second after Play.
        public bool isPlaying => playing && (loop || Time.time < startedAt + 1);

        public void Play()
        {
            playing = true;
            startedAt = Time.time;
            if (!mute) Debug.Log("sound " + clip?.name);
        }

        public void Stop() => playing = false;
    }

    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public RigidbodyConstraints constraints { get; set; }
    }

    public class TerrainData : Object
    {
        public Vector3 size { get; set; }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        // The box of the sprite (100 pixels a unit), scaled and turned with the object.
        public Bounds bounds
        {
            get
            {
                Vector3 s = sprite == null ? Vector3.zero : Vector3.Scale(transform.lossyScale, new Vector3(sprite.rect.width / 100, sprite.rect.height / 100, 0));
                Vector3 ax = transform.rotation * new Vector3(s.x, 0, 0), ay = transform.rotation * new Vector3(0, s.y, 0);
                return new Bounds(transform.position, new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x), Math.Abs(ax.y) + Math.Abs(ay.y), Math.Abs(ax.z) + Math.Abs(ay.z)));
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        /// <summary>
        /// The pivot is ignored, so SpriteRenderer.bounds always centres the box on the object's
        /// position, unlike Unity, which places the box by the pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Object
    {
        readonly Color[] pixels;
        public int width { get; }
        public int height { get; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        public Color[] GetPixels() => (Color[])pixels.Clone();

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
            return block;
        }

        public void SetPixels(Color[] colors) => Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
        /// <summary>
        /// Does nothing; Unity uploads the pixels to the GPU here, while this class reads and
        /// writes its array directly.
        /// </summary>
        public void Apply() { }

        // There is no rendered screen here: the pixels read are blank.
        public void ReadPixels(Rect source, int destX, int destY) => Array.Clear(pixels);
    }

    // A real HTTP GET; error holds the failure.
    public class WWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<string> request;
        public WWW(string url) { request = http.GetStringAsync(url); }
        public bool isDone => request.IsCompleted;
        public string error => request.IsFaulted ? request.Exception.InnerException.Message : request.IsCanceled ? "timed out" : null;
    }
}
