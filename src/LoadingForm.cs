/*
 * Runs a loading screen that moves the game into the hero's current map scene. Update drives it,
 * stepping an ELoadingState machine through an optional data and CSV stage, a scene download, the
 * asset bundle load and Unity's async scene load, then the LoadComplete callbacks. The progress
 * bar is split into shares: each stage takes a fraction of the still-unassigned
 * m_BaseLoadingSceneTime, and m_basePrecent adds up the shares already finished. BeginLoad must
 * run first to reset these values and pick the target scene. Closing the form starts loading a
 * random background texture, which the next OnOpen shows.
 */
using UnityEngine;
using ZalleVik;

public class LoadingForm : Form
{
    /// <summary>
    /// Stages in the order UpdateLoadLocalScene walks them. The data stages are skipped when
    /// DataManager has already finished. e_LoadingSceneFinishedOk is the idle state and has no case
    /// in the switch.
    /// </summary>
    public enum ELoadingState
    {
        e_LoadingNone,
        e_LoadingDataInit,
        e_LoadingDataLoad,
        e_LoadingDataCSVProgress,

        e_LoadingSceneInit,
        e_LoadingSceneWWW,
        e_LoadingSceneLoadAssetBundle,
        e_LoadingSceneLoadScene,
        e_LoadingSceneFinished,

        e_LoadingSceneFinishedOk,
    };

    public GameObject baseGO;
    public UISlider m_ProgressBar;
    public UILabel m_lblProgress;
    public UILabel m_lbl_tip;
    public UITexture m_bkTexture;

    private LoadSceneContext m_SceneContext = null;
    private System.Text.StringBuilder m_Path = null;
    private string m_sNextScene;
    private bool m_bIsFirstLoad = false;
    /// <summary>
    /// Sum of the progress shares already completed, in the range 0 to 1. Each stage adds its share
    /// when it finishes.
    /// </summary>
    private float m_basePrecent = 0.0f;
    private string m_sNextSceneReal;
    /// <summary>
    /// Part of the bar not yet given to a stage. Each stage takes its share from here, and the
    /// async scene load gets whatever is left. With CSV it goes 1 → 0.8 → 0.64 → 0.32, giving
    /// shares 0.2 + 0.16 + 0.32 + 0.32 = 1. Without CSV the shares are 0.2 + 0.4 + 0.4.
    /// </summary>
    private float m_BaseLoadingSceneTime = 1f;
    private float m_BaseLoadingCSVTime = 0f;
    private float m_BaseLoadingWWWTime = 0f;
    private float m_BaseLoadingSceneAssetBundleTime = 0f;
    private float m_BaseLoading = 0f;
    private const float LoadCSVNeedTimePercent = 0.2f;
    private const float LoadSceneFromWWW = 0.2f;
    /// <summary>
    /// Fraction of the remaining share given to the asset bundle stage.
    /// </summary>
    private const float LoadSceneAssetBundle = 0.5f;
    private bool m_isSwitchPictureQuality = false;
    private Texture m_DefaultLoadingTexture = null;
    /// <summary>
    /// Starts idle, so Update does no work until BeginLoad sets e_LoadingNone.
    /// </summary>
    private ELoadingState m_LoadingState = ELoadingState.e_LoadingSceneFinishedOk;
    private bool isCloseNewEquipView = false;
    /// <summary>
    /// Static, so a texture loaded while one instance closes is used by the next OnOpen.
    /// </summary>
    private static Texture m_LoadTexture = null;
    private float m_LoadingTime = 0f;

    System.Random rand = new System.Random();

    public ELoadingState LoadingState
    {
        get
        {
            return m_LoadingState;
        }
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    protected override void Awake()
    {
        base.Awake();
        string path = ResourcePath.GetLocalUriPath();
        m_Path = new System.Text.StringBuilder(path);
        m_bIsFirstLoad = true;
        // Needs m_lblProgress and m_ProgressBar to be assigned already.
        ShowProgress(0);
    }

    protected override void OnOpen()
    {
        isCloseNewEquipView = false;
        Hero.MyHero.GetItemStorage().ClearCheckEquipData();
        // On the first open no texture has arrived yet, so the background stays unchanged.
        if (m_LoadTexture != null)
        {
            m_bkTexture.mainTexture = m_LoadTexture;
        }

        // Timestamp read by the log in OnClose and by the e_LoadingSceneFinished log.
        AppGame.Instance.loadTime = Time.realtimeSinceStartup;
        FormManager.Instance.ShowLayers(1u, true);
        base.OnOpen();
    }

    protected override void OnClose()
    {
        base.OnClose();
        PrepareNextLoad();
        Debuger.Log("Loading Form Show Time " + (Time.realtimeSinceStartup - AppGame.Instance.loadTime));
    }

    /// <summary>
    /// Zero means no loading texture has been requested yet.
    /// </summary>
    private static int m_LoadTextureId = 0;

    private void LoadFinished(Object obj, LoadFinishedProcessor _params)
    {
        m_LoadTexture = obj as Texture;
    }

    private void PrepareNextLoad()
    {
        // Random.Next excludes its upper bound, so the +1 makes the range 1 to max inclusive. For
        // example, with max 5 this is Next(1, 6), which gives 1 to 5.
        int randId = rand.Next(1, ResourceManager.Instance.LoadTexuterMaxCount() + 1);
        // When the same id comes up again, the texture already loaded is kept and nothing is
        // reloaded.
        if (randId != m_LoadTextureId)
        {
            if (m_LoadTextureId != 0)
            {
                ResourceManager.Instance.UnLoadLoadingTexture(m_LoadTextureId);
            }
            m_LoadTextureId = randId;
            LoadFinishedUITexture f = new LoadFinishedUITexture();
            f._holder = this.gameObject;
            f._uiTexture = m_bkTexture;
            // LoadFinished stores the loaded texture in the static m_LoadTexture for the next
            // OnOpen.
            f._callBack = new LoadFinishedProcessor.LoadFinishedCallback(this.LoadFinished);
            ResourceManager.Instance.LoadLoadingTexture(m_LoadTextureId, f);
        }
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_LOADING;
    }

    /// <summary>
    /// Resets the progress values and the state to e_LoadingNone so Update restarts the stage
    /// sequence. isSwitchPictureQuality makes a reload of the current scene apply new quality
    /// settings.
    /// </summary>
    public void BeginLoad(bool isSwitchPictureQuality)
    {
        m_isSwitchPictureQuality = isSwitchPictureQuality;
        m_lbl_tip.text = string.Empty;
        m_basePrecent = 0f;
        ShowProgress(0f);
        m_LoadingState = ELoadingState.e_LoadingNone;
        m_SceneContext = null;
        m_BaseLoadingSceneTime = 1f;
        AppGame.m_CurSceneAudios.Clear();
        FormManager.Instance.EnableCameraAdaptation(true);

        if (m_bIsFirstLoad)
        {
            m_bIsFirstLoad = !m_bIsFirstLoad;
        }

        if (Hero.MyHero.mapInfo != null)
        {
            Hero.MyHero.SceneId = (int)Hero.MyHero.mapInfo.sceneId;
        }

        // m_sNextScene keeps the full name, which is used to compare with the active scene and
        // passed to ResourceManager.LoadScene. m_sNextSceneReal drops any "_20LV" suffix and is
        // used for LoadSceneAsync and LoadMapTexture. For example, "Town_20LV" becomes "Town".
        m_sNextScene = Hero.MyHero.mapSceneName;
        m_sNextSceneReal = m_sNextScene;
        if (m_sNextScene.IndexOf("_20LV") != -1)
        {
            int index = m_sNextScene.IndexOf("_20LV");
            m_sNextSceneReal = m_sNextScene.Substring(0, index);
        }
        QuestPrompt.m_QuestPromptFormNum = 0;
    }

    void OnDisable()
    {
        // Unsubscribing here stops LoadFinishedScene from running on later scene loads once the
        // form is disabled. The priority raised in StartAddScene is also restored.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= LoadFinishedScene;
        Application.backgroundLoadingPriority = ThreadPriority.Normal;
    }

    private void ShowProgress(float progressvalue)
    {
        // The value is in 0 to 1 and is truncated to a whole percent, so 0.456 shows as 45%. The
        // text prefix is a localized string looked up by id.
        m_lblProgress.text = DataManager.GetStringLangById(98335006u) + ((int)(progressvalue * 100)).ToString() + "%";
        m_ProgressBar.value = progressvalue;
    }

    private void ComputeProgress(float progress)
    {
        ShowProgress(progress);
    }

    private void StartAddScene()
    {
        Application.backgroundLoadingPriority = ThreadPriority.High;
        // When the target is already the active scene, nothing is downloaded.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == m_sNextScene)
        {
            // For a quality switch, the stored context is reused and the scene is loaded again
            // through StartLoading, jumping straight to the async load stage.
            if (m_isSwitchPictureQuality)
            {
                m_SceneContext = AppGame.curLoadContext;
                m_SceneContext.asyncOp = null;
                this.LoadFinishedCallBack(AppGame.curLoadContext);
                m_LoadingState = ELoadingState.e_LoadingSceneLoadScene;
            }
            else
            {
                if (m_sNextScene.IndexOf("_20LV") != -1)
                {
                    int index = m_sNextScene.IndexOf("_20LV");
                    m_sNextScene = m_sNextScene.Substring(0, index);
                }
                // Otherwise the post-load cleanup runs at once and the bar jumps to 100%.
                LoadFinishedScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene(), UnityEngine.SceneManagement.LoadSceneMode.Single);
                m_LoadingState = ELoadingState.e_LoadingSceneFinished;
                ShowProgress(1);
            }
        }
        else
        {
            m_LoadingState = ELoadingState.e_LoadingSceneWWW;
            m_LoadingTime = Time.realtimeSinceStartup;

            // The normal path: ResourceManager fetches the scene. LoadBeginCallBack hands over the
            // context that the e_LoadingSceneWWW stage polls, and LoadFinishedCallBack starts the
            // Unity load.
            AppGame.DestroyCurWWW();
            ResourceManager.Instance.LoadScene(m_sNextScene, LoadBeginCallBack, LoadFinishedCallBack);


        }
    }

    private void LoadBeginCallBack(LoadSceneContext sceneContext)
    {
        m_SceneContext = sceneContext;
    }

    private void LoadFinishedCallBack(LoadSceneContext sceneContext)
    {
        StartLoading(sceneContext);
    }

    /// <summary>
    /// Uses m_SceneContext rather than the parameter, so that field must already be set by
    /// LoadBeginCallBack or StartAddScene. The context is also stored in AppGame.curLoadContext for
    /// a later quality-switch reload.
    /// </summary>
    private void StartLoading(LoadSceneContext sceneContext)
    {
        if (m_isSwitchPictureQuality)
        {
            GameSetting.Instance.EnableSetQuality();
        }

        // Subscribing before starting the load ensures LoadFinishedScene runs when Unity finishes
        // loading the scene.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += LoadFinishedScene;

        m_SceneContext.asyncOp = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(m_sNextSceneReal);

        if (m_SceneContext.asyncOp.progress < 0.9f)
        {
            // Blocking activation holds the load near 0.9 progress until e_LoadingSceneLoadScene
            // allows it.
            m_SceneContext.asyncOp.allowSceneActivation = false;
        }

        AppGame.curLoadContext = sceneContext;
    }

    protected override void Update()
    {
        // Nothing runs until BeginLoad has set a scene name.
        if (string.IsNullOrEmpty(m_sNextScene))
        {
            return;
        }

        UpdateLoadLocalScene();
    }

    /// <summary>
    /// Advances at most one state per frame. Waiting stages break out early until their operation
    /// reports progress or completion.
    /// </summary>
    private void UpdateLoadLocalScene()
    {
        switch (m_LoadingState)
        {
            case ELoadingState.e_LoadingNone:
                {
                    if (DataManager.Instance.HasLoadFinished)
                    {
                        m_LoadingState = ELoadingState.e_LoadingSceneInit;
                        m_lbl_tip.text = DataManager.GetLoadingTip();
                    }
                    else
                    {
                        m_LoadingState = ELoadingState.e_LoadingDataInit;
                    }
                }
                break;
            case ELoadingState.e_LoadingDataInit:
                {
                    // Queues the base bundles. The UI atlas, gui and shader bundles are queued
                    // only when the atlas is not already loaded.
                    ResourceManager.Instance.LoadObjectBundle(ResourcePath.FashionDir + "base_anim");
                    ResourceManager.Instance.LoadObjectBundle(ResourcePath.CSVDir + "csv");
                    for (int i = 0; i < ResourceManager.Instance.m_PreLoadSfx.Length; i++)
                    {
                        ResourceManager.Instance.LoadObjectBundle(ResourceManager.Instance.m_PreLoadSfx[i]);
                    }
                    if (!ResourceManager.Instance.IsHasAssetbundle("Gui/uiatlas"))
                    {
                        ResourceManager.Instance.LoadObjectBundle("Gui/uiatlas");
                        ResourceManager.Instance.LoadObjectBundle("Gui/gui");
                        ResourceManager.Instance.LoadObjectBundle("Shader/shader");
                    }
                    m_LoadingState = ELoadingState.e_LoadingDataLoad;
                }
                break;
            case ELoadingState.e_LoadingDataLoad:
                {
                    // Waits until every queued bundle has loaded. When InitCSV returns true, CSV
                    // parsing runs across frames and takes 20% of the bar. When it returns false,
                    // the flow goes straight to the scene stages.
                    if (ResourceManager.Instance.IsLoadFinish())
                    {
                        if (DataManager.Instance.InitCSV())
                        {
                            m_BaseLoadingCSVTime = 0.2f * m_BaseLoadingSceneTime;
                            m_BaseLoadingSceneTime -= m_BaseLoadingCSVTime;
                            m_LoadingState = ELoadingState.e_LoadingDataCSVProgress;
                        }
                        else
                        {
                            m_LoadingState = ELoadingState.e_LoadingSceneInit;
                            m_lbl_tip.text = DataManager.GetLoadingTip();
                        }
                        if (ResourceManager.Instance.IsHasAssetbundle("Gui/gui"))
                        {
                            ResourceManager.Instance.StartCoroutine(ResourceManager.Instance.LoadAssetAllObject(ResourceManager.Instance.GetLoadedBundle("Gui/gui")));
                        }
                    }
                }
                break;
            case ELoadingState.e_LoadingDataCSVProgress:
                {
                    float val = DataManager.Instance.UpdateInitCSV();
                    // For example, with a 0.2 share, base 0 and val 0.5, this shows 0.1, or 10%.
                    ComputeProgress(m_BaseLoadingCSVTime * val + m_basePrecent);
                    if (val >= 1f)
                    {
                        m_LoadingState = ELoadingState.e_LoadingSceneInit;
                        m_basePrecent += m_BaseLoadingCSVTime;
                        m_lbl_tip.text = DataManager.GetLoadingTip();
                    }
                }
                break;
            case ELoadingState.e_LoadingSceneInit:
                {
                    Hero.MyHero.LoadMapTexture(m_sNextSceneReal);
                    // Takes 20% of what is left: 0.16 after CSV, or 0.2 without it.
                    m_BaseLoadingWWWTime = 0.2f * m_BaseLoadingSceneTime;
                    m_BaseLoadingSceneTime -= m_BaseLoadingWWWTime;
                    StartAddScene();
                }
                break;
            case ELoadingState.e_LoadingSceneWWW:
                {
                    // Waits until LoadBeginCallBack has supplied a context and its download has
                    // started.
                    if (m_SceneContext == null)
                    {
                        break;
                    }
                    if (m_SceneContext.www == null)
                    {
                        break;
                    }

                    if (!m_SceneContext.www.isDone)
                    {
                        float val = m_SceneContext.www.progress;
                        // For example, with base 0.2, share 0.16 and download progress 0.5, the
                        // bar shows 0.28.
                        val = val * m_BaseLoadingWWWTime + m_basePrecent;
                        ComputeProgress(val);
                    }
                    else
                    {
                        m_LoadingState = ELoadingState.e_LoadingSceneLoadAssetBundle;
                        m_basePrecent = m_BaseLoadingWWWTime + m_basePrecent;
                        // Half of the remaining share. With 0.64 left this gives 0.32, leaving
                        // 0.32 for the scene load.
                        m_BaseLoadingSceneAssetBundleTime = m_BaseLoadingSceneTime * LoadSceneAssetBundle;
                        m_BaseLoadingSceneTime -= m_BaseLoadingSceneAssetBundleTime;
                        ComputeProgress(m_basePrecent);
                        Debuger.Log("WWW Load Time : " + (Time.realtimeSinceStartup - m_LoadingTime));
                        m_LoadingTime = Time.realtimeSinceStartup;
                    }
                }
                break;
            case ELoadingState.e_LoadingSceneLoadAssetBundle:
                {
                    // Waits until the asset bundle request exists on the context.
                    if (m_SceneContext.acr == null)
                    {
                        break;
                    }

                    if (!m_SceneContext.acr.isDone)
                    {
                        float val = m_SceneContext.acr.progress * m_BaseLoadingSceneAssetBundleTime + m_basePrecent;
                        ComputeProgress(val);
                    }
                    else
                    {
                        m_basePrecent += m_BaseLoadingSceneAssetBundleTime;
                        ComputeProgress(m_basePrecent);
                        m_LoadingState = ELoadingState.e_LoadingSceneLoadScene;
                        Debuger.Log("AssetBundle Load Time : " + (Time.realtimeSinceStartup - m_LoadingTime));
                        m_LoadingTime = Time.realtimeSinceStartup;
                    }
                }
                break;
            case ELoadingState.e_LoadingSceneLoadScene:
                {
                    if (m_SceneContext.asyncOp == null)
                    {
                        break;
                    }

                    float val = m_SceneContext.asyncOp.progress;

                    // Allow Scene Awake
                    if (val >= 0.9f && m_SceneContext.asyncOp.allowSceneActivation == false)
                    {
                        Debuger.Log("Scene Awake Load Time : " + (Time.realtimeSinceStartup - m_LoadingTime));
                        m_LoadingTime = Time.realtimeSinceStartup;
                        m_SceneContext.asyncOp.allowSceneActivation = true;
                    }

                    // At completion the bar is set to the full end of this stage's share rather
                    // than scaled progress, so it reaches 1.
                    if (val >= 1.0f)
                    {
                        m_LoadingState = ELoadingState.e_LoadingSceneFinished;
                        val = m_BaseLoadingSceneTime + m_basePrecent;
                        m_basePrecent += m_BaseLoadingSceneTime;
                        Debuger.Log("Scene Finished Load Time : " + (Time.realtimeSinceStartup - m_LoadingTime));
                        m_LoadingTime = Time.realtimeSinceStartup;
                    }
                    else
                    {
                        val = val * m_BaseLoadingSceneTime + m_basePrecent;
                    }
                    ComputeProgress(val);
                }
                break;
            case ELoadingState.e_LoadingSceneFinished:
                {
                    Debuger.Log("Scene Awake End Time " + (Time.realtimeSinceStartup - AppGame.Instance.loadTime));
                    // The handler is detached before LoadComplete runs. Audio is switched off only
                    // while LoadSceneFinished runs and is switched back on right after it.
                    UnityEngine.SceneManagement.SceneManager.sceneLoaded -= LoadFinishedScene;
                    SingletonMonoBehaviour<AudioController>.Instance.DisableAudio = true;
                    LoadComplete.LoadSceneFinished();
                    SingletonMonoBehaviour<AudioController>.Instance.DisableAudio = false;
                    m_LoadingState = ELoadingState.e_LoadingSceneFinishedOk;
                }
                break;
        }
    }

    /// <summary>
    /// Runs from sceneLoaded, or directly when the scene was already active. It frees unused assets
    /// and forces a collection before the completion callback.
    /// </summary>
    private void LoadFinishedScene(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        // Clear
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        LoadComplete.LoadSceneComplete();
    }
}
