/*
 * Holds the local player's hero: its game, cross and global server sessions, the server clocks,
 * the item storage and all per-character state. The static MyHero instance is built during type
 * initialization, and every later construction replaces it. Update pumps the sessions each frame.
 * The cross-server calls swap which session GameServerSession returns, and ClearAll wipes
 * character data while keeping the sessions. Money, vitality, flags and adventure progress are
 * read by index from selfValueMaskObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

// The player's own hero. One instance lives for the whole run: it owns the sessions, so the login
// can use it before any character exists; ClearAll empties the character state between logins.
public partial class Hero : Player
{
    public const uint PREBUY_PET_SLOT = 9999;
    public const uint SOUL_TYPE_COUNT = 8;
    public const int MAX_QUEST_LOG = 224;
    public const int MAX_EQUIP_SPELL = 16;
    public const uint MAX_APPLY_GANG = 5;
    /// <summary>
    /// Seconds in a day. RefreshApplyGangList drops an application once its stored time plus this
    /// is below GameServerTime.
    /// </summary>
    public const uint APPLY_GANG_KEEP_TIME = 24 * 60 * 60;

    /// <summary>
    /// Identity table from 0 to FightAttribute.MAX - 1. achievementAttr takes its length from here,
    /// so this must stay above s_myHero: static initializers run in textual order, and the hero
    /// built there reads ToAttrId.Length.
    /// </summary>
    public static uint[] ToAttrId = CreateAttrIds();

    /// <summary>
    /// Created by the static initializer. The constructor also writes itself here, so the newest
    /// Hero always becomes MyHero.
    /// </summary>
    private static Hero s_myHero = new Hero();

    public static Hero MyHero
    {
        get { return s_myHero; }
    }

    public enum eShopType
    {
        e_shop_normal = 1,
        e_shop_black,
        e_shop_vip,
        e_shop_master,
    }

    public enum benefit_type
    {
        level = 1,
        online,
        sign,
        vip,
        firstcharge,
    }

    public enum GHOSTTYPE
    {
        GHOSTTYPE_NONE = 0,
        GHOSTTYPE_QUESTREGION,
        GHOSTTYPE_1V1,
        GHOSTTYPE_TEAM,
        GHOSTTYPE_GANG,
    }

    /// <summary>
    /// These are the first three own-value indexes GetMoneyField uses. MONEY minus one is the base
    /// that currency type 1 is added to.
    /// </summary>
    public enum AttributeId
    {
        MONEY = 16,
        RMB = 17,
        BIND_RMB = 18,
    }

    private GameSession m_gameSession;
    private GameSession m_crossSession;
    private GlobalSession m_globalSession;
    private PlayerController m_controller;
    /// <summary>
    /// Each clock keeps the last value the server sent, together with Time.realtimeSinceStartup at
    /// that moment. The GameServerTime and GlobalServerTime getters add the seconds elapsed since
    /// then.
    /// </summary>
    private uint m_gameServerTime;
    private float m_gameServerTimeAt;
    private uint m_globalServerTime;
    private float m_globalServerTimeAt;
    private ItemStorage m_itemStorage;
    private GachaConfigData m_gachaConfigData;
    private MoveToAction m_moveToAction = new MoveToAction();

    public string username = string.Empty;
    public string password = string.Empty;
    public uint accountId;
    public uint selectGUID;
    public bool m_isChangeRole;
    public bool m_isChangeSever;
    public bool m_bCross;
    public bool IsEnterGame;
    public int GameServerTimeZone;

    /// <summary>
    /// The hero's own values, read by index through GetI32Value and GetU32Value. ClearAll replaces
    /// its array with an empty one.
    /// </summary>
    public BitMaskObject selfValueMaskObject = new BitMaskObject();

    private MapInfo m_mapInfo;
    public MapInfo oldMapInfo;
    public string mapName = string.Empty;
    public string mapSceneName = string.Empty;
    public int SceneId;
    public InstanceGUID InstanceID;
    public GhostGUID ghostMapGUID;
    public MapSceneBound m_SceneBound;
    public SceneCollider m_SceneCollider = new SceneCollider();
    public Texture MapTextures;
    public bool m_bPlayEnterAnim;
    public bool isNeedPieceMode;
    public string killerName = string.Empty;
    public float deadCooldown;
    public uint currRevivalNum;
    public List<UIItemData> m_revivalPoints = new List<UIItemData>();

    public Gang m_gang;
    public Dictionary<uint, uint> m_gangApplyList = new Dictionary<uint, uint>();
    public uint m_GangRemainQuitTime;
    public List<GangQuestStatue> gangQuestList = new List<GangQuestStatue>();
    public uint gangQuestFinishedCount;

    public Team m_Team;
    public bool IsFollowLeader;
    public bool isTeamGuid;
    public Social m_Social = new Social_Game();
    public BiaoJuMan m_biaojuMan = new BiaoJuMan();
    public CharacterStar m_CharacterStar = new CharacterStar();
    public CharacterStore m_store = new CharacterStore();
    public ArenaInfo m_Arena = new ArenaInfo();
    public AsyncSmash m_AsyncSmash;
    public List<UIItemData> _asyncRandListCache;
    public uint asyncRank;
    public int smashRank;
    public uint asyncWinCount;
    public TutorialPrototype m_tutorialPrototype;

    public PlayerClass m_ChooseClass;
    private bool m_isAutoAction;
    public bool IsCancelSpell;
    public int spellDebugStrInfo;
    public uint m_comboSpell;
    public int m_oldShield;

    public uint WingId;
    public uint Use;
    public uint Shield;
    public uint CurShield;
    public uint[] WingFeatherCount = new uint[7];

    /// <summary>
    /// Pre-filled with MAX_EQUIP_SPELL zeros so every slot exists. ClearAll zeroes the slots rather
    /// than removing them, so the count stays at 16.
    /// </summary>
    public List<int> m_EquipSpells = new List<int>(new int[MAX_EQUIP_SPELL]);
    public List<UIItemData> m_professionSpell = new List<UIItemData>();
    public List<UIItemData> m_TalentSpell = new List<UIItemData>();
    public List<UIItemData> m_TalentFinalSpell = new List<UIItemData>();
    public List<UIItemData> m_gangSpell = new List<UIItemData>();
    public Dictionary<uint, UIItemData> m_lstMountStruct = new Dictionary<uint, UIItemData>();
    public Dictionary<uint, UIItemData> m_lstPetStruct = new Dictionary<uint, UIItemData>();
    public Dictionary<uint, bool> m_spells = new Dictionary<uint, bool>();

    public List<uint> m_titles = new List<uint>();
    public Dictionary<uint, AchievementData> _achievements = new Dictionary<uint, AchievementData>();
    public int[] achievementAttr = new int[ToAttrId.Length];
    public uint[] achievementFlag = new uint[7];
    public uint achievementScore;
    public uint achievementSevenScore;
    public ushort rewardachieveid;

    public uint VipLevel;
    public uint m_adduprmb;
    public uint OnlineTime;
    public uint m_continuousdays;
    public uint m_chargeBenefitTime;
    public bool m_benefitsMod;
    public Dictionary<uint, benefitinfo> m_benefits = new Dictionary<uint, benefitinfo>();
    public Dictionary<uint, benefitinfo> m_firstChargeBenefits = new Dictionary<uint, benefitinfo>();
    public List<BenefitDef.BenefitDefInfo> benefitDefInfoList = new List<BenefitDef.BenefitDefInfo>();
    public float gachaRemainTime;

    /// <summary>
    /// One list per guide type, GG_TYPE_COUNT in all. ClearAll empties these lists but keeps the
    /// arrays and the list objects.
    /// </summary>
    public List<GameGuiderData>[] m_gg_data = CreateLists<GameGuiderData>(GG_TYPE_COUNT);
    public List<uint>[] m_gg_finish = CreateLists<uint>(GG_TYPE_COUNT);
    public List<uint>[] m_gg_giftGet = CreateLists<uint>(GG_TYPE_COUNT);
    public List<DailyQuest> m_gg_dataCount = new List<DailyQuest>();
    public List<GameGuiderData> openTipList = new List<GameGuiderData>();
    public Dictionary<uint, int> finishTipDic = new Dictionary<uint, int>();
    public Dictionary<uint, GameGuiderData> limitTime = new Dictionary<uint, GameGuiderData>();
    public Dictionary<uint, GameGuiderData> limitTimeOpen = new Dictionary<uint, GameGuiderData>();

    public Dictionary<int, TimeAndMax> m_MapInstanceTime = new Dictionary<int, TimeAndMax>();
    public Dictionary<uint, uint> m_mapFinishInstances = new Dictionary<uint, uint>();
    public List<UIItemData> m_MapAllPlayer = new List<UIItemData>();
    public MapQuestTarget m_MapQuestTarget;
    public uint m_InstanceTotalTime;
    public uint m_InstanceTotalTimeMax;
    public uint m_InstanceMapFinishTime;
    public int m_PopHintTime;
    public int m_PopHintTimeMax;
    public uint m_TowerKilledCount;
    public uint m_TowerTargetCount;
    public uint m_curTowerWave;
    public uint m_TowerWaveCount;

    public int waitMailProcessItem = -1;
    public int waitMailProcessMoney = -1;

    /// <summary>
    /// Registers itself as MyHero first, then builds the item storage and the game and global
    /// sessions around this instance. The cross session is made only by LoginToCrossServer.
    /// </summary>
    public Hero()
    {
        s_myHero = this;
        m_itemStorage = new ItemStorage(this);
        m_gameSession = new GameSession(this);
        m_globalSession = new GlobalSession(this);
        ResetCharacterStar();
    }

    // Each part starts at star 0; its template (id = star) is looked up once the tables are loaded.
    public void ResetCharacterStar()
    {
        m_CharacterStar = new CharacterStar();
        for (int i = 0; i < m_CharacterStar.perStarLevel.Length; ++i)
        {
            m_CharacterStar.perStarLevel[i] = new List<int>();
            // TryGetValue leaves the entry null when the table has no key 0, for example if this
            // runs before the tables are loaded.
            CharacterStarEquip.mTemplateList.TryGetValue(0, out m_CharacterStar.pStarEquip[i]);
        }
    }

    // Entering a map also fixes its scene and its bounds (MapSceneBound).
    public MapInfo mapInfo
    {
        get { return m_mapInfo; }
        set
        {
            m_mapInfo = value;
            if (value != null)
            {
                mapSceneName = value.name;
                // The scene id is tried first and the map id is the fallback; if neither has a
                // row, m_SceneBound ends up null. Setting null keeps the old scene name and bound.
                if (!MapSceneBound.mTemplateList.TryGetValue(value.sceneId, out m_SceneBound))
                {
                    MapSceneBound.mTemplateList.TryGetValue(value.id, out m_SceneBound);
                }
            }
        }
    }

    public GameSession GameServerSession
    {
        get { return m_gameSession; }
    }

    public GlobalSession GlobalServerSession
    {
        get { return m_globalSession; }
    }

    public PlayerController Controller
    {
        get { return m_controller; }
        set { m_controller = value; }
    }

    // The main view's auto-fight button shows every change.
    public bool IsAutoAction
    {
        get { return m_isAutoAction; }
        set
        {
            m_isAutoAction = value;
            // Skipped when no main view exists, so the flag can be set before that view is up.
            if (MainView.Instance != null)
            {
                MainView.Instance.ShowGuaJi();
            }
        }
    }

    public MoveToAction MyMoveToAction
    {
        get { return m_moveToAction; }
    }

    // Server clock in seconds; it runs on from the last value the server sent.
    public uint GameServerTime
    {
        // Example: 1000 arrived at realtime 50.0; at 53.7 this returns 1000 + 3 = 1003, since the
        // cast drops the fraction. Max keeps the elapsed part from going below zero.
        get { return m_gameServerTime + (uint)Mathf.Max(0f, Time.realtimeSinceStartup - m_gameServerTimeAt); }
        set
        {
            m_gameServerTime = value;
            m_gameServerTimeAt = Time.realtimeSinceStartup;
        }
    }

    public uint GlobalServerTime
    {
        get { return m_globalServerTime + (uint)Mathf.Max(0f, Time.realtimeSinceStartup - m_globalServerTimeAt); }
        set
        {
            m_globalServerTime = value;
            m_globalServerTimeAt = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// The cross session is pumped separately only while it is not already the game session. After
    /// DisConnectGameServer both fields hold the same object, which would otherwise be updated
    /// twice.
    /// </summary>
    public override void Update()
    {
        m_globalSession.Update();
        m_gameSession.Update();
        if (m_crossSession != null && m_crossSession != m_gameSession)
        {
            m_crossSession.Update();
        }
    }

    public ItemStorage GetItemStorage()
    {
        return m_itemStorage;
    }

    public GachaConfigData GetGachaConfigData()
    {
        return m_gachaConfigData;
    }

    public void SetGachaConfigData(GachaConfigData data)
    {
        m_gachaConfigData = data;
    }

    public int GetLevel()
    {
        return Level;
    }

    // Silver, gold and bound gold sit at 16, 17 and 18 of the hero's own values (AttributeId);
    // the other currencies (CurrencyType) follow from MONEY_FIELD_BASE.
    public int GetMoney(uint moneyType)
    {
        return selfValueMaskObject.GetI32Value(GetMoneyField(moneyType));
    }

    public static uint GetMoneyField(uint moneyType)
    {
        // Types up to eBindGold map onto AttributeId: type 1 gives 16 - 1 + 1 = 16, so type 0
        // would read 15. Any higher type n reads 200 + n.
        return moneyType <= (uint)CurrencyType.eBindGold ? (uint)AttributeId.MONEY - 1 + moneyType : MONEY_FIELD_BASE + moneyType;
    }

    public int GetMoney<T>(T moneyType) where T : struct, Enum
    {
        // Convert.ToUInt32 takes the enum's numeric value and throws OverflowException for a
        // negative one.
        return GetMoney(Convert.ToUInt32(moneyType));
    }

    public string GetMoneyText(uint moneyType)
    {
        return GetMoney(moneyType).ToString();
    }

    public uint GetPlayerMapId()
    {
        return mapInfo != null ? mapInfo.id : 0u;
    }

    /// <summary>
    /// Counts calendar days inclusively: created and now on the same date gives 1, and created on
    /// the previous date gives 2. An unset (0) creation time, or one still ahead of the server
    /// clock, also gives 1.
    /// </summary>
    public int GetCreateDay()
    {
        uint createTime = selfValueMaskObject.GetU32Value(EPlayerFields.PLAYER_FIELD_CREATE_TIME);
        if (createTime == 0 || GameServerTime < createTime)
        {
            return 1;
        }
        DateTime created = UnityHelper.ConvertIntDatetime(createTime).Date;
        DateTime now = UnityHelper.ConvertIntDatetime(GameServerTime).Date;
        return (int)(now - created).TotalDays + 1;
    }

    public bool HasFightFlag(int flag)
    {
        // flag is a bit number, so flag 3 tests 1 << 3 = 8. C# masks a uint shift count to five
        // bits, so flag 32 tests bit 0 again.
        return (selfValueMaskObject.GetU32Value((uint)SelfField.PK_FLAG) & (1u << flag)) != 0;
    }

    /// <summary>
    /// True only on a gang map, and there only when the hero has no gang info or the instance's UID
    /// differs from its own gang id.
    /// </summary>
    public bool IsInOtherGang
    {
        get
        {
            if (mapInfo == null || mapInfo.maptype != (uint)ENUM_MAPTYPE.MAPTYPE_GANG)
            {
                return false;
            }
            return m_gang == null || m_gang.m_gangInfo == null || InstanceID.UID != m_gang.m_gangInfo.Id;
        }
    }

    public void SetFighting(int fighting)
    {
        m_Fighting = fighting;
        // The event is raised after the value is stored, so listeners read the new fighting value.
        MPEventManager.Instance.AddNewEvent(MPETypes.HERO_FIGHTING_CHANGE);
    }

    public void LoadMapTexture(string sceneName)
    {
        // Resources.Load returns null when no such asset exists, which leaves MapTextures null.
        MapTextures = Resources.Load("Texture/MiniMap/" + sceneName) as Texture;
    }

    public uint GetVitalityPoint()
    {
        return selfValueMaskObject.GetU32Value((uint)SelfField.VITALITY);
    }

    public uint GetNowWingLevel()
    {
        return WingId;
    }

    // The realm (PlayerCultivateRealm) that holds a cultivate level; 0 stands for the hero's own.
    public uint GetNowCultivateLevel(uint cultivateLevel)
    {
        if (cultivateLevel == 0)
        {
            cultivateLevel = (uint)selfValueMaskObject.GetI32Value((uint)ATTRIBUTE.ATTRIBUTE_TOP_CLASS);
        }
        foreach (PlayerCultivateRealm realm in PlayerCultivateRealm.mTemplateList.Values)
        {
            if (cultivateLevel >= realm.begincultivateid && cultivateLevel <= realm.endcultivateid)
            {
                return realm.id;
            }
        }
        return 0;
    }

    public uint GetNowCultivateRealmAndLevel(uint cultivateLevel)
    {
        return GetNowCultivateLevel(cultivateLevel);
    }

    public bool CanEquipWing(uint partType)
    {
        // partType is not consulted. Owning any wing (WingId non-zero) allows equipping.
        return WingId != 0;
    }

    /// <summary>
    /// Maps without a MapInstanceAttr row are always allowed. Otherwise the prerequisite instance
    /// must be in m_mapFinishInstances, and a non-zero _maxTime caps entries: _time 3 with _maxTime
    /// 3 is refused, while _maxTime 0 means no cap.
    /// </summary>
    public bool CanEnterInstance(uint mapId)
    {
        MapInstanceAttr attr;
        if (!MapInstanceAttr.mTemplateList.TryGetValue(mapId, out attr))
        {
            return true;
        }
        if (attr.needfnishinstanceid != 0 && !m_mapFinishInstances.ContainsKey(attr.needfnishinstanceid))
        {
            return false;
        }
        TimeAndMax times;
        if (m_MapInstanceTime.TryGetValue((int)mapId, out times) && times._maxTime != 0 && times._time >= times._maxTime)
        {
            return false;
        }
        return true;
    }

    public bool HaveTitle(uint titleId)
    {
        return m_titles.Contains(titleId);
    }

    public bool HaveTitle(TitleItem title)
    {
        return title != null && HaveTitle(title.id);
    }

    /// <summary>
    /// Keeps m_titles free of duplicates, so the single Remove in DelTitle takes the title out
    /// entirely.
    /// </summary>
    public void AddTitle(uint titleId)
    {
        if (!m_titles.Contains(titleId))
        {
            m_titles.Add(titleId);
        }
    }

    public void DelTitle(uint titleId)
    {
        m_titles.Remove(titleId);
        // Removing the worn title also takes it off through ChangeTitleId(0).
        if (m_currtitle == titleId)
        {
            ChangeTitleId(0);
        }
    }

    public void AddSpell(uint spellId)
    {
        m_spells[spellId] = true;
    }

    public void RemoveSpell(uint spellId)
    {
        m_spells.Remove(spellId);
    }

    public void RemoveSpellAll()
    {
        m_spells.Clear();
    }

    /// <summary>
    /// The star goes up by one and the template for the new star is looked up; when none exists,
    /// the previous template, maxpercent and fighting stay. percent is set either way, and a 0 is
    /// appended so perStarLevel keeps one entry per star: going from star 2 to 3 adds a third
    /// entry.
    /// </summary>
    public void LevelUpCharacterStar(uint equipPart, int percent)
    {
        int part = (int)equipPart;
        m_CharacterStar.star[part] += 1;
        CharacterStarEquip proto;
        if (CharacterStarEquip.mTemplateList.TryGetValue((uint)m_CharacterStar.star[part], out proto))
        {
            m_CharacterStar.pStarEquip[part] = proto;
            m_CharacterStar.maxpercent[part] = (int)proto.maxpercent;
            m_CharacterStar.fighting[part] = (int)proto.fighting;
        }
        m_CharacterStar.percent[part] = percent;
        m_CharacterStar.perStarLevel[part].Add(0);
    }

    /// <summary>
    /// star is 1-based. The list is padded with zeros up to star entries before writing, so star 3
    /// on an empty list gives [0, 0, levelId]. Star 0 writes nothing.
    /// </summary>
    public void WashCharacterStar(uint equipPart, uint levelId, uint star)
    {
        List<int> levels = m_CharacterStar.perStarLevel[equipPart];
        while (levels.Count < star)
        {
            levels.Add(0);
        }
        if (star > 0)
        {
            levels[(int)star - 1] = (int)levelId;
        }
    }

    public void TrySendMount()
    {
        // Asks for the mount only when a controller exists, the hero is not mounted
        // (UNIT_FIELD_MOUNTID is 0) and at least one mount is owned.
        if (Controller != null && GetI32Value(EUnitFields.UNIT_FIELD_MOUNTID) == 0 && m_lstMountStruct.Count > 0)
        {
            GameServerSession.m_SpellHandler.SendCastMount();
        }
    }

    public bool ShouldFreeGacha()
    {
        // Returns false until SetGachaConfigData has supplied a config.
        return m_gachaConfigData != null && m_gachaConfigData.IsOpened() && m_gachaConfigData.CanFreeGacha();
    }

    /// <summary>
    /// True when any entry can be claimed and has not been. HasActivityAvailable runs the same test
    /// over m_firstChargeBenefits.
    /// </summary>
    public bool HasBenefitAvailable()
    {
        foreach (benefitinfo info in m_benefits.Values)
        {
            if (info.CanGet && !info.hadGet)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasActivityAvailable()
    {
        foreach (benefitinfo info in m_firstChargeBenefits.Values)
        {
            if (info.CanGet && !info.hadGet)
            {
                return true;
            }
        }
        return false;
    }

    public bool HaveInvestBackToGet()
    {
        return GameServerSession.m_InvestmentHandler.isRed;
    }

    /// <summary>
    /// Only level and online entries are recomputed, from Level and OnlineTime; other types keep
    /// their current CanGet, and claimed entries are skipped. A level entry with condition 30
    /// becomes claimable once Level reaches 30.
    /// </summary>
    public void UpdatePlayerBenefit()
    {
        foreach (benefitinfo info in m_benefits.Values)
        {
            if (info.hadGet)
            {
                continue;
            }
            if (info.type == (uint)benefit_type.level)
            {
                info.CanGet = Level >= info.condition;
            }
            else if (info.type == (uint)benefit_type.online)
            {
                info.CanGet = OnlineTime >= info.condition;
            }
        }
    }

    public uint ApplyGangIdCount()
    {
        return (uint)m_gangApplyList.Count;
    }

    public bool HasApplyGangId(uint gangId)
    {
        return m_gangApplyList.ContainsKey(gangId);
    }

    public void AddApplyGangId(uint gangId, uint time)
    {
        // The indexer overwrites, so applying again to the same gang only refreshes its time.
        m_gangApplyList[gangId] = time;
    }

    public void RemoveApplyGangId(uint gangId)
    {
        m_gangApplyList.Remove(gangId);
    }

    // Applications older than a day have run out on the server.
    public void RefreshApplyGangList()
    {
        // Expired keys are gathered first because removing from a Dictionary while enumerating it
        // throws. Example: an application made at 1000 is dropped once now exceeds 1000 + 86400 =
        // 87400.
        uint now = GameServerTime;
        List<uint> expired = new List<uint>();
        foreach (KeyValuePair<uint, uint> apply in m_gangApplyList)
        {
            if (apply.Value + APPLY_GANG_KEEP_TIME < now)
            {
                expired.Add(apply.Key);
            }
        }
        for (int i = 0; i < expired.Count; ++i)
        {
            m_gangApplyList.Remove(expired[i]);
        }
    }

    /// <summary>
    /// Returns true while bit riskId of ADVENTURE_CAPTER is still clear; riskId 2 tests mask 4.
    /// </summary>
    public bool CalculateAdventureCapter(uint riskId)
    {
        uint status = (uint)selfValueMaskObject.GetI32Value((uint)SelfField.ADVENTURE_CAPTER);
        return (status & (1u << (int)riskId)) == 0;
    }

    /// <summary>
    /// Any earlier cross session is stopped first. The new one copies the normal session's
    /// GsLoginId, GsPhyId and GsName and gets the token before OpenSession. m_gameSession stays the
    /// normal session until DisConnectGameServer swaps them.
    /// </summary>
    public void LoginToCrossServer(string ip, uint port, string token)
    {
        DisConnectCrossServer();
        m_crossSession = new GameSession(this);
        m_crossSession.m_isCrossSession = true;
        m_crossSession.GsLoginId = m_gameSession.GsLoginId;
        m_crossSession.GsPhyId = m_gameSession.GsPhyId;
        m_crossSession.GsName = m_gameSession.GsName;
        m_crossSession.m_crossHandler.m_crossToken = token;
        m_bCross = true;
        m_crossSession.OpenSession(ip, (int)port);
    }

    // The cross server has taken the login: packets now go through the cross session.
    public void DisConnectGameServer()
    {
        // Does nothing when there is no cross session or once the swap has been made.
        if (m_crossSession == null || m_gameSession == m_crossSession)
        {
            return;
        }
        // The swap happens before the old session stops. The old session is parked in
        // m_normalSession so DisConnectCrossServer and ReturnGameServer can restore it.
        GameSession normal = m_gameSession;
        m_gameSession = m_crossSession;
        normal.StopSession();
        m_normalSession = normal;
    }

    /// <summary>
    /// Clears m_crossSession before stopping it and, if the swap was made, points m_gameSession
    /// back at the parked normal session. That session stays stopped here; ReturnGameServer is what
    /// reopens it.
    /// </summary>
    public void DisConnectCrossServer()
    {
        if (m_crossSession == null)
        {
            return;
        }
        GameSession cross = m_crossSession;
        m_crossSession = null;
        if (m_gameSession == cross && m_normalSession != null)
        {
            m_gameSession = m_normalSession;
        }
        m_normalSession = null;
        cross.StopSession();
        m_bCross = false;
    }

    public void ReturnGameServer()
    {
        // m_normalSession is read before DisConnectCrossServer clears it. When no swap was made it
        // is null, and only the cross session is dropped.
        GameSession normal = m_normalSession;
        DisConnectCrossServer();
        if (normal != null)
        {
            m_gameSession = normal;
            m_gameSession.ReOpenSession();
        }
    }

    /// <summary>
    /// Holds the stopped normal session while the cross session serves as the game session; null
    /// otherwise.
    /// </summary>
    private GameSession m_normalSession;

    /// <summary>
    /// Resets character state for the next login while keeping the sessions and the login fields
    /// (username, password, accountId). Most collections are cleared in place, and several helpers
    /// are replaced with new instances.
    /// </summary>
    public void ClearAll()
    {
        Guid = 0;
        m_Name = string.Empty;
        m_value = new uint[0];
        selfValueMaskObject.m_value = new uint[0];
        m_itemStorage.CleanStorage();
        for (int i = 0; i < m_QuestLogs.Length; ++i)
        {
            m_QuestLogs[i] = null;
        }
        m_KillObjective.Clear();
        m_QuestRealmMap.Clear();
        AutoQuestPrototype = null;
        m_moveToAction.Clean();
        // Set through the property, so the main view's auto-fight button refreshes too.
        IsAutoAction = false;
        IsFollowLeader = false;
        m_gang = null;
        m_gangApplyList.Clear();
        gangQuestList.Clear();
        m_Team = null;
        m_Social = new Social_Game();
        m_biaojuMan = new BiaoJuMan();
        ResetCharacterStar();
        m_store = new CharacterStore();
        m_Arena = new ArenaInfo();
        m_AsyncSmash = null;
        _asyncRandListCache = null;
        m_tutorialPrototype = null;
        m_spells.Clear();
        m_titles.Clear();
        _achievements.Clear();
        for (int i = 0; i < m_EquipSpells.Count; ++i)
        {
            m_EquipSpells[i] = 0;
        }
        Array.Clear(achievementAttr, 0, achievementAttr.Length);
        Array.Clear(achievementFlag, 0, achievementFlag.Length);
        m_lstMountStruct.Clear();
        m_lstPetStruct.Clear();
        m_benefits.Clear();
        m_firstChargeBenefits.Clear();
        benefitDefInfoList.Clear();
        for (int i = 0; i < GG_TYPE_COUNT; ++i)
        {
            m_gg_data[i].Clear();
            m_gg_finish[i].Clear();
            m_gg_giftGet[i].Clear();
        }
        m_gg_dataCount.Clear();
        m_MapInstanceTime.Clear();
        m_mapFinishInstances.Clear();
        m_MapAllPlayer.Clear();
        // The setter skips null, so mapSceneName and m_SceneBound keep their last values.
        mapInfo = null;
        oldMapInfo = null;
        Controller = null;
        // Done last; it puts m_gameSession back on the normal session if a cross swap was active.
        DisConnectCrossServer();
    }

    private static uint[] CreateAttrIds()
    {
        // Entry i holds i, so the table maps each fight attribute index to itself.
        uint[] ids = new uint[(int)AttributeEffect.FightAttribute.MAX];
        for (uint i = 0; i < ids.Length; ++i)
        {
            ids[i] = i;
        }
        return ids;
    }

    /// <summary>
    /// Returns count empty lists, so every array slot is usable without null checks.
    /// </summary>
    private static List<T>[] CreateLists<T>(int count)
    {
        List<T>[] lists = new List<T>[count];
        for (int i = 0; i < count; ++i)
        {
            lists[i] = new List<T>();
        }
        return lists;
    }
}
