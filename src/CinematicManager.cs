/*
 * Plays one cinematic at a time. PlayerCinematic ends any current scene, then loads the prefab
 * under Cinematic/ by id through ResourceManager. OnCinematicLoaded keeps the loaded object as
 * m_Cinematic with a CinematicDirector on it and hides UI layer 1. EndCinematic destroys the scene
 * and clears the director; only on its first call after a start does it clear and show layer 1
 * again. isEndCinematic is the shared flag, so a load that arrives after the scene was ended or
 * skipped is destroyed instead of shown.
 */
using UnityEngine;
using ZalleVik;

public class CinematicManager : MonoBehaviour
{
    public class CinematicDirector : MonoBehaviour
    {
        /// <summary>
        /// Searches all children, inactive ones included, for an actor whose GameObject name equals
        /// the id in decimal; for example, id 12 matches an object named "12". The first match in
        /// hierarchy order wins, and null means there is none.
        /// </summary>
        public CinematicActor GetActor(uint actorId)
        {
            CinematicActor[] actors = GetComponentsInChildren<CinematicActor>(true);
            for (int i = 0; i < actors.Length; i++)
            {
                if (actors[i].gameObject.name == actorId.ToString())
                {
                    return actors[i];
                }
            }
            return null;
        }
    }

    public const string CinematicDir = "Cinematic/";

    private static CinematicManager mInstance;
    public static CinematicManager Instance
    {
        get { return mInstance; }
    }

    public CinematicDirector director;
    /// <summary>
    /// True while no scene is playing. It starts true so that an early EndCinematic leaves the UI
    /// layers alone.
    /// </summary>
    public bool isEndCinematic = true;

    private GameObject m_Cinematic;

    void Awake()
    {
        mInstance = this;
    }

    public void PlayerCinematic(uint cinematicId, bool isSkip)
    {
        EndCinematic();
        if (isSkip)
        {
            return;
        }
        // Cleared only after the skip check, so OnCinematicLoaded accepts the result; a skip ends
        // the old scene and leaves the flag true.
        isEndCinematic = false;
        LoadCinematicFinished processor = new LoadCinematicFinished();
        processor.cinematicName = cinematicId.ToString();
        processor.holderGo = gameObject;
        processor.instanceGuid = Hero.MyHero.InstanceID;
        processor.isBegin = true;
        processor._callBack = OnCinematicLoaded;
        StartCoroutine(LoadCinematic(processor));
    }

    private System.Collections.IEnumerator LoadCinematic(LoadCinematicFinished processor)
    {
        string path = CinematicDir + processor.cinematicName;
        yield return StartCoroutine(ResourceManager.Instance.LoadAsset(path, processor.cinematicName, processor));
        // If the callback kept no scene, because the load failed or the scene had already ended,
        // this resets the flag and layers so the game does not stay in cinematic mode.
        if (m_Cinematic == null)
        {
            EndCinematic();
        }
    }

    private void OnCinematicLoaded(Object obj, LoadFinishedProcessor processor)
    {
        GameObject go = obj as GameObject;
        if (go == null || isEndCinematic)
        {
            if (go != null)
            {
                Destroy(go);
            }
            return;
        }
        m_Cinematic = go;
        director = go.GetComponent<CinematicDirector>();
        if (director == null)
        {
            director = go.AddComponent<CinematicDirector>();
        }
        FormManager.Instance.ShowLayers(1, false);
        // The scene's clip calls its events and, at its end, CinematicScreenEnd; a scene whose
        // animation holds no clip has nothing to play and ends at once.
        Animation clips = go.GetComponentInChildren<Animation>(true);
        if (clips == null || !clips.GetEnumerator().MoveNext())
        {
            EndCinematic();
        }
    }

    public void EndCinematic()
    {
        if (m_Cinematic != null)
        {
            Destroy(m_Cinematic);
            m_Cinematic = null;
        }
        director = null;
        if (!isEndCinematic)
        {
            isEndCinematic = true;
            UILayerStack cinemaLayer = FormManager.Instance.GetLayer(1);
            if (cinemaLayer != null)
            {
                cinemaLayer.ClearAllForms();
            }
            FormManager.Instance.ShowLayers(1, true);
        }
    }
}
