// Stand-in for the Unity engine (UnityEngine): camera, sprites, animator, input, 2D hits,
// resources, saved settings, application and sound, written from what the scene scripts call.
// Nothing is drawn and no sound is played: Host.Look lists the sprites, a sound prints its name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1080 by 1920 pixels here, unlike Unity, where Screen.width and
        /// height report the real display or window.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    // Orthographic, looking along z.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// This gives the first camera found among active objects, unlike Unity, which gives the
        /// first enabled camera tagged MainCamera. A scene with no camera gives null.
        /// </summary>
        public static Camera main => Host.All<Camera>().FirstOrDefault();
        float pixelsPerUnit => Screen.height / 2f / orthographicSize;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) / pixelsPerUnit, c.y + (p.y - Screen.height / 2f) / pixelsPerUnit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) * pixelsPerUnit + Screen.width / 2f, (p.y - c.y) * pixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }
    }

    public class Canvas : Behaviour
    {
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
        /// <summary>
        /// The scale factor is always 1 here, unlike Unity, where a canvas scaler can change it.
        /// </summary>
        public float scaleFactor => 1;
    }

    public class Sprite : Object
    {
        public Rect rect;
        public float pixelsPerUnit = 100;
        public Texture2D texture;

        /// <summary>
        /// The pivot is ignored here and the sprite keeps the default 100 pixels per unit, whereas
        /// Unity places the sprite around the given pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = "" };
    }

    public enum TextureFormat { RGBA32 }

    public class Texture2D : Object
    {
        public int width, height;
        readonly Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = true)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => colors.CopyTo(pixels, 0);

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(colors, j * blockWidth, pixels, (y + j) * width + x, blockWidth);
        }

        /// <summary>
        /// Apply does nothing here, unlike Unity, where it uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
        public virtual Bounds bounds => default;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color;

        /// <summary>
        /// The bounds' centre stays at zero here, unlike Unity, where bounds are centred on the
        /// renderer's world position. Only the size follows the sprite: for example, 64 by 64
        /// pixels at 100 per unit gives 0.64 by 0.64.
        /// </summary>
        public override Bounds bounds => new Bounds
        {
            size = sprite == null ? Vector3.zero : new Vector3(sprite.rect.width, sprite.rect.height) * (1 / sprite.pixelsPerUnit)
        };
    }

    public class AnimationClip : Object { }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    /// <summary>
    /// Plays named states of a given length. A state may call a method of the object's scripts at
    /// its end; then the animator goes back to its looping default state, if it has one.
    /// </summary>
    public class Animator : Behaviour
    {
        public string defaultState;
        Dictionary<string, (float length, string endEvent)> states = new Dictionary<string, (float, string)>();
        string playing;
        float elapsed;

        public void AddState(string state, float length, string endEvent = null) => states[state] = (length, endEvent);

        public void Play(string state)
        {
            playing = state;
            elapsed = 0;
        }

        public string current => playing ?? defaultState;
        public int GetCurrentAnimatorClipInfoCount(int layer) => current == null ? 0 : 1;

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer) => current == null ? new AnimatorClipInfo[0]
            : new[] { new AnimatorClipInfo { clip = new AnimationClip { name = current } } };

        internal void Tick()
        {
            if (playing == null)
                return;
            elapsed += Time.deltaTime;
            var (length, endEvent) = states[playing];
            if (elapsed < length - 1e-4f)
                return;
            playing = null;
            if (endEvent != null)
                foreach (var script in gameObject.components.OfType<MonoBehaviour>())
                    Host.Call(script, endEvent);
        }
    }

    public enum TouchPhase { Began, Ended }

    public enum KeyCode { Escape }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    // A touch or a key lasts one frame; the host sets them.
    public static class Input
    {
        public static Vector3 mousePosition;
        internal static List<Touch> touches = new List<Touch>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKey(KeyCode key) => keys.Contains(key);
    }

    public class Collider2D : Behaviour { }

    // Its size is in world units, centred on the object.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;

        internal bool Contains(Vector2 p) =>
            Math.Abs(p.x - transform.position.x) <= size.x / 2 && Math.Abs(p.y - transform.position.y) <= size.y / 2;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform => collider?.transform;
    }

    public static class Physics2D
    {
        // The active box collider under the point; the direction is not used.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D
        {
            collider = Host.All<BoxCollider2D>().LastOrDefault(c => c.enabled && c.Contains(origin))
        };
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        // Reads Resources/path.json beside the program; null when it is missing.
        public static Object Load(string path, Type type)
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } : null;
        }

        // The art is not here: a blank 64 x 64 sprite named after the path.
        public static T Load<T>(string path) where T : Object =>
            (T)(Object)new Sprite { name = path, rect = new Rect(0, 0, 64, 64) };

        /// <summary>
        /// Only objects in the scene are returned here, inactive ones included. Unlike Unity,
        /// assets such as prefabs removed by Host.Prefab are never returned.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() => Host.All<T>(true).ToArray();
    }

    // Key=value lines in playerprefs.txt in the working folder.
    public static class PlayerPrefs
    {
        const string file = "playerprefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value.ToString();
        public static void SetString(string key, string value) => Values[key] = value;

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save() => File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));
    }

    public enum SystemLanguage { English, Korean }

    public static class Application
    {
        // Korean when the LANG variable starts with ko, else English.
        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ko") ? SystemLanguage.Korean : SystemLanguage.English;

        /// <summary>
        /// Nothing stops here, unlike Unity, which closes the player. The loop in Program ends only
        /// when it next checks Host.running.
        /// </summary>
        public static void Quit()
        {
            Console.WriteLine("quit");
            Host.quit = true;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound " + clip.name);
    }
}
