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
        public static int frameCount { get; private set; }
        internal static void BeginFrame(float dt) { deltaTime = dt; time += dt; frameCount++; }
        internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; }
    }

    public static partial class Debug
    {
        public static void Log(object message) => Console.WriteLine(Text(message));
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + Text(message));
        public static void LogError(object message) => Console.WriteLine("Error: " + Text(message));
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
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
    }

    public partial class Display
    {
        public static Display[] displays = Defaults();
        public static Display main => displays[0];
        public int systemWidth { get; internal set; }
        public int systemHeight { get; internal set; }
        public int renderingWidth { get; internal set; }
        public int renderingHeight { get; internal set; }

        internal Display(int w, int h) { systemWidth = renderingWidth = w; systemHeight = renderingHeight = h; }
        internal static Display[] Defaults() => new[] { new Display(1920, 1080), new Display(1920, 1080) };

        // x, y on the display the host says the mouse is on, z = that display's index.
        public static Vector3 RelativeMouseAt(Vector3 inputMouseCoordinates) => new Vector3(inputMouseCoordinates.x, inputMouseCoordinates.y, UnityHost.MouseDisplay);
    }

    public static partial class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] all = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = all.Length > 0 ? all[0] : default(RaycastHit);
            return all.Length > 0;
        }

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
    public partial class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public partial class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }

    public partial class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed partial class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed partial class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
