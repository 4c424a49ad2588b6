// Stand-in for the Unity engine API (not the engine): Time, Debug, Input, Application, Screen, Display, Physics, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static partial class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime => time;
        public static float unscaledDeltaTime => deltaTime;
        public static float fixedDeltaTime => UnityHost.FrameTime;
        public static float realtimeSinceStartup => time;
        public static int frameCount { get; private set; }
        internal static void BeginFrame(float dt) { deltaTime = dt; time += dt; frameCount++; }
        internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; }
    }

    public static partial class Debug
    {
        public static void Log(object message) => Console.WriteLine(Text(message));
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + Text(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + Text(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        static string Text(object m) => m == null ? "Null" : m.ToString();
    }

    public static partial class Input
    {
        static readonly bool[] held = new bool[3], pressed = new bool[3], released = new bool[3], down = new bool[3], up = new bool[3];
        public static Vector3 mousePosition => UnityHost.MousePosition;
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];

        internal static void SetButton(int b, bool isDown)
        {
            if (isDown && !held[b]) pressed[b] = true;
            if (!isDown && held[b]) released[b] = true;
            held[b] = isDown;
        }
        internal static void BeginFrame()
        {
            for (int b = 0; b < 3; b++) { down[b] = pressed[b]; up[b] = released[b]; pressed[b] = released[b] = false; }
        }
        internal static void Reset() { foreach (bool[] a in new[] { held, pressed, released, down, up }) Array.Clear(a); }
    }

    public static partial class Application
    {
        public static string dataPath { get; internal set; } = Path.Combine(Directory.GetCurrentDirectory(), "Bellenix_Data");
        public static string persistentDataPath => Path.GetFullPath(Path.Combine(dataPath, "..", "persistent"));
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static bool isPlaying => true;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() { UnityHost.QuitRequested = true; }
    }

    public static partial class Screen
    {
        public static int width => Display.displays[0].renderingWidth;
        public static int height => Display.displays[0].renderingHeight;
    }

    public partial class Display
    {
        public static Display[] displays = Defaults();
        public static Display main => displays[0];
        public int systemWidth { get; internal set; }
        public int systemHeight { get; internal set; }
        public int renderingWidth { get; internal set; }
        public int renderingHeight { get; internal set; }
        public bool active { get; private set; }

        internal Display(int w, int h, bool active) { systemWidth = renderingWidth = w; systemHeight = renderingHeight = h; this.active = active; }
        internal static Display[] Defaults() => new[] { new Display(1920, 1080, true), new Display(1920, 1080, false) };

        public void Activate() { active = true; }
        public void Activate(int width, int height, int refreshRate) { renderingWidth = width; renderingHeight = height; active = true; }
        public void SetRenderingResolution(int w, int h) { renderingWidth = w; renderingHeight = h; }

        // x, y on the display the host says the mouse is on, z = that display's index.
        public static Vector3 RelativeMouseAt(Vector3 inputMouseCoordinates) => new Vector3(inputMouseCoordinates.x, inputMouseCoordinates.y, UnityHost.MouseDisplay);
    }

    public static partial class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;
        public const int IgnoreRaycastLayer = 1 << 2;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] all = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = all.Length > 0 ? all[0] : default(RaycastHit);
            return all.Length > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(ray, out RaycastHit _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        // Every hit, nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                    if (c.enabled && c.Raycast(ray, out RaycastHit h, maxDistance)) hits.Add(h);
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract partial class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public partial class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public partial class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }

    public partial class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public partial class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() : this(8f) { } public SpaceAttribute(float height) { this.height = height; } }

    public partial class TextAreaAttribute : PropertyAttribute
    {
        public readonly int minLines, maxLines;
        public TextAreaAttribute() : this(3, 3) { }
        public TextAreaAttribute(int minLines, int maxLines) { this.minLines = minLines; this.maxLines = maxLines; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed partial class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed partial class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed partial class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class AddComponentMenu : Attribute
    {
        public readonly string componentMenu;
        public readonly int componentOrder;
        public AddComponentMenu(string menuName) { componentMenu = menuName; }
        public AddComponentMenu(string menuName, int order) { componentMenu = menuName; componentOrder = order; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class DisallowMultipleComponent : Attribute { }
}
