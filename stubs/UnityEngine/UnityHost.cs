// Stand-in for the Unity engine API (not the engine). STAND-IN ONLY: UnityHost does not exist in Unity;
// it is the host's entry to drive the stand-in (reset the scene, step frames, quit, set mouse and displays).
using System.IO;

namespace UnityEngine
{
    public static class UnityHost
    {
        public static float FrameTime { get; set; } = 1f / 60f;
        public static Vector3 MousePosition { get; set; }
        public static int MouseDisplay { get; set; }

        // Drops every object (OnDisable/OnDestroy run), clears invokes, coroutines, time, input and displays.
        public static void Reset(string workingFolder)
        {
            Engine.Clear();
            Time.Reset();
            Input.Reset();
            MousePosition = Vector3.zero;
            MouseDisplay = 0;
            FrameTime = 1f / 60f;
            Display.displays = Display.Defaults();
            UI.Graphic.ResetStatics();
            Texture2D.ResetStatics();
            EventSystems.EventSystem.current = null;
            Application.dataPath = Path.GetFullPath(Path.Combine(workingFolder, "Bellenix_Data"));
            Directory.CreateDirectory(Application.dataPath);
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Engine.RunFrame();
        }

        // OnApplicationQuit to every script, then the scene is torn down (OnDisable/OnDestroy).
        public static void Quit() => Engine.QuitAll();

        public static void SetMouseButton(int button, bool down) => Input.SetButton(button, down);

        public static void SetDisplays(params Vector2[] sizes)
        {
            Display.displays = new Display[sizes.Length];
            for (int i = 0; i < sizes.Length; i++) Display.displays[i] = new Display((int)sizes[i].x, (int)sizes[i].y);
        }
    }
}
