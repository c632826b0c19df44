// Part of the engine stand-in (stubs/UnityEngine): time, input, screen and camera, rendering,
// sound and logging stand-ins, and the attributes the scripts use. Nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return Host.frame * 0.02f; } }
        /// <summary>
        /// Fixed at 0.02 here, so Time.time is frame × 0.02; in Unity deltaTime is the measured
        /// length of the last frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public enum KeyCode
    {
        Escape = 27,
        Mouse0 = 323,
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>
        /// Screen pixels; the setter is the host's.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 800 by 600 in this stub, while Unity reports the real window size.
        /// </summary>
        public static int width { get { return 800; } }
        public static int height { get { return 600; } }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public float nearClipPlane { get; set; } = 0.3f;

        public static Camera main
        {
            // Picks the first active, enabled camera whatever its tag, while Unity's Camera.main
            // needs the MainCamera tag.
            get { return Host.SceneComponents().OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - Screen.width / 2f) * unit, p.y + (position.y - Screen.height / 2f) * unit, p.z + position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), Vector3.forward);
        }
    }

    public enum CursorMode
    {
        Auto,
    }

    public static class Cursor
    {
        internal static Texture2D texture;
        internal static Vector2 hotspot;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
        }
    }

    /// <summary>
    /// A blank placeholder: only its name.
    /// </summary>
    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
        }
    }

    /// <summary>
    /// A blank placeholder: only its name.
    /// </summary>
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value) { colors[name] = value; }

        /// <summary>
        /// The colours set, by name.
        /// </summary>
        public override string ToString()
        {
            return "{" + string.Join(", ", colors.Select(c => c.Key + " " + c.Value)) + "}";
        }
    }

    public class Renderer : Component
    {
        [NonSerialized]
        Material _material;

        public Material material
        {
            get { return _material ?? (_material = new Material { name = name + " (Instance)" }); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1;
    }

    public class ParticleSystem : Component
    {
        public float emissionRate { get; set; } = 10;
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized]
        bool playing;

        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public bool isPlaying { get { return playing && isActiveAndEnabled; } }

        public void Play()
        {
            if (isActiveAndEnabled)
                playing = true;
        }

        public void Stop() { playing = false; }

        internal override void Disabled() { playing = false; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            if (quitting != null)
                quitting();
        }
    }

    public static class LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };

        /// <summary>
        /// Every new name gets the next free layer from 8 on.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            int layer;
            if (!layers.TryGetValue(layerName, out layer))
                layers[layerName] = layer = 7 + layers.Count;
            return layer;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MultilineAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type;

        public RequireComponent(Type requiredComponent)
        {
            m_Type = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
