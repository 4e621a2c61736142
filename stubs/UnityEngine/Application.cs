// Stand-in for the Unity engine: Application. Its folders are folders of the run, made on first use:
// dataPath is run/Data, persistentDataPath run/persistent and streamingAssetsPath run/StreamingAssets under
// the current directory, unless the environment variables UNITY_DATA_PATH, UNITY_PERSISTENT_DATA_PATH or
// UNITY_STREAMING_ASSETS_PATH name other folders; the setters override both.
// The machine counts as on a local network (the game server is reached on this machine).
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Application
    {
        static string s_DataPath;
        static string s_PersistentDataPath;
        static string s_StreamingAssetsPath;

        static string Folder(ref string path, string variable, string name)
        {
            if (path == null)
            {
                string env = Environment.GetEnvironmentVariable(variable);
                path = string.IsNullOrEmpty(env) ? Path.Combine(Environment.CurrentDirectory, "run", name) : env;
                Directory.CreateDirectory(path);
            }
            return path;
        }

        public static string dataPath
        {
            get { return Folder(ref s_DataPath, "UNITY_DATA_PATH", "Data"); }
            set { s_DataPath = value; }
        }

        public static string persistentDataPath
        {
            get { return Folder(ref s_PersistentDataPath, "UNITY_PERSISTENT_DATA_PATH", "persistent"); }
            set { s_PersistentDataPath = value; }
        }

        public static string streamingAssetsPath
        {
            get { return Folder(ref s_StreamingAssetsPath, "UNITY_STREAMING_ASSETS_PATH", "StreamingAssets"); }
            set { s_StreamingAssetsPath = value; }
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
