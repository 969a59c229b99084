// Stand-in for the Unity engine's Application, Screen and QualitySettings, backed by the host's settings
// (UnityEngine.Host). Written for this project; not Unity's code.
namespace UnityEngine
{
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath { get { return Host.PersistentDataPath; } }
        public static void Quit() { Host.QuitRequested = true; }
    }

    public static class Screen
    {
        static Screen() { Host.Resets.Add(() => fullScreenMode = FullScreenMode.Windowed); }
        public static int width { get { return Host.ScreenWidth; } }
        public static int height { get { return Host.ScreenHeight; } }
        /// <summary>
        /// The refresh rate is fixed at 60 in this stub; Unity reports the monitor's own rate.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = Host.MonitorWidth, height = Host.MonitorHeight, refreshRate = 60 }; } }
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            Host.ScreenWidth = width; Host.ScreenHeight = height; fullScreenMode = fullscreenMode;
        }
    }

    public static class QualitySettings { public static int vSyncCount { get; set; } = 1; }
}
