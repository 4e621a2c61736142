// Stand-in for the Unity engine: Application. dataPath is a folder of the run: run/Data under the current
// directory, or the folder named by the environment variable UNITY_DATA_PATH; a setter overrides both.
// The machine counts as on a local network (the game server is reached on this machine).
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Application
    {
        static string s_DataPath;

        public static string dataPath
        {
            get
            {
                if (s_DataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                    s_DataPath = string.IsNullOrEmpty(env) ? Path.Combine(Environment.CurrentDirectory, "run", "Data") : env;
                    Directory.CreateDirectory(s_DataPath);
                }
                return s_DataPath;
            }
            set { s_DataPath = value; }
        }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isPlaying { get { return true; } }
        public static string identifier { get; set; } = "";
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int loadedLevel { get { return SceneManager.GetActiveScene().buildIndex; } }

        public static void LoadLevel(int index) { SceneManager.Queue(SceneManager.ByIndex(index)); }

        public static void Quit() { EngineLoop.QuitRequested = true; }
    }
}
