// Stand-in for the Unity engine: Screen and Application (levels through the host's scene table, paths, OpenURL logged).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public static class Application
    {
        static string dataPath;

        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; } = "";
        public static int targetFrameRate { get; set; } = -1;

        // WACKATTACK_DATA (or Host.DataPath) names the folder; else one temp folder per run.
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Environment.GetEnvironmentVariable("WACKATTACK_DATA");
                    // Without the variable, each run starts with a new empty folder, so files
                    // saved there are gone on the next run, unlike Unity's fixed per-app folder.
                    if (string.IsNullOrEmpty(dataPath)) dataPath = Path.Combine(Path.GetTempPath(), "wackattack-" + Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
            internal set { dataPath = value; if (value != null) Directory.CreateDirectory(value); }
        }
        public static string streamingAssetsPath { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets"); } }

        public static void LoadLevel(string name) { Host.RequestLevel(name); }
        public static void LoadLevel(int index) { Host.RequestLevel(Host.SceneName(index)); }
        public static void OpenURL(string url) { Host.Print("OpenURL: " + url); }
        public static void Quit() { Host.Print("quit"); Host.QuitRequested = true; }
    }

}
