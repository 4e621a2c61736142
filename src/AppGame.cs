/*
 * A persistent application object that boots the game, tracks frame timing and owns the registry
 * of units in the world. Awake makes it the singleton and creates unit and effect roots that
 * survive scene loads, and Start launches StartGame, which registers forms and data before the
 * splash form is shown. ResInit checks resource versions and then either enters the login scene or
 * opens the update form. SpawnGameObject and DeleteGameObject keep m_Dir and the per-kind
 * dictionaries in step with name plates, minimap flags and player shielding, while Update re-adds
 * plates whenever the plate manager changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class AppGame : MonoBehaviour
{
    public enum UPDATEPLACE
    {
        UP_LOGIN,
        UP_ROLE_SELECT,
    }

    /// <summary>
    /// A non-blocking lock per coroutine type. try_lock returns false while that type is held, and
    /// because there is no count, a second try_lock by the same holder also fails. Unlocking a free
    /// type does nothing.
    /// </summary>
    public class CoroutineMutex
    {
        private HashSet<CoroutineType> m_Locked = new HashSet<CoroutineType>();

        public bool try_lock(CoroutineType type)
        {
            return m_Locked.Add(type);
        }

        public void unlock(CoroutineType type)
        {
            m_Locked.Remove(type);
        }

        public void Clear()
        {
            m_Locked.Clear();
        }
    }

    public const string LoginSceneName = "LoginScene";

    /// <summary>
    /// Set in Awake and nowhere else, so it is null only before the first Awake.
    /// </summary>
    private static AppGame mInstance;
    public static AppGame Instance
    {
        get { return mInstance; }
    }

    public static LoadSceneContext curLoadContext;
    public static List<SceneAudioSource> m_CurSceneAudios = new List<SceneAudioSource>();
    /// <summary>
    /// AddReceiver prunes destroyed objects from this list before each add.
    /// </summary>
    private static List<GameObject> m_Receivers = new List<GameObject>();

    public GameObject _UnitRoot;
    public GameObject _SfxRoot;

    /// <summary>
    /// m_Dir holds every unit. Each unit is also put in exactly one of the kind dictionaries below,
    /// chosen by AddGameObject from the type carried in its guid.
    /// </summary>
    public Dictionary<ulong, LocatableController> m_Dir = new Dictionary<ulong, LocatableController>();
    public Dictionary<ulong, LocatableController> m_PlayersDir = new Dictionary<ulong, LocatableController>();
    public Dictionary<ulong, LocatableController> m_CreatureDir = new Dictionary<ulong, LocatableController>();
    public Dictionary<ulong, LocatableController> m_MineDir = new Dictionary<ulong, LocatableController>();
    public Dictionary<ulong, LocatableController> m_DropDir = new Dictionary<ulong, LocatableController>();
    public Dictionary<uint, LocatableController> m_GMapDir = new Dictionary<uint, LocatableController>();

    public Dictionary<ushort, long> m_byteDirRead = new Dictionary<ushort, long>();
    public Dictionary<ushort, int> m_byteDirReadNum = new Dictionary<ushort, int>();
    public Dictionary<ushort, long> m_byteDirWrite = new Dictionary<ushort, long>();

    public CoroutineMutex _coroutineMutex = new CoroutineMutex();
    public UnityPlugin_Android_NA m_UnityPlugin = new UnityPlugin_Android_NA();

    public float realDeltaTime;
    public float loadTime;
    public long byteCount;
    public int rPackCount;
    public int rPs;
    public int wPs;
    public int deltaTimePs;
    public int m_MapRTT;
    public uint m_GameRTT;
    private float m_LastRealTime;

    public float m_CameraScale = 1f;
    public float m_OldCameraScale = 1f;
    public bool Is3DCamera = false;
    public bool CustomIs3DCamera = false;
    public bool bNeedRedrawModel = false;
    public bool m_bIsiPhoneX = false;
    public bool isShowFps = false;
    public bool forceLogin = false;
    public bool IsSupportOpenglES3 = true;
    public int channelType = 0;
    public string m_PhoneInfo = string.Empty;
    /// <summary>
    /// Starts as the device's standard offset from UTC in seconds, without daylight saving; a zone
    /// at UTC+8 gives 28800.
    /// </summary>
    public long GlobalServerTimeZone = (long)System.TimeZoneInfo.Local.BaseUtcOffset.TotalSeconds;

    public UPDATEPLACE m_UpdatePlace = UPDATEPLACE.UP_LOGIN;
    public CLIENTRESTYPE m_DownType = CLIENTRESTYPE.NONE;
    public CLIENTRESTYPE m_ClientResType = CLIENTRESTYPE.NONE;

    /// <summary>
    /// Bits 0x1 and 0x2 select which other players ApplyShield hides; 0 shows everyone.
    /// </summary>
    private uint m_ShieldFlag = 0;

    /// <summary>
    /// Reads 0 when AppStart.Instance is null.
    /// </summary>
    public int dllVersion
    {
        get { return AppStart.Instance != null ? AppStart.Instance.dllVersion : 0; }
    }

    void Awake()
    {
        mInstance = this;
        DontDestroyOnLoad(gameObject);

        // Both roots are kept across scene loads, so units parented to _UnitRoot outlive the scene
        // they spawned in until DeleteGameObject destroys them.
        _UnitRoot = new GameObject("_UnitRoot");
        DontDestroyOnLoad(_UnitRoot);
        _SfxRoot = new GameObject("_SfxRoot");
        DontDestroyOnLoad(_SfxRoot);

        // Seeded here so the first Update measures from Awake rather than from startup.
        m_LastRealTime = Time.realtimeSinceStartup;
    }

    void Start()
    {
        // Without AppStart, both resource types stay NONE.
        if (AppStart.Instance != null)
        {
            m_ClientResType = AppStart.Instance.m_BuildInResType;
            m_DownType = m_ClientResType;
        }
        StartCoroutine(StartGame());
    }

    IEnumerator StartGame()
    {
        // One frame, so the form manager has run its Start and knows its layers.
        yield return null;
        FormRegister.Register();
        DataManager.CreateInstance();
        MainUILayer.Instance.PushForm(FormType.FORM_TYPE_SPLASH);
    }

    void Update()
    {
        // realtimeSinceStartup ignores Time.timeScale, so realDeltaTime keeps counting while the
        // game is paused or slowed.
        realDeltaTime = Time.realtimeSinceStartup - m_LastRealTime;
        m_LastRealTime = Time.realtimeSinceStartup;

        if (Hero.MyHero != null)
        {
            Hero.MyHero.Update();
        }
        MPEventManager.Instance.Update();
        ScrollingNewsMgr.Instance.Update();
        // Units that entered the world before the plate view opened get their plates, and their flags
        // on the minimap of the main view that opens with it, once it is up.
        if (m_Plates != UnitIcon2DManager.Instance)
        {
            // m_Plates holds the last instance seen, so each new manager runs this loop once,
            // adding every unit already in m_Dir.
            m_Plates = UnitIcon2DManager.Instance;
            foreach (KeyValuePair<ulong, LocatableController> unit in m_Dir)
            {
                AddPlate(unit.Key, unit.Value);
            }
        }
    }

    /// <summary>
    /// Null until Update has seen a plate manager; until then, AddPlate sets only minimap flags.
    /// </summary>
    private UnitIcon2DManager m_Plates;

    // Each unit in the world carries its name and HP plate, which follows its values, and its flag on
    // the minimap and the area map (MiniMapTable gives one to the kinds that have an icon).
    private void AddPlate(ulong guid, LocatableController controller)
    {
        if (MiniMapTable.Instance != null)
        {
            MiniMapTable.Instance.ShowLocatable(controller, true);
        }
        UnitIcon2DManager.UnitIcon2DInPanel icon = m_Plates != null ? m_Plates.AddUnitIcon(guid) : null;
        if (icon != null)
        {
            // A plate taken back from the pool was hidden when its unit left; shown, it is set up
            // again for its new unit (a creature of type 9 hides its own).
            icon.SetItsActive(true);
            m_Plates.ResetIcon(guid);
            controller._locatable.onAttrDataChanged += icon.m_UnitIcon.AttrChange;
        }
    }

    /// <summary>
    /// The order matters. The server address is applied and the update manager set up before any
    /// version work. If the package flag exists, the initialize step's client version is set to the
    /// server's, so the check treats that step as done. Then the check runs, and its result chooses
    /// between login and the update form.
    /// </summary>
    public void ResInit()
    {
        ApplyServerAddress();
        ResUpdateManager.Instance.Init();
        // The package step unpacks the build's own package once: the flag that the download leaves
        // when it is done (DownLoadManager.OnFinishedDownLoad) says that it ran.
        if (System.IO.File.Exists(DownLoadManager.LOCAL_RES_PATH + "RawFile.flag"))
        {
            DownLoadManager.Instance.SetClientVersion(DownLoadStep.DLS_Initialize, DownLoadManager.Instance.GetServerVersion(DownLoadStep.DLS_Initialize));
        }
        DownLoadManager.Instance.DoVersionCheck();
        m_UpdatePlace = UPDATEPLACE.UP_LOGIN;
        if (DownLoadManager.Instance.IsStep(DownLoadStep.DLS_Finished))
        {
            EnterLoginScene();
        }
        else
        {
            MainUILayer.Instance.ClearAllForms();
            MainUILayer.Instance.PushForm(FormType.FORM_TYPE_RES_UPDATE);
        }
    }

    private void ApplyServerAddress()
    {
        // Without AppStart, the current ServerIpConfig values stay as they are.
        if (AppStart.Instance == null)
        {
            return;
        }
        ServerIpConfig.ServerIp = AppStart.Instance.Server_IP;
        ServerIpConfig.External_Server_IP = AppStart.Instance.External_Server_IP;
        ServerIpConfig.useExternalServer = AppStart.Instance.useExternalServer;
    }

    /// <summary>
    /// Unlike DeleteAllGameObject(), this also removes the hero's own unit. The hero must exist,
    /// since its map info is cleared and its scene name set to the login scene before loading.
    /// </summary>
    public void EnterLoginScene()
    {
        ApplyServerAddress();
        DeleteAllGameObject(false);
        WaitingUILayer.Instance.ClearAllForms();
        Hero.MyHero.mapInfo = null;
        Hero.MyHero.mapSceneName = LoginSceneName;
        LoadScene(false);
    }

    public void LoadScene(bool isAsync)
    {
        LoadingForm form;
        // Reuses a loading form already on top instead of pushing a second one.
        if (!HintUILayer.Instance.IsTopmostFormInShowByType(FormType.FORM_TYPE_LOADING))
        {
            form = HintUILayer.Instance.PushForm(FormType.FORM_TYPE_LOADING) as LoadingForm;
        }
        else
        {
            form = HintUILayer.Instance.GetFormFromStack(FormType.FORM_TYPE_LOADING) as LoadingForm;
        }
        if (form != null)
        {
            form.BeginLoad(false);
        }
    }

    public static void DestroyCurWWW()
    {
        // The static is cleared before anything is disposed, so nothing reads a half-released
        // context. Unload(false) frees each bundle but keeps the assets already loaded from it.
        LoadSceneContext context = curLoadContext;
        curLoadContext = null;
        if (context == null)
        {
            return;
        }
        if (context.www != null)
        {
            context.www.Dispose();
        }
        if (context.normalWWW != null)
        {
            context.normalWWW.Dispose();
        }
        if (context.acr != null && context.acr.assetBundle != null)
        {
            context.acr.assetBundle.Unload(false);
        }
        if (context.acrNormalRequest != null && context.acrNormalRequest.assetBundle != null)
        {
            context.acrNormalRequest.assetBundle.Unload(false);
        }
    }

    public static void ChangeVolumeOfSceneAudios(float volume)
    {
        for (int i = 0; i < m_CurSceneAudios.Count; i++)
        {
            SceneAudioSource item = m_CurSceneAudios[i];
            if (item != null && item.m_src != null)
            {
                // Scales from OriginalVolume rather than the current volume, so calls do not
                // compound: an original of 0.8 at 0.5 gives 0.4, and a later call with 1 restores
                // 0.8.
                item.m_src.volume = item.OriginalVolume * volume;
            }
        }
    }

    public static void AddReceiver(GameObject receiver)
    {
        // Destroyed objects compare equal to null in Unity, so this drops them; a receiver already
        // listed is not added twice.
        m_Receivers.RemoveAll(r => r == null);
        if (receiver != null && !m_Receivers.Contains(receiver))
        {
            m_Receivers.Add(receiver);
        }
    }

    public static void PlayAnim(HeroCreateInfo heroCreateInfo, GameObject go)
    {
        if (go == null)
        {
            return;
        }
        Animation[] animations = go.GetComponentsInChildren<Animation>();
        for (int i = 0; i < animations.Length; i++)
        {
            // ui_idle is preferred over idle. StopAll stops other clips on the same component, and
            // components with neither clip are left as they are.
            if (animations[i].GetClip("ui_idle") != null)
            {
                animations[i].Play("ui_idle", PlayMode.StopAll);
            }
            else if (animations[i].GetClip("idle") != null)
            {
                animations[i].Play("idle", PlayMode.StopAll);
            }
        }
    }

    public bool NetWorkOk()
    {
        // Mobile data counts as reachable here, while NetWorkWifi is true only for local-area
        // reachability.
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public bool NetWorkWifi()
    {
        return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public ClientSystemInfo GetClientSystemInfo()
    {
        return new ClientSystemInfo();
    }

    public LocatableController GetGameObject(ulong guid)
    {
        LocatableController controller;
        // An entry whose controller is null or destroyed counts as missing.
        if (m_Dir.TryGetValue(guid, out controller) && controller != null)
        {
            return controller;
        }
        return null;
    }

    // Callers that hold only a low guid (an NPC's id, a mine's or an escorted creature's low guid) find
    // the object by it.
    public LocatableController GetGameObject(uint lowGuid)
    {
        // A linear scan of every unit; if two guids share a low part, whichever one the
        // enumeration meets first is returned.
        foreach (KeyValuePair<ulong, LocatableController> pair in m_Dir)
        {
            if (ObjectDef.GET_LOW_GUID(pair.Key) == lowGuid && pair.Value != null)
            {
                return pair.Value;
            }
        }
        return null;
    }

    public T GetGameObjectComponent<T>(uint lowGuid) where T : Component
    {
        LocatableController controller = GetGameObject(lowGuid);
        return controller == null ? null : controller.GetComponent<T>();
    }

    public T GetGameObjectComponent<T>(ulong guid) where T : Component
    {
        LocatableController controller = GetGameObject(guid);
        if (controller == null)
        {
            return null;
        }
        return controller.GetComponent<T>();
    }

    public void SpawnGameObject(ulong guid, NetPacket recvPacket)
    {
        // The object kind is read from the guid itself, and it picks both the data object and the
        // controller component to add.
        ObjectDef.OBJECT_TYPE type = (ObjectDef.OBJECT_TYPE)ObjectDef.GET_TYPE(guid);
        Locatable locatable;
        System.Type controllerType;
        switch (type)
        {
            case ObjectDef.OBJECT_TYPE.TYPE_PLAYER:
                // A spawn for the hero's own guid reuses Hero.MyHero, so the hero keeps its state
                // instead of getting a fresh Player.
                locatable = (Hero.MyHero != null && Hero.MyHero.Guid == guid) ? Hero.MyHero : new Player();
                controllerType = typeof(PlayerController);
                break;
            case ObjectDef.OBJECT_TYPE.TYPE_NPC:
                locatable = new Npc();
                controllerType = typeof(NpcController);
                break;
            case ObjectDef.OBJECT_TYPE.TYPE_CREATURE:
            case ObjectDef.OBJECT_TYPE.TYPE_BIAOJU:
                locatable = new Creature();
                controllerType = typeof(CreatureController);
                break;
            case ObjectDef.OBJECT_TYPE.TYPE_MINE:
            case ObjectDef.OBJECT_TYPE.TYPE_MINEOBJECT:
                locatable = new Mine();
                controllerType = typeof(MineController);
                break;
            case ObjectDef.OBJECT_TYPE.TYPE_ITEM_AGENT:
                locatable = new DropItem();
                controllerType = typeof(DropAgentController);
                break;
            default:
                locatable = new Locatable(type);
                controllerType = typeof(StaticObjectController);
                break;
        }
        locatable.Guid = guid;
        locatable.ReadFromCreatePacket(recvPacket);

        // Any unit already under this guid is removed first, along with its REMOVE_OBJECT event,
        // plate and minimap flag, so a repeated spawn replaces the unit rather than duplicating
        // it.
        DeleteGameObject(guid);
        GameObject go = new GameObject(guid.ToString());
        go.transform.parent = _UnitRoot.transform;
        go.transform.position = locatable.m_position;
        LocatableController controller = go.AddComponent(controllerType) as LocatableController;
        controller._locatable = locatable;
        AddGameObject(guid, controller);
    }

    private void AddGameObject(ulong guid, LocatableController controller)
    {
        // m_Dir is filled before AddPlate, and players get their shield state at once, so a newly
        // seen player is hidden immediately under the current flags.
        m_Dir[guid] = controller;
        AddPlate(guid, controller);
        switch ((ObjectDef.OBJECT_TYPE)ObjectDef.GET_TYPE(guid))
        {
            case ObjectDef.OBJECT_TYPE.TYPE_PLAYER:
                m_PlayersDir[guid] = controller;
                ApplyShield(controller);
                break;
            case ObjectDef.OBJECT_TYPE.TYPE_CREATURE:
            case ObjectDef.OBJECT_TYPE.TYPE_NPC:
            case ObjectDef.OBJECT_TYPE.TYPE_BIAOJU:
                m_CreatureDir[guid] = controller;
                break;
            case ObjectDef.OBJECT_TYPE.TYPE_MINE:
            case ObjectDef.OBJECT_TYPE.TYPE_MINEOBJECT:
                m_MineDir[guid] = controller;
                break;
            case ObjectDef.OBJECT_TYPE.TYPE_ITEM_AGENT:
                m_DropDir[guid] = controller;
                break;
            default:
                // Other kinds are keyed by the low 32 bits only: guid 0x0000000500000007 is stored
                // under 7, so a later unit with the same low part takes over the entry.
                m_GMapDir[(uint)(guid & 0xFFFFFFFF)] = controller;
                break;
        }
    }

    public void DeleteGameObject(ulong guid)
    {
        LocatableController controller;
        // An unknown guid does nothing and raises no event.
        if (!m_Dir.TryGetValue(guid, out controller))
        {
            return;
        }
        m_Dir.Remove(guid);
        MPEventManager.Instance.AddNewEvent(MPETypes.REMOVE_OBJECT, guid);
        // Detaches the attribute handler from the unit before its plate is removed.
        UnitIcon icon = m_Plates != null ? m_Plates.GetUnitIcon(guid) : null;
        if (icon != null)
        {
            controller._locatable.onAttrDataChanged -= icon.AttrChange;
            m_Plates.RemoveUnitIcon(guid);
        }
        m_PlayersDir.Remove(guid);
        m_CreatureDir.Remove(guid);
        m_MineDir.Remove(guid);
        m_DropDir.Remove(guid);
        uint low = (uint)(guid & 0xFFFFFFFF);
        LocatableController gmap;
        // The low-part entry is removed only if it still points at this controller, since a newer
        // unit with the same low part may own it.
        if (m_GMapDir.TryGetValue(low, out gmap) && gmap == controller)
        {
            m_GMapDir.Remove(low);
        }
        if (controller != null)
        {
            if (MiniMapTable.Instance != null)
            {
                MiniMapTable.Instance.ShowLocatable(controller, false);
            }
            Destroy(controller.gameObject);
        }
    }

    public void DeleteAllGameObject()
    {
        DeleteAllGameObject(true);
    }

    private void DeleteAllGameObject(bool keepHero)
    {
        // The keys are copied first because DeleteGameObject removes entries from m_Dir, which
        // would break an enumeration over it.
        List<ulong> keys = new List<ulong>(m_Dir.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            if (keepHero && Hero.MyHero != null && keys[i] == Hero.MyHero.Guid)
            {
                continue;
            }
            DeleteGameObject(keys[i]);
        }
    }

    public void ShieldPlayer(uint flag)
    {
        // The flag is kept for players spawned later and is applied to all current players now.
        m_ShieldFlag = flag;
        RefreshPlayerCount();
    }

    public void RefreshPlayerCount()
    {
        foreach (KeyValuePair<ulong, LocatableController> item in m_PlayersDir)
        {
            ApplyShield(item.Value);
        }
    }

    private void ApplyShield(LocatableController controller)
    {
        // The hero's own unit, and units that are not players, are never hidden.
        if (controller == null || Hero.MyHero == null || controller.MyGuid == Hero.MyHero.Guid)
        {
            return;
        }
        Player player = controller._locatable as Player;
        if (player == null)
        {
            return;
        }
        bool sameGang = Hero.MyHero.m_gang != null && Hero.MyHero.m_gang.HasPlayer(player.GuidLow);
        bool inTeam = Hero.MyHero.m_Team != null && Hero.MyHero.m_Team.HasPlayer(player.Guid);
        // With 0x1, any player outside the hero's gang is hidden. With only 0x2, a team member
        // outside the gang stays shown. With 0, everyone is shown, including players hidden
        // before.
        bool hide = ((m_ShieldFlag & 0x1) != 0 && !sameGang) || ((m_ShieldFlag & 0x2) != 0 && !sameGang && !inTeam);
        controller.ShowSelf(!hide, !hide, !hide);
    }

    public void RefreshCreatureUnitName(uint unitId)
    {
        if (UnitIcon2DManager.Instance == null)
        {
            return;
        }
        foreach (KeyValuePair<ulong, LocatableController> item in m_CreatureDir)
        {
            Creature creature = item.Value != null ? item.Value.GetLocatable<Creature>() : null;
            // Every creature of that template, not just one, has its plate set up again.
            if (creature != null && creature.m_templateId == unitId)
            {
                UnitIcon2DManager.Instance.ResetIcon(item.Key);
            }
        }
    }

    public void OnDestroy()
    {
        // The public overload keeps the hero's own unit, unlike the login path.
        DeleteAllGameObject();
        _coroutineMutex.Clear();
        m_CurSceneAudios.Clear();
    }
}
