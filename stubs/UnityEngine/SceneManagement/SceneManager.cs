// Stand-in for the Unity engine: SceneManager. Scenes are not written: loading one unloads the objects of
// the current scene (all but those kept by DontDestroyOnLoad), makes the named scene active with what a new
// empty scene holds (its main camera) and the objects of its loaded bundle's placeholder, if any (AssetBundle),
// and raises sceneLoaded. The start may name the build's scenes in
// SceneNames (index = build index) and set the first scene with SetActiveScene.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        sealed class SceneLoad : AsyncOperation
        {
            public Scene Target;
            float m_Progress;

            public override float progress { get { return isDone ? 1f : m_Progress; } }

            public bool Step()
            {
                if (m_Progress < 0.9f)
                {
                    m_Progress = 0.9f;
                    return false;
                }
                if (!allowSceneActivation) return false;
                Activate(Target);
                isDone = true;
                return true;
            }
        }

        public static readonly List<string> SceneNames = new List<string>();
        static Scene s_Active = new Scene("", 0);
        static readonly List<SceneLoad> s_Loads = new List<SceneLoad>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return s_Active; }

        public static void SetActiveScene(string name)
        {
            int index = SceneNames.IndexOf(name);
            s_Active = new Scene(name, index < 0 ? 0 : index);
        }

        internal static Scene ByIndex(int buildIndex)
        {
            return new Scene(buildIndex >= 0 && buildIndex < SceneNames.Count ? SceneNames[buildIndex] : "", buildIndex);
        }

        internal static Scene ByName(string name)
        {
            int index = SceneNames.IndexOf(name);
            return new Scene(name, index < 0 ? SceneNames.Count : index);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return Queue(ByName(sceneName)); }

        internal static AsyncOperation Queue(Scene scene)
        {
            SceneLoad load = new SceneLoad();
            load.Target = scene;
            s_Loads.Add(load);
            return load;
        }

        internal static void StepLoads()
        {
            foreach (SceneLoad load in s_Loads.ToArray())
            {
                if (load.Step()) s_Loads.Remove(load);
            }
        }

        static void Activate(Scene scene)
        {
            foreach (GameObject go in EngineLoop.RootObjects)
            {
                if (!go.m_DontDestroyOnLoad) EngineLoop.DestroyNow(go);
            }
            s_Active = scene;
            // Scenes are not written: a loaded scene holds what a new, empty scene holds, its main camera.
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            AssetBundle.BuildScene(scene.name);
            UnityAction<Scene, LoadSceneMode> handler = sceneLoaded;
            if (handler == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> one in handler.GetInvocationList())
            {
                try
                {
                    one(scene, LoadSceneMode.Single);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
