/*
 * Client session with the game server. It turns each incoming packet into game, UI and cache
 * updates, and builds the outgoing request packets. The constructor fills the opcode-indexed
 * `_handles` table and then creates the feature handlers, each given this session. `HandlePacket`
 * runs table entries directly, but while `bSessionBlock` is set it queues them and replays them in
 * arrival order once unblocked. `SendPacket` drops packets while the connection is down, stamps
 * most with a wrapping byte sequence id and tallies bytes per opcode. The connection overrides tie
 * reconnects to the login flow: `OnConnect` logs in to the game server or the cross server, and
 * `StopSession`, `OnDisconnect` and `ExitGame` unwind that state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;
using ZalleVik;

/// <summary>
/// Inherits from NetSession the socket, address, port, connection test and reconnection counters
/// that the overrides below use. Most handlers parse fields strictly in order with `Read(out ...)`,
/// so the order of reads in each handler has to match the packet layout exactly. Reading one field
/// too few or too many shifts every later value.
/// </summary>
public class GameSession : NetSession
{
    /// <summary>
    /// Opcode-indexed dispatch table with 3000 slots. `HandlePacket` only calls a slot when the
    /// opcode is below 3000 and the slot is non-null; every other packet goes to
    /// `base.HandlePacket`. Several opcodes share one delegate, and that handler then switches on
    /// `recvPacket.OpCode`; `HandleObjectCombat` and `HandlePlayerMine` do this. The array is
    /// public, so entries can also be replaced from outside this class.
    /// </summary>
    public NetSession.HandleFunc[] _handles = new NetSession.HandleFunc[3000];
    /// <summary>
    /// Written by `HandleHelloClient`, together with `m_myOuterPort`, from the first two fields of
    /// the server's hello packet.
    /// </summary>
    string m_myOuterIp;
    uint m_myOuterPort;
    /// <summary>
    /// Chooses the login path in `OnConnect`: the cross-server token login when true, `SendLoginGS`
    /// otherwise. It also makes `StopSession` clear `Hero.m_bCross` and makes `OnDisconnect` pass
    /// 9998 to the base class instead of the real error code.
    /// </summary>
    public bool m_isCrossSession = false;
    /// <summary>
    /// Last measured length of a blocked period in seconds, computed by the `bSessionBlock` setter
    /// when blocking ends.
    /// </summary>
    public float SessionBlockTime;
    /// <summary>
    /// Realtime stamp taken when blocking starts. `ExecuteWaitingPacket` zeroes it after replaying
    /// the queue.
    /// </summary>
    float sessionBlockTime = 0f;
    /// <summary>
    /// Backing flag for `bSessionBlock`. While it is true, `HandlePacket` queues table-dispatched
    /// packets instead of running them.
    /// </summary>
    bool isblocktime = false;

    /// <summary>
    /// Feature handlers, all built in `InitHandlers` with a back-reference to this session.
    /// `HandleError` forwards error ids in fixed numeric ranges to the chat, team, gang, item,
    /// quest and spell handlers.
    /// </summary>
    public SpellHandler m_SpellHandler;
    public CharacterHandler m_CharacterHandler;
    public QuestHandler m_QuestHandler;
    public ItemHandler m_ItemHandler;
    public ChatSocialHandler m_ChatSocialHandler;
    public TeamHandler m_TeamHandler;
    public NoticeHandler m_NoticeHandler;
    public GangHandler m_GangHandler;
    public MailHandler m_MailHandler;
    public PlayerTradeHandler m_PlayerTradeHandler;
    public AuctionHandler m_AuctionHandler;
    public BenefitHandler m_BenefitHandler;
    public MovementHandler m_MovementHandler;
    public ActivationCodeHandler m_ActivationHandler;
    public ArenaHandler m_ArenaHandler;
    public GameGuideHandler m_GameGuideHandler;
    public GiftHandler m_GiftHandler;
    public GachaHandler m_GachaHandler;
    public InvestmentHandler m_InvestmentHandler;
    public BiaojuHandler m_BiaoJuHandler;
    public ParagonHandler m_ParagonHandler;
    public AchievementHandler m_AchievementHandler;
    public CrossHandler m_crossHandler;
    public MasterHandler m_masterHandler;
    public LeagueHandler m_leagueHandler;
    public CmderHandler m_cmderHandler;

    /// <summary>
    /// Records why the server refused or deferred entry. Kick reason 39 sets `Game_Type`,
    /// `HandleCharacterLoginDbOverHead` sets `Map_Type` or `Game_Type`, and a GM login without
    /// auto-login sets `Auto_Login`. `StopSession` puts it back to `None_Type`.
    /// </summary>
    public ServerOverHeadType m_overHeadType;
    /// <summary>
    /// The hero this session belongs to. Several handlers (`OnDisconnect`, `HandleFinishInstance`,
    /// `HandleObjectCreate`) compare it with `Hero.MyHero` and do nothing when this session is not
    /// the current hero's.
    /// </summary>
    private Hero m_hero;
    private bool m_bShowQuickBuyPrompt;

    /// <summary>
    /// Result figures filled by `HandleFinishInstance` and the fields next to it. `m_exp` and
    /// `m_spenttime` are read for every instance. `m_gold`, `m_hpPercent` and `m_playerCount` are
    /// read only for escort-style maps, and `_enemyWaves` and `_towerHpPercent` only for
    /// tower-defence maps.
    /// </summary>
    public uint m_exp;
    public uint m_creatureExp;
    public uint m_spenttime;
    public uint _enemyWaves;
    public uint _towerHpPercent;
    public uint m_gold;
    public float m_hpPercent;
    public uint m_playerCount;

    /// <summary>
    /// Filled entirely by `HandleGangBossClearRank`, which hands the packet to
    /// `GangBossClearRank.LoadPlayerByPacket`.
    /// </summary>
    public GangBossClearRank gangClearRank = new GangBossClearRank();
    /// <summary>
    /// Short trace of login progress. `SendLoginGS` empties it, `HandleHelloClient` sets it to "
    /// hello ", and `HandleLoginGSResp` appends the GM flag and a tag for the branch it took.
    /// </summary>
    public string loginMessage = string.Empty;
    /// <summary>
    /// Starts true. The first rift-type buy-times reply in `HandlePlayerCheckBuyTimeResp` clears it
    /// and returns without showing a dialog, so only later rift checks prompt the player.
    /// </summary>
    public bool isFirstCheckBuyScrect = true;

    /// <summary>
    /// Blocking switch for packet dispatch that also times how long blocking lasted. Example: set
    /// true at 12.0 s realtime and false at 15.5 s, and `SessionBlockTime` becomes 3.5.
    /// </summary>
    public bool bSessionBlock 
    { 
        get
        {
            return isblocktime;
        }
        
        set
        {
            // Setting the same value again returns here, so a repeated true does not move the
            // start stamp and a repeated false does not recompute the duration.
            if(isblocktime == value)
                return ;
            if(!isblocktime && value)
            {
                // Only the false-to-true transition records the start time.
                sessionBlockTime = Time.realtimeSinceStartup;
            }
            else if(isblocktime && !value)
            {
                // Only the true-to-false transition computes the duration. It uses the stamp taken
                // at the matching false-to-true transition.
                SessionBlockTime = Time.realtimeSinceStartup - sessionBlockTime;
                Debug.Log("Load Need Time "+SessionBlockTime);
            }
            
            isblocktime = value;
        }
    }
    /// <summary>
    /// The table is filled before the handlers are created. `m_hero` stays null until the `MyHero`
    /// setter is used, and `SendLoginGS` and others read `MyHero` fields.
    /// </summary>
    public GameSession()
    {
        InitPacketHandlerTable();
        InitHandlers();
    }
    /// <summary>
    /// Same setup as the default constructor, but binds the session to a hero first so the
    /// `Hero.MyHero == MyHero` checks can pass.
    /// </summary>
    public GameSession(Hero hero)
    {
        m_hero = hero;
        InitPacketHandlerTable();
        InitHandlers();
    }
    
    /// <summary>
    /// Each call replaces every handler with a fresh instance that holds a reference to this
    /// session. Any state the previous instances held is dropped.
    /// </summary>
    public void InitHandlers()
    {
        m_SpellHandler = new SpellHandler(this);
        m_CharacterHandler = new CharacterHandler(this);
        m_QuestHandler = new QuestHandler(this);
        m_ItemHandler = new ItemHandler(this);
        m_ChatSocialHandler = new ChatSocialHandler(this);
        m_TeamHandler = new TeamHandler(this);
        m_NoticeHandler = new NoticeHandler(this);
        m_GangHandler = new GangHandler(this);
        m_MailHandler = new MailHandler(this);
        m_PlayerTradeHandler = new PlayerTradeHandler(this);
        m_AuctionHandler = new AuctionHandler(this);
        m_BenefitHandler = new BenefitHandler( this );
        m_MovementHandler = new MovementHandler( this );
        m_ActivationHandler = new ActivationCodeHandler( this );
        m_ArenaHandler = new ArenaHandler( this );
        m_GameGuideHandler = new GameGuideHandler( this );
        m_GiftHandler = new GiftHandler(this);
        m_GachaHandler = new GachaHandler(this);
        m_InvestmentHandler = new InvestmentHandler(this);
        m_BiaoJuHandler = new BiaojuHandler(this);
        m_ParagonHandler = new ParagonHandler(this);
        m_AchievementHandler = new AchievementHandler(this);
        m_crossHandler = new CrossHandler(this);
        m_masterHandler = new MasterHandler(this);
        m_leagueHandler = new LeagueHandler(this);
        m_cmderHandler = new CmderHandler(this);
    }
    
    #region UTIL

    /// <summary>
    /// Backed by `m_gsId`. `SendLoginGS` sends it as `gsLoginId`.
    /// </summary>
    public int GsLoginId
    {
        get { return m_gsId; }
        set { m_gsId = value; }
    }
    
    public int GsPhyId
    {
        get { return m_gsPhyId; }
        set { m_gsPhyId = value; }
    }
    
    
    public string GsName { get; set; }
    
    /// <summary>
    /// Resolves through `Hero.MyHero.GameServerSession`, not through any static field here. Static
    /// callers therefore always reach the current hero's session, which may be a different object
    /// from the one running the code. It throws if `Hero.MyHero` is null.
    /// </summary>
    public static GameSession Instance
    {
        get { return Hero.MyHero.GameServerSession; }
    }
    
    public Hero MyHero
    {
        get { return m_hero; }
        set { m_hero = value; }
    }

    #endregion
    #region TEMP ITEM OP

    public bool QuickBuyPrompt
    {
        get { return m_bShowQuickBuyPrompt; }
        set { m_bShowQuickBuyPrompt = value; }
    }
    #endregion

    /// <summary>
    /// Byte sequence id passed to `packet.Verify` for stamped packets. Incrementing past 255 wraps
    /// it to 0. `StopSession`, `SendLoginGS` and a successful cross-session connect reset it to 0,
    /// so the first stamped packet after any of these carries 0.
    /// </summary>
    private byte m_packetId;
    private int m_gsId;
    private int m_gsPhyId;
    

    #region Serializable Data


    #region Packet Handlers

    /// <summary>
    /// Binds each server opcode to its handler method. Most slots use `=` and so replace whatever
    /// was there. The slots for `SMSG_LOC_TELEPORT`, `SMSG_NPC_TALK` and `SMSG_GET_PATH_RESP` use
    /// `+=`, which adds the handler to any delegate already in the slot; on a fresh table that is
    /// just the handler itself.
    /// </summary>
    public void InitPacketHandlerTable()
    {
        // Pong carries back the realtime stamp that `SendPing` wrote, and `HandlePong` turns it
        // into the round-trip time. The kick opcode routes to `HandleKicked`, which acts on a
        // reason code.
        _handles[(int)GAME_OPCODE.SMSG_PONG] = HandlePong;
        _handles[(int)GAME_OPCODE.SMSG_KICK] = HandleKicked;

        _handles[(int)GAME_OPCODE.SMSG_HELLO_CLIENT] = HandleHelloClient;

        // Game-server account login and logout replies. `HandleLoginGSResp` decides whether to
        // request the character list or reselect the known character.
        _handles[(int)GAME_OPCODE.SMSG_ACCOUNT_LOGIN_GS_RESP] = HandleLoginGSResp;
        _handles[(int)GAME_OPCODE.SMSG_ACCOUNT_LOGOUT_GS_RESP] = HandleLogoutGSResp;


        // Character login sequence: the login result carries the character guid, the DB-overhead
        // flag sets `m_overHeadType`, and DB loading shows the server selector's loading sprite.
        _handles[(int)GAME_OPCODE.SMSG_CHARACTER_LOGIN_RESP] = HandleCharacterLoginResp;
        _handles[(int)GAME_OPCODE.SMSG_CHARACTER_LOADDB_OVERHEAD] = HandleCharacterLoginDbOverHead;
        _handles[(int)GAME_OPCODE.SMSG_CHARACTER_LOADDB] = HandleCharaterLoadDb;

        _handles[(int)GAME_OPCODE.SMSG_MAP_PONG] = HandleMapPong;



        // Object lifecycle. A single create and a batched create-all both parse object records
        // through `HandleObjectCreate`. Remove, statue refresh and disappear each act on a guid
        // read first.
        _handles[(int)GAME_OPCODE.SMSG_CREATE_OBJECT] = HandleObjectCreate;
        _handles[(int)GAME_OPCODE.SMSG_CREATE_OBJECT_ALL] = HandleObjectCreateAll;


        _handles[(int)GAME_OPCODE.SMSG_REMOVE_OBJECT] = HandleObjectRemove;
        _handles[(int)GAME_OPCODE.SMSG_UPDATE_STATUE_OBJECT] = HandleUpdateStatue;
        _handles[(int)GAME_OPCODE.SMSG_DIS_OBJECT] = HandleObjectDisappear;

        _handles[(int)GAME_OPCODE.SMSG_PLAYER_GET_EXP] = HandleGetExp;

        _handles[(int)GAME_OPCODE.SMSG_PLAYER_REVIVE] = HandlePlayerRevive;

        _handles[(int)GAME_OPCODE.SMSG_UNIT_DEAD] = HandleUnitDead;

        _handles[(int)GAME_OPCODE.SMSG_KILL_MSG] = HandleKillMsg;
        _handles[(int)GAME_OPCODE.SMSG_PLAYER_DEAD_REDUCE_MONEY] = HandleKillReduceMoney;
        _handles[(int)GAME_OPCODE.SMSG_STAND_STATE] = HandleUnitStandState;

        // All seven combat opcodes share `HandleObjectCombat`, which reads a guid first and then
        // switches on `recvPacket.OpCode` to parse the rest.
        _handles[(int)GAME_OPCODE.SMSG_ATTACK_START] = HandleObjectCombat;
        _handles[(int)GAME_OPCODE.SMSG_ATTACK_STOP] = HandleObjectCombat;
        _handles[(int)GAME_OPCODE.SMSG_ATTACK_MELEE_HIT] = HandleObjectCombat;
        _handles[(int)GAME_OPCODE.SMSG_CHANGE_TARGET] = HandleObjectCombat;

        _handles[(int)GAME_OPCODE.SMSG_ATTACK_SET_IN_COMBAT] = HandleObjectCombat;
        _handles[(int)GAME_OPCODE.SMSG_ATTACK_SET_OUT_COMBAT] = HandleObjectCombat;
        _handles[(int)GAME_OPCODE.SMSG_ATTACK_SET_IN_IDLE] = HandleObjectCombat;

        // Uses `+=`, so `HandleLocTeleport` is added to whatever delegate the slot already holds
        // rather than replacing it.
        _handles[(int)GAME_OPCODE.SMSG_LOC_TELEPORT] += HandleLocTeleport;
        _handles[(int)GAME_OPCODE.SMSG_TELEPORT_REQUEST_RESP] = HandleTeleportResponse;
        _handles[(int)GAME_OPCODE.SMGS_BUBBLINGBOX_REQUEST] = HandleBubblingBoxRequest;

        _handles[(int)GAME_OPCODE.SMSG_UPDATE_OBJECT_STATUS] = HandleUpdateObjectStatus;
        _handles[(int)GAME_OPCODE.SMSG_STATICOBJECT_UPDATESTATE] = HandleSOUpdateState;

        _handles[(int)GAME_OPCODE.SMSG_VALUE_UPDATE] = HandleObjectValueUpdate;
        _handles[(int)GAME_OPCODE.SMSG_SELF_VALUE_UPDATE] = HandleObjectSelfValueUpdate;

        _handles[(int)GAME_OPCODE.SMSG_PLAYER_GET_MONEY] = HandlePlayerGetMoney;
        _handles[(int)GAME_OPCODE.SMSG_PLAYER_GET_ITEM] = HandlePlayerGetItem;
        _handles[(int)GAME_OPCODE.SMSG_ACTIVE_UPDATE] = HandleActiveUpdate;

        // Both mine opcodes go to `HandlePlayerMine`, which tells start and finish apart by the
        // packet's opcode.
        _handles[(int)GAME_OPCODE.SMSG_PLAYER_MINE] = HandlePlayerMine;
        _handles[(int)GAME_OPCODE.SMSG_PLAYER_MINE_FINISHED] = HandlePlayerMine;

        _handles[(int)GAME_OPCODE.SMSG_POP_HINT_INSTANCE] = HandlePopHintNextTime;
        _handles[(int)GAME_OPCODE.SMSG_POP_HINT] = HandlePopHint;
        _handles[(int)GAME_OPCODE.SMSG_UPDATE_TOWER_DEFENCE_COUNT] = HandleTowerDefenceCount;

        _handles[(int)GAME_OPCODE.SMSG_BUG_FEEDBACK_RESP] = HandleBugFeedback;
        _handles[(int)GAME_OPCODE.SMSG_GOSSIP] = HandleGossip;
        _handles[(int)GAME_OPCODE.SMSG_PLAYER_MOD_VIP_CARD_FREE_TIME] = HandlePlayerModCardTime;
        
        _handles[(int)GAME_OPCODE.SMSG_INSTANCE_REWARD_SELECT_BOX_RESP] = HandleRewardBoxSelectResp;
        _handles[(int)GAME_OPCODE.SMSG_BABEL_FINISH_UPDATE] = HandleBabelFinishUpdate;

        // Also `+=`: `HandleNpcTalk` is added to any existing delegate in this slot.
        _handles[(int)GAME_OPCODE.SMSG_NPC_TALK] += HandleNpcTalk;
        _handles[(int)GAME_OPCODE.SMSG_FINISH_INSTANCE] = HandleFinishInstance;
        _handles[(int)GAME_OPCODE.SMSG_PLAYER_FINISH_UPDATE] = HandlePlayerFinishInstanceUpdate;
        _handles[(int)GAME_OPCODE.SMSG_INSTANCE_NO_ENEMY] = HandleInstanceNoEnemy;
        _handles[(int)GAME_OPCODE.SMSG_PLAYER_FINISH_FLOOR] = HandleInstanceFinshFloor;
        _handles[(int)GAME_OPCODE.SMSG_PLAYER_START_FLOOR] = HandleInstanceStartFloor;
        _handles[(int)GAME_OPCODE.SMSG_PLAYER_DIE_IN_EPIC] = HandleFailInEpic;
        _handles[(int)GAME_OPCODE.SMSG_MOD_HP_RESP] = HandleAddHpResp;

        _handles[(int)GAME_OPCODE.SMSG_LOOT_CLIENT_MSG] = HandleLootToCient;

        _handles[(int)GAME_OPCODE.SMSG_GET_RANKINGLIST_RESP] = HandleGetRankinglistResp;

        _handles[(int)GAME_OPCODE.SMSG_PLAYER_TITLE_RESP] = HandlePlayerTitleUpdate;
        _handles[(int)GAME_OPCODE.SMSG_MEDICINE_SETTING_RESP] = HandleMedicineSettingResp;
        _handles[(int)GAME_OPCODE.SMSG_PLAYER_CHANGE_TITLE_BROADCAST] = HandleOtherPlayerTitleUpdate;
        _handles[(int)GAME_OPCODE.SMSG_PLAYER_TEAM_STATE_HAS_TEAM] = HandleOtherPlayerHasTeamUpdate;
        _handles[(int)GAME_OPCODE.SMSG_PLAYER_ADD_TITLE] = HandlePlayerAddTitle;

        _handles[(int)GAME_OPCODE.SMSG_PLAYER_VIEW_OTHER_INFO_RESP] = HandlePlayerViewOtherInfoResp;

        // Generic errors carry a numeric id that `HandleError` routes by range. The pop variant
        // carries a ready-made string. The update-state opcode reloads the hero's character stats.
        _handles[(int)GAME_OPCODE.SMSG_GERROR] = HandleError;
        _handles[(int)GAME_OPCODE.SMSG_GERROR_WITH_POP] = HandleErrorWithPop;
        _handles[(int)GAME_OPCODE.SMSG_OBJECT_UPDATE_STATE] = HandleObjectUpdateState;

        _handles[(int)GAME_OPCODE.SMSG_INSTANCE_WILL_SHUTDOWN] = HandleWillShutDownInstance;
        _handles[(int)GAME_OPCODE.SMSG_INSTANCE_TIME_START] = HandleInstanceStartTime;
        _handles[(int)GAME_OPCODE.SMSG_ACTIVITY_GET_LIST_RESP] = HandleActivityGetListResp;
        _handles[(int)GAME_OPCODE.SMSG_ACTIVITY_GET_PRIZE_RESP] = HandleGetActivityPrize;
        _handles[(int)GAME_OPCODE.SMSG_ACTIVITY_CHECK_ACTIVITY_OPENED_RESP] = HandleCheckActivityOpenedResp;

        _handles[(int)GAME_OPCODE.SMSG_TREASURE_CHANGE_RESP] = HandleTreasureChangeResp;

        // Also `+=`, added to any delegate already in the slot.
        _handles[(int)GAME_OPCODE.SMSG_GET_PATH_RESP] += HandleGetPathResp;

        //服务器在线人数
        _handles[(int)GAME_OPCODE.SMSG_MAP_PLAYER_ALL] = HandleMapAllPlayer;
        // Add and delete keep `MyHero.m_MapAllPlayer` in step with the full list sent by
        // `SMSG_MAP_PLAYER_ALL`, matching entries by `lowGuid`.
        _handles[(int)GAME_OPCODE.SMSG_MAP_PLAYER_ADD] = HandleMapAddPlayer;
        _handles[(int)GAME_OPCODE.SMSG_MAP_PLAYER_DEL] = HandleMapDelPlayer;

        _handles[(int)GAME_OPCODE.SMSG_PRE_CREATE_BOSS] = HandlePreCreateBoss;

        _handles[(int)GAME_OPCODE.SMSG_PLAYER_CHECK_CHEADT] = HandleCheckCheat;

        _handles[(int)GAME_OPCODE.SMSG_BLESS_RESP] = HandleBlessResp;
        _handles[(int)GAME_OPCODE.SMSG_BLESS_REWARD] = HandleBlessReward;
        _handles[(int)GAME_OPCODE.SMSG_BLESS_SELF_HISTORY_RESP] = HandleBlessSelfHistoryResp;
        _handles[(int)GAME_OPCODE.SMSG_BLESS_REWARD_GET_RESP] = HandleBlessRewardResp;
        _handles[(int)GAME_OPCODE.SMSG_BLESS_HISTORY_RESP] = HandleBlessHistoryResp;
        _handles[(int)GAME_OPCODE.SMSG_BLESS_INFO_RESP] = HandleBlessInfoResp;

        _handles[(int)GAME_OPCODE.SMSG_EPIC_DATA_REFRESH] = HandleEpicDataRefresh;
        _handles[(int)GAME_OPCODE.SMSG_PLAYER_EPIC_INFO_RESP] = HandleEpicInfoResp;
        _handles[(int)GAME_OPCODE.SMSG_PLAYER_EPIC_RESP] = HandleEnterEpicResp;
        _handles[(int)GAME_OPCODE.SMSG_PLAYER_METE_RESP] = HandleEnterMeteResp;
        _handles[(int)GAME_OPCODE.SMSG_PLAYER_METE_GET_REWARD_RESP] = HandleGetBeliefTrialReward;
        _handles[(int)GAME_OPCODE.SMSG_PLAYER_EPIC_SUBCHAPTER_REWARD_RESP] = HandleInsRewardGetResp;
        _handles[(int)GAME_OPCODE.SMSG_PLAYER_EPIC_CHAPTER_REWARD_RESP] = HandleCapRewardGetResp;
        _handles[(int)GAME_OPCODE.SMSG_PLAYER_EXP_INS_RESP] = HandleEXPMystory;

        _handles[(int)GAME_OPCODE.SMSG_PLAYER_RIFT_REWARD_RESP] = HandleInstanceSecRewResp; // 取得大裂隙宝箱
        _handles[(int)GAME_OPCODE.SMSG_TREASURE_GET_ITEMS_RESP] = HandleTreasureGetListResp;

        _handles[(int)GAME_OPCODE.SMSG_CHECK_VIP_BUY_TIMES_RESP] = HandlePlayerCheckBuyTimeResp;
        _handles[(int)GAME_OPCODE.SMSG_PALYER_CAN_USE_VIP_TIMES_RESP] = HandleCanUseVipTimesResp;
        _handles[(int)GAME_OPCODE.SMSG_QUICK_BUY_ITEM_MONEY_CHECK_RESP] = HandleQuickBuyCheckResp;
        
        _handles[(int)GAME_OPCODE.SMSG_HINT_RESP] = HandleHintResp;

        // 获取战力排行
        _handles[(int)GAME_OPCODE.SMSG_GET_RANK_RESP] = HandleGetRank;
        
        _handles[(int)GAME_OPCODE.SMSG_BOSS_WILD] = HandleCreatureBossWild;
        _handles[(int)GAME_OPCODE.SMSG_REFRESH_DAILY] = HandleRefreshDaily;
        _handles[(int)GAME_OPCODE.SMSG_RANK_FINISH] = HandleRankFinish;
        _handles[(int)GAME_OPCODE.SMSG_DEMON_HONOR_LEVELUP_RESP] = Handle_Demon_HonorLv_Resp;

        
        _handles[(int)GAME_OPCODE.SMSG_PLAYER_EFFECT] = HandlePlayerEffect;
        _handles[(int)GAME_OPCODE.SMSG_PLAYER_CINEMATIC] = HandlePlayerCinematic;
        _handles[(int)GAME_OPCODE.SMSG_START_SLOW_MOTION] = HandleStartSlowMotion;

        _handles[(int)GAME_OPCODE.SMSG_QUEST_ENTER_GHOST] = HandleQuestEnterGhost;
        _handles[(int)GAME_OPCODE.SMSG_QUEST_LEAVEL_GHOST] = HandleQuestLeaveGhost;
        _handles[(int)GAME_OPCODE.SMSG_QUEST_FINISH_GHOST] = HandleFinishedLeaveGhost;
        _handles[(int)GAME_OPCODE.SMSG_CREATURE_SCRIPT_START] = HandleCreatureScriptStart;
        _handles[(int)GAME_OPCODE.SMSG_RUN_SCRIPT] = HandleRunScript;
        _handles[(int)GAME_OPCODE.SMSG_SWITCH_OPNE] = HandleSwitchOpen;
        _handles[(int)GAME_OPCODE.SMSG_BUY_VIP_TIMES_RESP]= HandleBuyTimesResp;
        _handles[(int)GAME_OPCODE.SMSG_INSTANCE_ENTER_INFO] = HandleInsEnterTimesUpdate;

        _handles[(int)GAME_OPCODE.SMSG_SHOW_MESSAGE] = HandleInstanceMessage;
        //军团副本通关排名
        _handles[(int)GAME_OPCODE.SMSG_GANG_BOSS_DEFATED] = HandleGangBossClearRank;

        // 领取公会金币
        _handles[(int)GAME_OPCODE.SMSG_GANG_GET_GOLD_RESP] = HandleGetGangGlod;

        //兑换返回
        _handles[(int)GAME_OPCODE.SMSG_ACTIVITY_EXCHANGE_SCORE_SUBMMIT_RESP] = HandleGetExchangScoreSubResp;

        // 诛邪塔
        _handles[(int)GAME_OPCODE.SMSG_ENTER_MULTIPLE_TOWER_RESP] = HandleEnterTower;
        _handles[(int)GAME_OPCODE.SMSG_TEAM_CAN_ENTER_MUL_TOWER] = HandleTeamEnterMulTower;

        _handles[(int)GAME_OPCODE.SMSG_PLAYER_GET_NEW_ITEM] = HandleGetNewItem;

        _handles[(int)GAME_OPCODE.SMSG_ACHIEVEMENT_ONE_UPDATE] = HandleAchievementOneUpdate;
        _handles[(int)GAME_OPCODE.SMSG_ACHIEVEMENT_FINISHED_RESP] = HandleAchievementFinishedResp;
        _handles[(int)GAME_OPCODE.SMSG_ACHIEVEMENT_REWARD_RESP] = HandleAchievementRewardResp;
        _handles[(int)GAME_OPCODE.SMSG_EXP_UPGRADE_LEVEL_RESP] = HandlePlayerExpUpgradeLevelResp;
        _handles[(int)GAME_OPCODE.SMSG_MAP_QUEST_TARGET] = HandleMapQuestTarget;

        _handles[(int)GAME_OPCODE.SMSG_GET_WORLD_BOSS_INFO_RESP] = HandleWorldBossResp;

        _handles[(int)GAME_OPCODE.SMSG_NOTIFY_SECRET_REWARD_TIMES] = HandleSecretTimesResp;
        _handles[(int)GAME_OPCODE.SMSG_GET_DAILY_MAX_NUM] = HandleDailayMaxTimesResp; 

        // The rename reply shows a result message for the requester. The rename result updates the
        // name on the hero and on any spawned unit with that guid.
        _handles[(int)GAME_OPCODE.SMSG_CHARACTER_RENAME_RESPON] = HandleChangeNameResp;
        _handles[(int)GAME_OPCODE.SMSG_CHARACTER_RENAME_RESULT] = HandleChangeNameResult;
    }

    /// <summary>
    /// Reward toast for a single new item. The fields arrive in the order: currency flag, id,
    /// count. When the flag is set, the id is cast to `CurrencyType` and shown as money; otherwise
    /// it is treated as an item template id.
    /// </summary>
    public void HandleGetNewItem(NetPacket recvPacket)
    {
        bool isMoney;
        recvPacket.Read(out isMoney);
        uint id;
        recvPacket.Read(out id);
        uint num;
        recvPacket.Read(out num);

        List<UIItemData> reward = new List<UIItemData>();
        if (isMoney)
            reward.Add(Item.CreateGameItemDataMoney((CurrencyType)id, num));
        else
        {
            reward.Add(Item.CreateGameItemData(id, num));
        }
        // The reward list always has exactly one entry here.
        HintUILayer.Instance.PopMsgBox(reward);
    }

    /// <summary>
    /// Request with no payload. The server answers on `SMSG_GANG_GET_GOLD_RESP`, handled by
    /// `HandleGetGangGlod`.
    /// </summary>
    public void SendGetGangGlod()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_GANG_GET_GOLD);
        SendPacket(packet);
    }

    /// <summary>
    /// State 0 shows the success text and raises `GANG_MANOR_GET_GOLD` so listening UI can refresh.
    /// Any other state only shows the failure text.
    /// </summary>
    public void HandleGetGangGlod(NetPacket recvPacket)
    {
        uint state;
        recvPacket.Read(out state);
        switch (state)
        {
            case 0:
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetCommomState(StateName.eReceiveSuccess), true);
                MPEventManager.Instance.AddNewEvent(MPETypes.GANG_MANOR_GET_GOLD);

            }
                break;
            default:

            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetCommomState(StateName.eReceiveFailed), true);
            }
                break;
        }
    }

    /// <summary>
    /// Only result 500 has an effect: a message and a `JIFEN_RANKINGLIST_UPDATE_LIST` event. Every
    /// other result is ignored.
    /// </summary>
    public void HandleGetExchangScoreSubResp(NetPacket recvPacket)
    {
        uint result;
        recvPacket.Read(out result);
        if (result == 500)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000393), true);
            MPEventManager.Instance.AddNewEvent(MPETypes.JIFEN_RANKINGLIST_UPDATE_LIST);
        }
    }

    void HandleGangBossClearRank(NetPacket recvPacket)
    {
        gangClearRank.LoadPlayerByPacket(recvPacket);
    }

    /// <summary>
    /// The single field is a string-table id, looked up and shown as a hint box.
    /// </summary>
    void HandleInstanceMessage(NetPacket packet)
    {
        uint id;
        packet.Read(out id);
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(id), true);
    }
    /// <summary>
    /// The result field is read only to move past it. The event carries `tips` and then `data` in
    /// `Params`, in that order, so listeners index them as 0 and 1.
    /// </summary>
    void HandleHintResp(NetPacket recvPacket)
    {
        uint result = 0;
        uint tips;
        uint data;
        recvPacket.Read(out result);
        recvPacket.Read(out tips);
        recvPacket.Read(out data);


        MPEventArgs arg = new MPEventArgs();
        arg.Type = MPETypes.SPELLFORM_EQUIP;
        arg.Params.Add(tips);
        arg.Params.Add(data);
        
        MPEventManager.Instance.AddNewEvent(arg);

        return;
    }
    /// <summary>
    /// Filled by `HandleBlessInfoResp`: `blessnum` and `poolmoney` come straight from the packet.
    /// </summary>
    public uint blessnum;
    public uint poolmoney;
    /// <summary>
    /// Set true by `HandleInstanceSecRewResp` on a successful rift reward. Nothing in this class
    /// sets it back to false.
    /// </summary>
    public bool m_InstanceSecGetReward = false;
    /// <summary>
    /// These three are filled by `HandleEpicInfoResp` after the chapter states.
    /// </summary>
    public uint instanceRewardNum = 0u;
    public uint currChallProgress = 0u;
    public uint nextChallProgress = 0u;

    #region Get Rank for Ranking List View
    /// <summary>
    /// The type field decides which hero field the next value is read into: the arena rank goes to
    /// `asyncRank` and the smash rank to `smashRank`. For any other type the remaining bytes are
    /// left unread.
    /// </summary>
    private void HandleGetRank(NetPacket recvPacket)
    {
        uint type;
        recvPacket.Read(out type);
        if (type == (uint)TYPE_OF_GETRANK.RANK_ARENA) // 竞技场战力排名
        {
            recvPacket.Read(out Hero.MyHero.asyncRank);
            Debuger.Log("HandleGetRank:" + Hero.MyHero.asyncRank);
        }
        else if (type == (uint)TYPE_OF_GETRANK.RANK_SMASH) // 砸金蛋战力排名
        {
            recvPacket.Read(out Hero.MyHero.smashRank);
        }
    }
    #endregion

    #region Treasure
    /// <summary>
    /// Rebuilds both treasure exchange caches from scratch and recomputes their red-point flags.
    /// Each treasure is filed by how many kinds of cost it has: required item count plus the number
    /// of nonzero currency costs. Above 1 it goes to the multi cache, otherwise to the single
    /// cache. Example: one required item and a silver cost gives 1 + 1 = 2, so multi; a gold cost
    /// alone gives 0 + 1 = 1, so single.
    /// </summary>
    void HandleTreasureGetListResp(NetPacket recvPacket)
    {
        ServerDataCache.Instance.one_treasureCache.Clear();
        ServerDataCache.Instance.mul_treasureCache.Clear();
        uint treasureCount = 0;
        recvPacket.Read(out treasureCount);
        for (int i = 0; i < treasureCount; i++)
        {
            Treasure treasure = new Treasure();
            treasure.PacketTo(recvPacket);
            // `n` counts how many of the four currency requirements are nonzero, from 0 to 4.
            int n = 0;
            if (treasure.m_unRequireGold != 0)
            {
                n = n + 1;
            }
            if (treasure.m_unRequireBindGold != 0)
            {
                n = n + 1;
            }
            if (treasure.m_unRequireGoldStock != 0)
            {
                n = n + 1;
            }
            if (treasure.m_unRequireSilver != 0)
            {
                n = n + 1;
            }
            if (treasure.m_unRequireItemCount + n > 1)
            {
                ServerDataCache.Instance.mul_treasureCache.Add(treasure);
            }
            else
            {
                ServerDataCache.Instance.one_treasureCache.Add(treasure);
            }
        }


        // The local flag mirrors the cache flag, so the cache flag is set to false only when no
        // treasure in the list qualified. A treasure qualifies when its exchange limit is 0, read
        // here as no limit, or when the limit minus the times already used is above 0. Example:
        // limit 5 and used 5 gives 0, so no red point.
        Boolean isRedPoint = false;
        //一键兑换
        for (int i = 0; i < ServerDataCache.Instance.mul_treasureCache.Count; i++)
        {
            Treasure treasure = ServerDataCache.Instance.mul_treasureCache[i] as Treasure;
            if (treasure != null)
            {
                if (treasure.m_unChangeTimesLimit > 0)
                {
                    if (treasure.m_unChangeTimesLimit - treasure.m_unChangeTimes > 0)
                    {
                        isRedPoint = true;
                        ServerDataCache.Instance.isMul_treasureCache_RedPoint = true;
                        break;
                    }
                }
                else
                {
                    isRedPoint = true;
                    ServerDataCache.Instance.isMul_treasureCache_RedPoint = true;
                    break;
                }
            }
        }
        if (!isRedPoint)
        {
            ServerDataCache.Instance.isMul_treasureCache_RedPoint = false;
        }

        //单次兑换
        isRedPoint = false;
        // The same qualifying test as above, now applied to the single-cost list to set its own
        // flag.
        for (int i = 0; i < ServerDataCache.Instance.one_treasureCache.Count; i++)
        {
            Treasure treasure = ServerDataCache.Instance.one_treasureCache[i] as Treasure;
            if (treasure != null)
            {
                if (treasure.m_unChangeTimesLimit > 0)
                {
                    if (treasure.m_unChangeTimesLimit - treasure.m_unChangeTimes > 0)
                    {
                        isRedPoint = true;
                        ServerDataCache.Instance.isOne_treasureCache_RedPoint = true;
                        break;
                    }
                }
                else
                {
                    isRedPoint = true;
                    ServerDataCache.Instance.isOne_treasureCache_RedPoint = true;
                    break;
                }
            }
        }
        if (!isRedPoint)
        {
            ServerDataCache.Instance.isOne_treasureCache_RedPoint = false;
        }

        // Both events fire after both flags are final, so red-point listeners see the updated
        // values.
        MPEventManager.Instance.AddNewEvent(MPETypes.ACTIIVITY_RED);

        MPEventManager.Instance.AddNewEvent(MPETypes.GET_TREASURE_SUCC);
    }

    /// <summary>
    /// Result 1, 2, 4 and 0 each show their own string, and 3 opens the full-bag flow through
    /// `Form.GotoFullBag`. Any other result shows nothing.
    /// </summary>
    void HandleTreasureChangeResp(NetPacket recvPacket)
    {
        uint result = 0;
        recvPacket.Read(out result);
        if (result == 1)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000206), true);
        }
        else
        {
            if (result == 2)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000525), true);
            }
            else if (result == 3)
            {
                Form.GotoFullBag();
            }
            else if (result == 4)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40013), true);
            }
            else if (result == 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000599), true);
            }
        }
    }
    #endregion

    #region PACKET STAT
    /// <summary>
    /// Per-opcode byte counters, summing `Content.Length`. `SendPacket` adds to the send side; the
    /// heartbeat pings are not counted because they go straight to the socket. `HandlePacket` adds
    /// to the receive side only for a packet dispatched immediately. Packets replayed from the wait
    /// queue and packets passed to the base class are not counted.
    /// </summary>
    public Dictionary<ushort, ulong> m_sendpacketDir = new Dictionary<ushort, ulong>();
    public Dictionary<ushort, ulong> m_recvpacketDir = new Dictionary<ushort, ulong>();
    /// <summary>
    /// Debug dump into chat. Each dictionary is copied into a list, sorted by byte total in
    /// descending order, and printed after a header line. The counter is incremented before the
    /// check against 10, so at most ten entries per direction appear. With 12 opcodes recorded, the
    /// two smallest are left out.
    /// </summary>
    public void ShowPacketDir()
    {
        // Sorting a copy leaves the live dictionaries untouched while new packets keep updating
        // them.
        List<KeyValuePair<ushort, ulong>> keylist = new List<KeyValuePair<ushort, ulong>>(m_sendpacketDir);
        keylist.Sort((KeyValuePair<ushort, ulong> s1, KeyValuePair<ushort, ulong> s2) =>
        {
            return s2.Value.CompareTo(s1.Value);
        });
        m_ChatSocialHandler.ShowChatMessage((byte)CHAT_TYPE.CHAT_MSG_SUCC_NOTIFY, string.Empty, MyHero.Guid, "send begin--------------", 0, 0, null ,0);
        int count = 0;
        foreach (KeyValuePair<ushort, ulong> kvpair in keylist)
        {
            count++;
            if (count > 10)
                break;
            m_ChatSocialHandler.ShowChatMessage((byte)CHAT_TYPE.CHAT_MSG_SUCC_NOTIFY, string.Empty, MyHero.Guid, "opcode:" + kvpair.Key + "length:" + kvpair.Value, 0, 0, null, 0);
        }

        List<KeyValuePair<ushort, ulong>> keylist1 = new List<KeyValuePair<ushort, ulong>>(m_recvpacketDir);
        keylist1.Sort((KeyValuePair<ushort, ulong> s1, KeyValuePair<ushort, ulong> s2) =>
        {
            return s2.Value.CompareTo(s1.Value);
        });

        m_ChatSocialHandler.ShowChatMessage((byte)CHAT_TYPE.CHAT_MSG_SUCC_NOTIFY, string.Empty, MyHero.Guid, "recv begin--------------", 0, 0, null, 0);
        count = 0;
        foreach (KeyValuePair<ushort, ulong> kvpair1 in keylist1)
        {
            count++;
            if (count > 10)
                break;
            m_ChatSocialHandler.ShowChatMessage((byte)CHAT_TYPE.CHAT_MSG_SUCC_NOTIFY, string.Empty, MyHero.Guid, "opcode:" + kvpair1.Key + "length:" + kvpair1.Value, 0, 0, null ,0);
        }
    }
    #endregion

    #endregion

    #endregion

    #region Send Packet

    /// <summary>
    /// Single send path for requests. It drops packets while reconnecting, stamps sequence ids,
    /// records byte statistics and hands the packet to the socket. Statistics are recorded before
    /// the socket null check, so a packet is counted even when `m_ClientSocket` is null.
    /// </summary>
    public override void SendPacket(NetPacket packet)
    {
        // The packet is returned to the pool here because it will not reach a socket.
        if (!IsConnectionOk())
        {
            Debuger.Log("do not send pack when retry connect");
            NetPacket.FreeNetPacket(packet);
            return;
        }
            
        // These opcodes are sent without a sequence stamp and do not advance `m_packetId`: pings,
        // hello, account login, a few quest and script messages, dialogue and combat data. Every
        // other opcode consumes one id.
        if (packet.OpCode != (ushort)GAME_OPCODE.MSG_PING_SERVER &&
            packet.OpCode != (ushort)GAME_OPCODE.CMSG_PLAYER_SYNCED &&
            packet.OpCode != (ushort)GAME_OPCODE.CMSG_ACCOUNT_LOGIN_GS &&
            packet.OpCode != (ushort)GAME_OPCODE.CMSG_QUEST_SP_EXECUTE &&
            packet.OpCode != (ushort)GAME_OPCODE.CMSG_QUEST_READ_SYNC &&
            packet.OpCode != (ushort)GAME_OPCODE.CMSG_PING &&
            packet.OpCode != (ushort)GAME_OPCODE.CMSG_MAP_PING &&
            packet.OpCode != (ushort)GAME_OPCODE.CMSG_HELLO_SERVER && 
            packet.OpCode != (ushort)GAME_OPCODE.CMSG_CREATURE_SCRIPT_END &&
            packet.OpCode != (ushort)GAME_OPCODE.MSG_SEND_ORIGINAL_DAILAGUE&&
            packet.OpCode != (ushort)GAME_OPCODE.CMSG_COMBAT_DATA)
        {
            // The stamp uses the current value before the increment. After a reset, the first
            // stamped packet therefore carries 0 and the next carries 1.
            packet.Verify(m_packetId);
            ++m_packetId;
        }

        // A zero entry is created on first sight of an opcode because the dictionary indexer in
        // the `+=` below would throw `KeyNotFoundException` for a missing key.
        if (!m_sendpacketDir.ContainsKey(packet.OpCode))
        {
            m_sendpacketDir.Add(packet.OpCode, 0);
        }
        m_sendpacketDir[packet.OpCode] += (ulong)packet.Content.Length;
        
        if (m_ClientSocket != null)
        {
            m_ClientSocket.SendPacket(packet);
        }
    }

    /// <summary>
    /// Both pings go straight to the socket, bypassing SendPacket, so they skip the connection
    /// check, the sequence id and the statistics. MSG_PING_SERVER carries Time.time, while CMSG_PING
    /// carries realtimeSinceStartup, which HandlePong compares against.
    /// </summary>
    public override void UpdateHeartPing()
    {
        NetPacket pack = NetPacket.CreateNetPacket(GAME_OPCODE.MSG_PING_SERVER);
        pack.Write(Time.time);
        GetClientSocket().SendPacket(pack);
        
        SendPing();
    }

    /// <summary>
    /// Reserves 256 bytes and writes the realtime stamp. `HandlePong` subtracts that stamp from the
    /// current realtime to get the round-trip time.
    /// </summary>
    public void SendPing()
    {
        float time = Time.realtimeSinceStartup;
        NetPacket pack = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_PING);
        pack.InitMemory(256);
        pack.Write(time);
        GetClientSocket().SendPacket(pack);
    }

    #endregion

    #region Account Connection

    /// <summary>
    /// Reconnects to the address and port the base class stored from the last `OpenSession` call.
    /// </summary>
    public void ReOpenSession()
    {
        OpenSession(m_address, m_port);
    }
    public override void OpenSession(string address, int port)
    {
        base.OpenSession(address, port);
    }
    /// <summary>
    /// Runs when the base class starts a reconnect. It marks the hero as out of the game, lets the
    /// hero controller react to the disconnect, and disables every non-null controller in
    /// `AppGame.m_Dir` so those components stop running until the session is restored.
    /// `IsEnterGame` is written before the null check that guards the rest of the block.
    /// </summary>
    protected override void BeginReConnetion()
    {
        base.BeginReConnetion();
        Hero.MyHero.IsEnterGame = false;
        if (Hero.MyHero != null && Hero.MyHero.Controller != null)
        {
            Hero.MyHero.Controller.OnDisconnect();

            // The dictionary's struct enumerator is driven by hand, which is why it is disposed
            // explicitly after the loop.
            Dictionary<ulong,LocatableController>.Enumerator itor = AppGame.Instance.m_Dir.GetEnumerator();

            while(itor.MoveNext())
            {
                if(itor.Current.Value != null)
                {
                    itor.Current.Value.enabled = false;
                }
            }
            itor.Dispose();

          
        }
    }
    /// <summary>
    /// Reconnect outcome. On success, a hero with `Guid` 0 (no character selected yet) only gets
    /// the waiting forms cleared. A hero with a character gets the map grid reconfigured, the
    /// character-login waiting UI shown, its team quit and the UI cleared back to the main form. In
    /// both success cases the retry counters are reset. On failure, a modal box is pushed whose OK
    /// button runs `ExitGame`.
    /// </summary>
    protected override void EndReConnection(bool isSuccess)
    {
        if (isSuccess)
        {
            if (Hero.MyHero.Guid == 0)
            {
                WaitingUILayer.Instance.ClearAllForms();
            }
            else
            {
                MapCellManager.Instance.Config(Hero.MyHero.mapInfo);
                WaitingUILayer.Instance.ShowLoginCharacter();
                // `Instance` resolves through `Hero.MyHero`, so this quits the team through the
                // current hero's session.
                Instance.m_TeamHandler.QuiteTeam();
                MainUILayer.Instance.ClearFormUntilMain();
            }
            CleanReConntectionState();
        }
        else
        {
            // Failure path: the waiting layer is cleared first so the pushed message box is the
            // only form left on it.
            WaitingUILayer.Instance.ClearAllForms();
            MessageBox box = MessageManager.Instance.CreateMsgBox(DataManager.GetStringLangById(400000649), DataManager.GetCommandName(CommandName.eOK), new Response(ExitGame), false);
            WaitingUILayer.Instance.PushForm(box);

        }
    }
    /// <summary>
    /// Zeroes the three retry counters held by the base class. `ExitGame` calls this as well, so
    /// leaving the game also abandons any reconnect in progress.
    /// </summary>
    protected override void CleanReConntectionState()
    {
        m_nReconnection = 0;
        m_ReconnectionTime = 0;
        m_ReconnectionCount = 0;
    }
    /// <summary>
    /// The sequence id is reset before the base shutdown, so a later login restarts stamping at 0.
    /// The cross flag on the hero is cleared only when this is the cross session. `IsEnterGame` is
    /// cleared for the current hero either way.
    /// </summary>
    public override void StopSession()
    {
        m_packetId = 0;
        base.StopSession();

        m_overHeadType = ServerOverHeadType.None_Type;
        if (m_isCrossSession)
        {
            Hero.MyHero.m_bCross = false;
        }
        Hero.MyHero.IsEnterGame = false;
    }
    /// <summary>
    /// Only errCode 0 continues to a login request. A cross session resets the sequence id itself
    /// and logs in with the stored cross token. A normal session calls `SendLoginGS`, which resets
    /// the id and sends the ping, hello and login packets.
    /// </summary>
    public override void OnConnect(int errCode)
    {
        base.OnConnect(errCode);

        if (errCode == 0)
        {
            if (m_isCrossSession)
            {
                m_packetId = 0;
                m_crossHandler.SendLoginCross(m_crossHandler.m_crossToken);
            }
            else
            {
                SendLoginGS();
            }
        }
    }

    /// <summary>
    /// Ignored entirely when this session does not belong to the current hero. Error code 9999
    /// stops the session and retries with 2 as the argument. In the login scene, both sessions are
    /// stopped and the login panel is shown. Otherwise the base class handles it, receiving 9998
    /// instead of the real code when this is a cross session.
    /// </summary>
    public override void OnDisconnect(int errCode)
    {
        Debuger.Log("GameSession OnDisconnect:"+errCode);
        if (Hero.MyHero != MyHero)
        {
            return;
        }
        if (errCode == 9999)
        {
            StopSession();
            RetryConnection(2);
        }
        else
        {
            // The active scene's name is compared with "LoginScene".
            if (SceneManager.GetActiveScene().name == "LoginScene")
            {
                Hero.MyHero.GameServerSession.StopSession();
                Hero.MyHero.GlobalServerSession.StopSession();
                MainUILayer.Instance.SwitchForm("Login_Panel");
                return;
            }
            if (m_isCrossSession)
                base.OnDisconnect(9998);
            else
                base.OnDisconnect(errCode);
        }
    }

    private void OnReturnLoginScene(MessageBox messageBox)
    {
        AppGame.Instance.m_UnityPlugin.DoLogout(false);
    }

    /// <summary>
    /// Lifts the block, which records `SessionBlockTime` through the setter, then runs every queued
    /// packet through its table entry in arrival order. Only packets that had a table entry were
    /// queued, so each lookup finds a delegate. The time spent replaying is logged, and the queue
    /// is emptied last.
    /// </summary>
    public void ExecuteWaitingPacket()
    {
        bSessionBlock = false;
        float time = Time.realtimeSinceStartup;
        for (int i = 0; i < waitingPacketList.Count; i++ )
        {
            _handles[waitingPacketList[i].OpCode](waitingPacketList[i]);
        }

        Debug.Log("Exectuate WaitingPacket "+(Time.realtimeSinceStartup - time));
        // The start stamp is zeroed only after the replay has finished.
        sessionBlockTime = 0;

        waitingPacketList.Clear();
    }

    /// <summary>
    /// Packets received while `bSessionBlock` was true. `HandlePacket` only adds packets whose
    /// opcode has a table entry.
    /// </summary>
    private List<NetPacket> waitingPacketList = new List<NetPacket>();
    /// <summary>
    /// Packets with a table entry either wait in the queue (while blocked) or, once unblocked, run
    /// after any leftovers in the queue so arrival order is kept. Example: A and B arrive while
    /// blocked, then blocking is cleared without `ExecuteWaitingPacket`; when C arrives, A and B
    /// run first and then C. Packets without an entry go to the base class and are freed at once,
    /// even while blocked.
    /// </summary>
    public override void HandlePacket(NetPacket packet)
    {
        if (packet.OpCode < 3000 && _handles[packet.OpCode] != null)
        {
            // Queued packets are not freed here because they have to stay intact until they are
            // replayed.
            if (bSessionBlock)
            {
                waitingPacketList.Add(packet);
            }else
            {
                // Replayed packets are freed right after their handler runs.
                for (int i = 0; i < waitingPacketList.Count; i++ )
                {
                    _handles[waitingPacketList[i].OpCode](waitingPacketList[i]);
                    NetPacket.FreeNetPacket(waitingPacketList[i]);
                }
                waitingPacketList.Clear();
                if (!m_recvpacketDir.ContainsKey(packet.OpCode))
                {
                    m_recvpacketDir.Add(packet.OpCode, 0);
                }
                m_recvpacketDir[packet.OpCode] += (ulong)packet.Content.Length;

                _handles[packet.OpCode](packet);
                NetPacket.FreeNetPacket(packet);
            }
        }
        else
        {
            base.HandlePacket(packet);

            NetPacket.FreeNetPacket(packet);
        }
        // Every received packet resets the idle timer, queued ones included, so
        // `m_SessionBreakTime` measures time since the last packet of any kind.
        m_SessionBreakTime = 0f;
    }
    #endregion

    #region Ohter Packet Handler

    /// <summary>
    /// Adds the real frame delta to the idle timer each update. `HandlePacket` resets it to zero.
    /// </summary>
    public override void Update()
    {
        base.Update();
        m_SessionBreakTime += AppGame.Instance.realDeltaTime;
    }
    private float m_SessionBreakTime = 0f;


    /// <summary>
    /// `CMSG_HELLO_SERVER` is on `SendPacket`'s exclusion list, so it carries no sequence stamp.
    /// Incoming `SMSG_HELLO_CLIENT` is handled by `HandleHelloClient`.
    /// </summary>
    public void SendHelloServer()
    {
        NetPacket pack = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_HELLO_SERVER);
        SendPacket(pack);
    }

    /// <summary>
    /// Read order: outer IP string, outer port, server time, time zone. The server time goes to
    /// this session's hero and the time zone to `Hero.MyHero`.
    /// </summary>
    public void HandleHelloClient(NetPacket recvPacket)
    {
        loginMessage = " hello ";
        recvPacket.Read(out m_myOuterIp);
        recvPacket.Read(out m_myOuterPort);

        uint time = 0;
        recvPacket.Read(out time);
        MyHero.GameServerTime = time;

        recvPacket.Read(out Hero.MyHero.GameServerTimeZone);
    }

    /// <summary>
    /// Acts on the kick reason. 108 stops the game session and shows a box whose OK runs
    /// `ExitGame`. 111 shows a hint, calls `AppGame.OnDestroy` and loads the login scene. 109 and
    /// 31 stop both sessions and load the login scene, and 109 also shows a hint. 39 only marks
    /// `m_overHeadType` as `Game_Type` and shows a hint, leaving the session running. Other reasons
    /// are ignored.
    /// </summary>
    public void HandleKicked(NetPacket recvPacket)
    {
        uint reason;
        recvPacket.Read(out reason);

        switch (reason)
        {
            case 108:
                {

                    // The box created here is pushed onto the waiting layer.
                    Hero.MyHero.GameServerSession.StopSession();
                    MessageBox box = MessageManager.Instance.CreateMsgBox(
                        DataManager.GetStringLangById(400000652), 
                        DataManager.GetCommandName(CommandName.eOK),
                        new Response(ExitGame), false);
                    WaitingUILayer.Instance.PushForm(box);
                }
                break;
            // Unlike 108, this reason calls `AppGame.OnDestroy` before loading the login scene and
            // stops neither session here.
            case 111:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000652), true);

                    AppGame.Instance.OnDestroy();
                    AppGame.Instance.EnterLoginScene();
                }
                break;

            case 109:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000649), true);
                    Hero.MyHero.GlobalServerSession.StopSession();
                    Hero.MyHero.GameServerSession.StopSession();
                    AppGame.Instance.EnterLoginScene();
                }
                break;

            // The only reason that keeps the connection; it just records the overhead state for
            // later checks.
            case 39:
                {
                    m_overHeadType = ServerOverHeadType.Game_Type;
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000653), true);
                }
                break;
            case 31:
                {
                    Hero.MyHero.GlobalServerSession.StopSession();
                    Hero.MyHero.GameServerSession.StopSession();
                    AppGame.Instance.EnterLoginScene();
                }
                break;
        }
    }

    /// <summary>
    /// Request with no payload, sent through `SendPacket` and so stamped with a sequence id.
    /// </summary>
    public void SendOrderCheck()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_ORDER_CHECK);
        SendPacket(packet);
    }
    /// <summary>
    /// Has no body, so calling it sends nothing.
    /// </summary>
    public void SendAccountRegister(string username, string password)
    {
    }
    /// <summary>
    /// Login sequence. The sequence id is reset, then the two heartbeat pings go out, then hello,
    /// then the login packet. All of these are unstamped, so the first stamped request after login
    /// carries id 0.
    /// </summary>
    public void SendLoginGS()
    {
        Debuger.Log("SendLoginGS:");
        m_packetId = 0;
        UpdateHeartPing();          // TimeSynch with server
        SendHelloServer();
        loginMessage = string.Empty; 
        NetPacket pack = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_ACCOUNT_LOGIN_GS);
        CG_LoginGS tversion = new CG_LoginGS();
        tversion.username = MyHero.username;
        tversion.password = MyHero.password;
        tversion.accountID = MyHero.accountId;
        tversion.gsLoginId = GsLoginId;
        // Marks the login as a reconnection whenever the hero already holds a character guid.
        // `HandleLoginGSResp` then takes the reselect branch for GM accounts.
        tversion.isReconnection = MyHero.Guid != 0;
        tversion.dllVersion = AppGame.Instance.dllVersion;
        tversion.StructToPacket(pack);
        // The force flag is appended after the login struct only when forced, so the packet is one
        // bool longer in that case.
        if (AppGame.Instance.forceLogin)
            pack.Write(true);
        SendPacket(pack);
    }
    public void SendLogoutGS()
    {
        NetPacket pack = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_ACCOUNT_LOGOUT_GS);
        SendPacket(pack);
    }
    public void HandleAccountRegisterRsp(NetPacket recvPacket)
    {
    }
    /// <summary>
    /// Closes the pending-login form before parsing, whatever the result. Every reply carries a
    /// result code and a second flag (`accIsGm`); code 100 also carries an auto-login flag. Codes
    /// 113 and 120 return to the login scene. Codes 102, 111 and 108 show an OK box. Code 101 shows
    /// a box whose OK restarts the app. Any other code does nothing.
    /// </summary>
    public void HandleLoginGSResp(NetPacket recvPacket)
    {
        Form.SafeClose(FormType.FORM_TYPE_LOGIN_PENDING);

        uint code;
        recvPacket.Read(out code);
        bool accIsGm;
        recvPacket.Read(out accIsGm);

        loginMessage = loginMessage + " " + accIsGm;
        switch (code)
        {
            case 100:
                {
                    loginMessage += "  Ls";
                    bool autoLogin = false;
                    recvPacket.Read(out autoLogin);
                    // With the flag false, or with no character guid yet, the client asks for the
                    // character list. Otherwise it either reselects the known character straight
                    // away (auto-login) or records `Auto_Login` in `m_overHeadType` for later
                    // handling.
                    if (!accIsGm || MyHero.Guid == 0)
                    {
                        loginMessage += "  Get List";
                        m_CharacterHandler.SendReqListCharacter();
                    }
                    else
                    {
                        if (autoLogin)
                        {
                            m_CharacterHandler.SendSelectCharacter(MyHero.Guid, true);
                        }
                        else
                        {
                            m_overHeadType = ServerOverHeadType.Auto_Login;
                        }
                        
                        loginMessage += "  GI = 1";
                    }


                    // After any code-100 reply, the global session is stopped and the cross-server
                    // link is dropped. This runs after the character request has been sent.
                    MyHero.GlobalServerSession.StopSession();
                    MyHero.DisConnectCrossServer();
                }
                break;
            // Codes 113 and 120 unwind the same way: both sessions stop and the login scene loads.
            case 113:
                {
                    loginMessage += "  Le";
                    Debuger.Log("LOGIN_ERROR: by test");
                    Hero.MyHero.GlobalServerSession.StopSession();
                    Hero.MyHero.GameServerSession.StopSession();
                    AppGame.Instance.EnterLoginScene();
                }
                break;
            case 120:
                {
                    loginMessage += "  Le";
                    Debuger.Log("LOGIN_ERROR_RECONNECT: by test");
                    Hero.MyHero.GlobalServerSession.StopSession();
                    Hero.MyHero.GameServerSession.StopSession();
                    AppGame.Instance.EnterLoginScene();
                }
                break;
            case 102:
                {
                    MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000654), DataManager.GetCommandName(CommandName.eOK), null);
                }
                break;
            case 111:
                {
                    MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000655), DataManager.GetCommandName(CommandName.eOK), null);
                }
                break;
            case 108:
                {
                    MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000656), DataManager.GetCommandName(CommandName.eOK), null);
                }
                break;
            // Clears the waiting layer, then pushes the box on the main layer. Its OK runs
            // `RestartGame`.
            case 101:
                {
                    WaitingUILayer.Instance.ClearAllForms();
                    MessageBox messageBox = MessageManager.Instance.CreateMsgBox(DataManager.GetStringLangById(98343002), DataManager.GetCommandName(CommandName.eOK), new Response(RestartGame), false);
                    MainUILayer.Instance.PushForm(messageBox);
                }
                break;
        }
    }

    /// <summary>
    /// Message-box callback that asks the Unity plugin to restart the application.
    /// </summary>
    void RestartGame(MessageBox messageBox)
    {
        AppGame.Instance.m_UnityPlugin.RestartApp();
    }

    public void HandleLogoutGSResp(NetPacket recvPacket)
    {
    }

    public void HandleCharacterLeaveMap(NetPacket recvPacket)
    {
        ulong guid;
        recvPacket.Read(out guid);
    }

    public void HandleCharacterEnterMapEnd(NetPacket recvPacket)
    {

    }

    /// <summary>
    /// Sends the guid of the teleporter object. The reply arrives as `SMSG_TELEPORT_REQUEST_RESP`,
    /// handled by `HandleTeleportResponse`.
    /// </summary>
    public void SendTeleport(ulong teleporter)
    {
        NetPacket pack = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_TELEPORT_REQUEST);
        pack.Write(teleporter);
        SendPacket(pack);
    }
    /// <summary>
    /// Only the `instanceGUID` field of the argument is written.
    /// </summary>
    public void SendTeleportSpot(InstanceGUID ins)
    {
        NetPacket pack = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_TELEPORT_SPOT);
        pack.Write(ins.instanceGUID);
        SendPacket(pack);
    }


    /// <summary>
    /// Request with no payload, like `SendTeleportGuaJiTeam` below.
    /// </summary>
    public void SendTeleportGuaJi()
    {
        NetPacket pack = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_TELEPORT_GUAJI_REQUEST);
        SendPacket(pack);
    }

    public void SendTeleportGuaJiTeam()
    {
        NetPacket pack = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_LEAD_TEAM_GUAJI);
        SendPacket(pack);
    }


    //用于显示错误的气泡
    public void HandleBubblingBoxRequest(NetPacket recvPacket)
    {
        // The uint is a string-table id. When the lookup yields null or an empty string, nothing
        // is shown.
        uint guid;
        recvPacket.Read(out guid);
        string errormsg = DataManager.GetStringLangById(guid);
        if (!string.IsNullOrEmpty(errormsg))
        {
            HintUILayer.Instance.PopMsgBox(errormsg, true);
        }
    }

    /// <summary>
    /// Reads the result and the map id, then does nothing if the hero's own controller is not
    /// spawned. Only result 316 puts the controller in `Teleport_Start`; every other result resets
    /// it to `Teleport_None`. Results 317 and 2128 additionally show a hint.
    /// </summary>
    public void HandleTeleportResponse(NetPacket recvPacket)
    {
        uint result;
        recvPacket.Read(out result);
        uint mapId;
        recvPacket.Read(out mapId);
        LocatableController pc = AppGame.Instance.GetGameObject(Hero.MyHero.Guid);
        if (pc == null) 
        { 
            return; 
        }

        if (result == 316) 
        {            
            Hero.MyHero.Controller.TeleportState = PlayerController.ETeleportState.Teleport_Start; 
        }
        else 
        {
            Hero.MyHero.Controller.TeleportState = PlayerController.ETeleportState.Teleport_None;
        }
        switch (result)
        {
            case 317:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000657), true);
                }
                break;

            case 2128:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000070), true);
                }
                break;
        }
    }

    /// <summary>
    /// Moves a spawned player to the server position and turns it by the yaw.
    /// `Quaternion.AngleAxis` takes degrees around world up. Unknown guids are ignored.
    /// </summary>
    public void HandleLocTeleport(NetPacket recvPacket)
    {
        ulong guid;
        recvPacket.Read(out guid);
        Vector3 pos;
        recvPacket.Read(out pos);
        float ryaw;
        recvPacket.Read(out ryaw);
        LocatableController pc = AppGame.Instance.GetGameObject(guid);
        if (pc == null)
        {
            return;
        }
        PlayerController tpc = pc as PlayerController;
        tpc.PositionReal = pos;
        tpc.SetDirection(Quaternion.AngleAxis(ryaw, Vector3.up), true);
    }

    /// <summary>
    /// Shared handler for the seven combat opcodes. The guid of the acting unit is always the first
    /// field; the rest of the layout depends on the opcode. Nothing happens if that unit is not
    /// spawned.
    /// </summary>
    public void HandleObjectCombat(NetPacket recvPacket)
    {
        ulong guid = 0;
        GAME_OPCODE code = (GAME_OPCODE)recvPacket.OpCode;
        recvPacket.Read(out guid);
        LocatableController pc = AppGame.Instance.GetGameObject(guid);
        if (pc == null)
        {
            return;
        }
        UnitController upc = pc as UnitController;
        switch (code)
        {
            // Attack start: reads the target guid and sets it. The unit turns to face the target
            // unless `m_bIsDirUnAltered` is set. Attacking is then enabled and any path move in
            // progress is interrupted.
            case GAME_OPCODE.SMSG_ATTACK_START:
                {
                    ulong target;
                    recvPacket.Read(out target);
                    upc.SetTarget(target);
                    if (!upc.m_bIsDirUnAltered)
                        upc.FaceToTarget(AppGame.Instance.GetGameObject(target));
                    upc.EnableAttack();
                    upc.m_PathMoveComponent.InterruptPathMove(false);
                }
                break;
            case GAME_OPCODE.SMSG_ATTACK_STOP:
                {
                    upc.StopAttack();
                }
                break;
            // Melee hit: eight fields are read into a `CombatLog` in fixed order. Nothing more
            // happens unless both attacker and defender are spawned. Only hits where the hero is
            // attacker or defender are added to the combat log.
            case GAME_OPCODE.SMSG_ATTACK_MELEE_HIT:
                {
                    CombatLog log = new CombatLog();
                    recvPacket.Read(out log.m_attacker);
                    recvPacket.Read(out log.m_defender);
                    recvPacket.Read(out log.m_attackerMama);
                    recvPacket.Read(out log.m_attackResult);
                    recvPacket.Read(out log.m_damage);
                    recvPacket.Read(out log.m_effectId);
                    recvPacket.Read(out log.m_finalHP);
                    recvPacket.Read(out log.m_infoshowDelay);
                    LocatableController defender = AppGame.Instance.GetGameObject(log.m_defender);
                    LocatableController attacker = AppGame.Instance.GetGameObject(log.m_attacker);
                    if (defender == null || attacker == null)
                    {
                        return;
                    }
                    ulong heroGuid = Hero.MyHero.Guid;
                    Debuger.Log("!!!!!!!!!!!!!!!!SMSG_ATTACK_MELEE_HIT!!!!!!!!!!!!!!!");
                    //战斗日志
                    if(log.m_defender == heroGuid || heroGuid == log.m_attacker )
                    {
                        CombatLogMgr.Instance.AddCombatLog(log);
                    }
                }
                break;
            case GAME_OPCODE.SMSG_CHANGE_TARGET:
                {
                    ulong target = 0;
                    recvPacket.Read(out target);
                    upc.SetTarget(target);
                }
                break;
            case GAME_OPCODE.SMSG_ATTACK_SET_IN_COMBAT:
                {
                    upc.SetInCombat(true);
                }
                break;
            // Leaving combat also clears the target by setting guid 0.
            case GAME_OPCODE.SMSG_ATTACK_SET_OUT_COMBAT:
                {
                    upc.SetInCombat(false);
                    upc.SetTarget(0);
                }
                break;
            // Idle flag: reads a bool. Only creature controllers store it, and their 2D icon, when
            // one exists, is rebuilt to reflect the change.
            case GAME_OPCODE.SMSG_ATTACK_SET_IN_IDLE:
                {
                    bool value;
                    recvPacket.Read(out value);
                    CreatureController cpc;
                    cpc = upc as CreatureController;
                    if (cpc != null)
                    {
                        cpc.InIdle = value;
                        UnitIcon icon;
                        icon = UnitIcon2DManager.Instance.GetUnitIcon(cpc._locatable.Guid);
                        if (icon != null)
                        {
                            icon.ConfigUnitIcon();
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Sends the target guid, then the attacker's current world position.
    /// </summary>
    public void SendStartAttack(ulong targetGuid,GameObject attacker)
    {
        NetPacket pack = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_ATTACK_START);
        pack.InitMemory(256);
        pack.Write(targetGuid);
        pack.Write(attacker.transform.position);
        SendPacket(pack);
    }

    public void SendChangeTarget(ulong targetGuid)
    {
        NetPacket pack = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_CHANGE_TARGET);
        pack.InitMemory(256);
        pack.Write(targetGuid);
        SendPacket(pack);
    }

    /// <summary>
    /// Death handler. Read order: dead unit guid, position, killer type, killer guid. `UNIT_DEAD`
    /// is raised before any lookups are checked. If the hero died, a second killer guid replaces
    /// the first, and the later "killed by hero" test uses that value. The dead unit is then
    /// snapped to the server position and its health component dies. Creatures may be knocked back
    /// away from the killer.
    /// </summary>
    void HandleUnitDead(NetPacket recvPacket)
    {
        ulong guid;
        recvPacket.Read(out guid);
        ulong killerguid;
        Vector3 pos;
        recvPacket.Read(out pos);
        int killerType;
        recvPacket.Read(out killerType);
        recvPacket.Read(out killerguid);
        LocatableController pc = AppGame.Instance.GetGameObject(guid);
        LocatableController killer = AppGame.Instance.GetGameObject(killerguid);
        // The event fires even when the dead unit is not spawned on this client.
        MPEventManager.Instance.AddNewEvent(MPETypes.UNIT_DEAD, guid);
        // Hero death: reads the extra killer guid, type and team flag. It then stops auto actions,
        // clears the casting field and zeroes movement. The killer's name is recorded when the
        // killer (found from the first killer guid) is spawned.
        if (Hero.MyHero.Guid == guid)
        {
            recvPacket.Read(out killerguid);
            uint type;
            recvPacket.Read(out type);
            bool isTeam;
            recvPacket.Read(out isTeam);
            if (Hero.MyHero.Controller != null)
            {
                Hero.MyHero.Controller.EndAutoAction();
            }
            //取消Cast状态
            Hero.MyHero.SetI32Value(UNIT_FIELDS.UNIT_FIELD_CASTING, (int)SPELLSTATES.SPELL_NONE);
            Hero.MyHero.Controller.m_MovementComponent.SetMoveDis(Vector3.zero, true);

            if (killer != null)
            {
                Hero.MyHero.killerName = killer._locatable.Name;
            }
        }
        // Kills by the hero: any creature kill adds one to the escort counter `attackTimes`. A
        // kill of a spawned NPC is checked against quest creature targets by template id.
        if (killerguid == Hero.MyHero.Guid)
        {
            if (ObjectDef.IS_TYPE(ObjectDef.GET_TYPE(guid), (uint)TYPEID.TYPEID_CREATURE))
            {
                Hero.MyHero.m_biaojuMan.attackTimes++;
            }
            if (ObjectDef.IS_TYPE(ObjectDef.GET_TYPE(guid), (uint)TYPEID.TYPEID_NPC) && pc != null)
            {
                UnitController upc = pc.GetComponent<UnitController>();
                Creature npc = upc.GetLocatable<Creature>();
                
                Hero.MyHero.CheckQuestCreature(npc.m_templateId);
            }
        }
        // Everything below needs the dead unit's controller.
        if (pc == null)
            return;

        
        // A dying player stops pathfinding and any remote movement before being moved to the
        // server position.
        PlayerController mypc = pc as PlayerController;
        if (mypc != null)
        {
            if (mypc.m_MovementComponent != null)
            {
                mypc.m_MovementComponent.StopFindWay(false);
            }
            if (mypc.m_RemotePlayerComponent != null)
            {
                mypc.m_RemotePlayerComponent.StopMove(true);
            }
        }
        pc.transform.position = pos;

        // Units with a creature prototype whose `deadclientscriptid` is nonzero stop right after
        // `Die`, so they get no knockback.
        HealthComponent health = pc.GetComponent<HealthComponent>();
        if (health != null)
        {
            health.Die();
            CreatureController creaturepc;
            creaturepc = pc as CreatureController;
            if (creaturepc != null)
            {
                CreaturePrototype cr = null;
                CreaturePrototype.mTemplateDir.TryGetValue(creaturepc.GetLocatable<Creature>().m_templateId, out cr);
                if (cr != null && cr.deadclientscriptid != 0)
                {
                    return;
                }
            }
            UnitController upc = pc as UnitController;
             if ( upc )
             {
                // Marks the path move as finished. Knockback then needs a spawned killer.
                upc.m_PathMoveComponent.IsMoveToTargetFinished = true;
                if (killer == null)
                    return;
                if (upc as CreatureController)
                {
                    Creature creature = upc.GetLocatable<Creature>();
                    if (creature != null)
                    {
                        // Creatures with no prototype, or with `CreatureType` 11, get no
                        // knockback.
                        if (creature.m_CreatureProto == null || creature.m_CreatureProto.CreatureType == 11)
                            return;
                    }
                    // Knockback target: 3 units beyond the body along the line from killer to
                    // victim. A ray cast 0.5 above the body for 1.5 units along that line against
                    // `WallLayer` shortens it to the wall hit point, lowered by the same 0.5
                    // offset. Example: killer at (0,0,0) and victim at (2,0,0) gives target
                    // (5,0,0). A wall at x = 3 gives hit (3,0.5,0), so the target becomes (3,0,0).
                    Vector3 dir = pc.transform.position - killer.transform.position;
                    dir.Normalize();
                    Vector3 TargetPosition = pc.transform.position + dir * 3;
                    // Bit mask holding only the layer named "WallLayer", so the ray ignores every
                    // other layer.
                    int MASK = 1 << LayerMask.NameToLayer("WallLayer"); //WallLayer
                    RaycastHit hit;
                    Vector3 rayStartPos = pc.transform.position+new Vector3(0,0.5f,0);
                    if (Physics.Raycast(rayStartPos, dir, out hit, 1.5f, MASK))
                    {
                        TargetPosition = hit.point;
                        TargetPosition.y -= 0.5f;
                    }
                    List<Vector3> testMovePoint = new List<Vector3>();
                    float speed = 10f;
                    testMovePoint.Add(TargetPosition);
                    upc.MoveFightOff(testMovePoint, speed, 0.2f, 4);
                }
             }
        }
    }
    /// <summary>
    /// Formats the lost amount into a string-table message shown as a hint.
    /// </summary>
    void HandleKillReduceMoney(NetPacket recvPacket)
    {
        uint money;
        recvPacket.Read(out money);
        string chatmessage = string.Format(DataManager.GetStringLangById(400000659), money);
        HintUILayer.Instance.PopMsgBox(chatmessage, true);
    }
    /// <summary>
    /// Chooses the kill message. When the killer is the hero, the text names the victim. Otherwise,
    /// in PK or tournament maps one text names the killer, and elsewhere a different text names the
    /// killer. The message is shown as a success-notify chat line.
    /// </summary>
    void HandleKillMsg(NetPacket recvPacket)
    {
        string killer;
        recvPacket.Read(out killer);
        string dier;
        recvPacket.Read(out dier);
        string chatmessage = null;
        if (killer == MyHero.Name)
        {
            chatmessage = string.Format(DataManager.GetStringLangById(400000660), dier);
        }
        else if (MyHero.mapInfo != null && (MyHero.mapInfo.maptype == (int)MapType.MAP_TYPE_PK || MyHero.mapInfo.maptype == (int)MapType.MAP_TYPE_TOURNAMENT))
        {
            chatmessage = string.Format(DataManager.GetStringLangById(520000556), killer);
        }
        else
        {
            chatmessage = string.Format(DataManager.GetStringLangById(400000661), killer);
        }
        m_ChatSocialHandler.ShowChatMessage((byte)CHAT_TYPE.CHAT_MSG_SUCC_NOTIFY, string.Empty, MyHero.Guid, chatmessage, 0, 0, null,0);
    }
    /// <summary>
    /// Read order: guid, position, yaw, hp, mp. Nothing happens if the unit is not spawned or has
    /// no `Unit` locatable. The player is repositioned, `UNIT_REVIVE` is raised, the animation
    /// state lock is released and the idle state entered. For the hero, auto actions also end and
    /// the cast progress bar closes.
    /// </summary>
    void HandlePlayerRevive(NetPacket recvPacket)
    {
        ulong guid;
        recvPacket.Read(out guid);
        Vector3 pos;
        recvPacket.Read(out pos);
        float yaw;
        recvPacket.Read(out yaw);
        int hp;
        recvPacket.Read(out hp);
        int mp;
        recvPacket.Read(out mp);
        LocatableController pc = AppGame.Instance.GetGameObject(guid);
        if (pc == null)
            return;
        Unit locatable = pc.GetLocatable<Unit>();
        if (locatable == null)
        {
            return;
        }
        PlayerController ppc = pc as PlayerController;
        if(ppc != null)
        {
            ppc.ReleaseCombo(0);
        }

        ppc.RotationReal = Quaternion.Euler(0, yaw * 0.017453292f, 0);
        ppc.SetPositionByPos(pos);

        MPEventManager.Instance.AddNewEvent(MPETypes.UNIT_REVIVE, guid);
        ppc.m_AnimationComponent.BlockStateLevel(false);
        ppc.m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_IDLE);
        if (guid == Hero.MyHero.Guid)
        {
            Hero.MyHero.Controller.EndAutoAction();
            HintUILayer.Instance.GetCastbarForm().EndShowProgreesBar(false);
        }
    }

    void HandleUnitStandState(NetPacket recvPacket)
    {
        
    }
    #endregion

    #region Runtime Packet Handler

    /// <summary>
    /// Sends a single uint setting value.
    /// </summary>
    public void SendShieldSetting(uint setting)
    {
        NetPacket pack = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_SHIELD_SETTING);
        pack.Write(setting);
        SendPacket(pack);
    }

    /// <summary>
    /// Sends the mine's guid and whether mining starts (true) or stops.
    /// </summary>
    public void SendMine(ulong objTargetGuid, bool bBegin)
    {
        NetPacket pack = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_PLAYER_MINE);
        pack.Write(objTargetGuid);
        pack.Write(bBegin);
        SendPacket(pack);
    }

    /// <summary>
    /// The duration arrives as a float and is truncated to int. `m_PopHintTimeMax` keeps the
    /// duration, and `m_PopHintTime` becomes an absolute server-time deadline. Example: 30.7 at
    /// server time 1000 gives max 30 and deadline 1030. The event is raised only for a positive
    /// duration.
    /// </summary>
    void HandlePopHintNextTime(NetPacket recvPacket)
    {
        float time;
        recvPacket.Read(out time);
        Hero.MyHero.m_PopHintTime = (int)time;
        Hero.MyHero.m_PopHintTimeMax = Hero.MyHero.m_PopHintTime;
        Hero.MyHero.m_PopHintTime += (int)Hero.MyHero.GameServerTime;
        if (Hero.MyHero.m_PopHintTimeMax > 0)
        {
            MPEventManager.Instance.AddNewEvent(MPETypes.POP_HINT_TIME);
        }
    }

    /// <summary>
    /// Forwards `creatureId` and `state` as event `Params` 0 and 1.
    /// </summary>
    void HandlePopHint(NetPacket recvPacket)
    {
        uint creatureId;
        recvPacket.Read(out creatureId);
        int state;
        recvPacket.Read(out state);
        MPEventArgs arg = new MPEventArgs();
        arg.Type = MPETypes.POP_HINT_CREATURE;
        arg.Params.Add(creatureId);
        arg.Params.Add(state);
        MPEventManager.Instance.AddNewEvent(arg);
    }



    public void HandleBugFeedback(NetPacket recvPacket)
    {
        MPEventManager.Instance.AddNewEvent(MPETypes.FEEDBACK_SUCC);
    }
    /// <summary>
    /// Four counters are read straight into hero fields in this order: killed, target, current
    /// wave, wave count. Then listeners are notified.
    /// </summary>
    public void HandleTowerDefenceCount(NetPacket recvPacket)
    {
        recvPacket.Read(out Hero.MyHero.m_TowerKilledCount);
        recvPacket.Read(out Hero.MyHero.m_TowerTargetCount);
        recvPacket.Read(out Hero.MyHero.m_curTowerWave);
        recvPacket.Read(out Hero.MyHero.m_TowerWaveCount);
        MPEventManager.Instance.AddNewEvent(MPETypes.TOWER_TARGET_COUNT);
        
    }

    /// <summary>
    /// Mining start and finish share this handler. The packet opcode picks the case, then the
    /// player guid and the mine guid are read. The mine is looked up by the low part of its guid,
    /// and the packet is ignored when that mine is not spawned.
    /// </summary>
    public void HandlePlayerMine(NetPacket recvPacket)
    {
        uint result = recvPacket.OpCode;
        ulong heroGuid;
        recvPacket.Read(out heroGuid);
        ulong targetGuid;
        recvPacket.Read(out targetGuid);
        MineController mpc = AppGame.Instance.GetGameObjectComponent<MineController>(ObjectDef.GET_LOW_GUID(targetGuid));
        if (mpc == null)
        {
            return;
        }
        LocatableController pc = AppGame.Instance.GetGameObject(heroGuid);

        AnimationComponent anim = pc.GetComponent<AnimationComponent>();

        // Start: casts spell 7 on the mine through the current hero's spell handler, shows the
        // mining cast bar and locks the mine. Finish: unlocks it. A mine of type 9 is switched off
        // logically; any other type moves to `MINE_FINISHED`. In both cases the player's animation
        // returns to idle.
        switch (result)
        {
            case (uint)GAME_OPCODE.SMSG_PLAYER_MINE:
                {
                    Hero.MyHero.GameServerSession.m_SpellHandler.SendSpellCast(7, (targetGuid), 0, 0, 0, true);
                    HintUILayer.Instance.GetCastbarForm().ShowMineCast(true, targetGuid);
                    mpc.IsLock = true;
                }
                break;
            case (uint)GAME_OPCODE.SMSG_PLAYER_MINE_FINISHED:
                mpc.IsLock = false;
                if (mpc.GetLocatable<Mine>().mineProtoType.mineType == 9)
                {
                    mpc.SetLogicActive(false);
                    anim.EnterState(STATE_ID.ACTION_STATE_IDLE);
                }
                else
                {
                    mpc.SetState(Mine.MINE_STATE.MINE_FINISHED);
                    anim.EnterState(STATE_ID.ACTION_STATE_IDLE);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Negative amounts are shown as positive numbers with the loss text; zero and positive amounts
    /// use the gain text. Example: -50 shows 50 with the loss text. The currency name comes from
    /// the type.
    /// </summary>
    public void HandlePlayerGetMoney(NetPacket recvPacket)
    {
        int type;
        recvPacket.Read(out type);
        int amount;
        recvPacket.Read(out amount);
        string chatinfo = null;
        string msg = DataManager.GetCurrencyTypeName((CurrencyType)type);

        // `amount` is flipped to positive here so the loss text never shows a minus sign.
        if (amount < 0)
        {
            amount = -amount;
            chatinfo = string.Format(DataManager.GetStringLangById(400000662), amount, msg);
        }
        else
            chatinfo = string.Format(DataManager.GetStringLangById(400000663), amount, msg);


        m_ChatSocialHandler.ShowChatMessage((byte)CHAT_TYPE.CHAT_MSG_SUCC_NOTIFY, string.Empty, MyHero.Guid, chatinfo, 0, 0, null, 0);

    }

    public void HandlePlayerGetItem(NetPacket recvPacket)
    {

    }

    public void HandlePlayerModCardTime(NetPacket recvPacket)
    {

    }

    /// <summary>
    /// Opens NPC gossip by sending the object guid. The reply `SMSG_GOSSIP` goes to `HandleGossip`.
    /// </summary>
    public void SendGossipHello(ulong objGUID)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_GOSSIP_HELLO);
        packet.InitMemory(256);
        packet.Write(objGUID);
        SendPacket(packet);
    }

    /// <summary>
    /// The packet is ignored when the menu id is not a known quest. The chat type is NPC_CHAT_LITTLE, or
    /// the value after it when the quest needs an NPC click.
    /// </summary>
    public void HandleGossip(NetPacket recvPacket)
    {
        // The NPC guid arrives as a uint, and only its low part is passed on through
        // `GET_LOW_GUID`.
        uint npcGUID;
        recvPacket.Read(out npcGUID);
        int text_id;
        recvPacket.Read(out text_id);
        int chatMenuId;
        recvPacket.Read(out chatMenuId);

        QuestPrototype qp;
        if (!QuestPrototype.mTemplateList.TryGetValue((uint)chatMenuId, out qp))
        {
            return;
        }

        // The form receives `SendGossipEnd` as its callback, so the dialog can send
        // `CMSG_GOSSIP_END` with whatever object guid, quest id and menu id the form passes back.
        NpcChatForm chatform = MainUILayer.Instance.PushForm("NpcChatForm") as NpcChatForm;
        chatform.SetData((NpcChatForm.NPC_CHAT_TYPE)((uint)NpcChatForm.NPC_CHAT_TYPE.NPC_CHAT_LITTLE + (qp.needClickNpc == 0 ? 0u : 1u)), (uint)text_id, ObjectDef.GET_LOW_GUID(npcGUID), (uint)chatMenuId, SendGossipEnd, true);
    }

    public void SendGossipEnd(ulong objGUID, uint questid, uint chatMenuId)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_GOSSIP_END);
        packet.InitMemory(256);
        packet.Write(objGUID);
        packet.Write(questid);
        packet.Write(chatMenuId);
        SendPacket(packet);
    }

    /// <summary>
    /// `HandleQuickBuyCheckResp` passes 3 or 4 here from its confirmation boxes.
    /// </summary>
    public void SendRuneRevive(uint revivetype)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_RUNE_PLAYER_REVIVE);
        packet.InitMemory(256);
        packet.Write(revivetype);
        SendPacket(packet);
    }

    /// <summary>
    /// The reply `SMSG_QUICK_BUY_ITEM_MONEY_CHECK_RESP` is handled by `HandleQuickBuyCheckResp`.
    /// </summary>
    public void SendQuickBuyCheck(uint moduleId)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_QUICK_BUY_ITEM_MONEY_CHECK);
        packet.InitMemory(256);
        packet.Write(moduleId);
        SendPacket(packet);
    }

    public void SendReleaseSoul()
    {
    }
    public void SendSOS()
    {
    }

    /// <summary>
    /// Read order: guid, amount, rest value, level-up flag, level. The level is always written to
    /// the hero's own level field and broadcast, whatever the guid. A level-up pushes the level-up
    /// form, places its background 200 units up, shows the name and level and plays a sound.
    /// </summary>
    public void HandleGetExp(NetPacket recvPacket)
    {
        int num;
        int addRest_value;
        bool bUpLevel = false;
        uint lvl = 0;
        ulong guid;
        recvPacket.Read(out guid);
        recvPacket.Read(out num);
        recvPacket.Read(out addRest_value);
        recvPacket.Read(out bUpLevel);
        recvPacket.Read(out lvl);
        Hero.MyHero.SetI32Value(UNIT_FIELDS.UNIT_FIELD_LEVEL, (int)lvl);
        Hero.MyHero.BoardCastAttrDataChanged(UNIT_FIELDS.UNIT_FIELD_LEVEL, false);
        if (bUpLevel == true)
        {
            
            LevelUpForm form = HintUILayer.Instance.PushFormOne(FormType.FORM_TYPE_LEVELUP_FORM) as LevelUpForm;
            LevelUpForm.Instance.levelUpBg.transform.localPosition = new Vector3(0f, 200f, 0f);
            LevelUpForm.Instance.ShowLevelUpBox(Hero.MyHero.Name, lvl);
            AudioController.Play("ui_46");
            //切换装备
            if (lvl == 20)
            {
                // Reaching level 20 rechecks every backpack slot for newly usable equipment.
                Hero.MyHero.GetItemStorage().CheckAllNewEquip(GLOBAL_CACHE_BOX.BOX_CHARACTER_BACKPACK_BEGIN, GLOBAL_CACHE_BOX.BOX_CHARACTER_BACKPACK_END);
            }
        }
    }

    public void HandleUpdateObjectStatus(NetPacket recvPacket)
    {
        
    }

    /// <summary>
    /// Switches an object's logic on or off by guid. Unknown guids are ignored.
    /// </summary>
    public void HandleActiveUpdate(NetPacket recvPacket)
    {
        ulong Guid;
        recvPacket.Read(out Guid);
        bool ActiveType;
        recvPacket.Read(out ActiveType);

        LocatableController mpc = AppGame.Instance.GetGameObject(Guid);
        if (mpc == null)
        {
            return;
        }
        
        
        mpc.SetLogicActive(ActiveType);
    }

    /// <summary>
    /// The hero's private value block is parsed by `selfValueMaskObject`, and the handler does
    /// nothing when there is no current hero.
    /// </summary>
    void HandleObjectSelfValueUpdate(NetPacket recvPacket)
    {
        if (Hero.MyHero == null)
            return;
        Hero.MyHero.selfValueMaskObject.LoadUpdateValueFromPacket(recvPacket);
    }
    /// <summary>
    /// The object type comes from the guid itself through `ObjectDef.GET_TYPE`. Only unit kinds are
    /// looked up. Items and unknown types leave `pc` null, so the handler returns without parsing
    /// the rest.
    /// </summary>
    void HandleObjectValueUpdate(NetPacket recvPacket)
    {

        ulong guid;
        recvPacket.Read(out guid);
       uint type = ObjectDef.GET_TYPE(guid);
        LocatableController pc = null;

        if (ObjectDef.IS_KIND_OF(type,(uint)TYPEMASKID.TYPEMASK_UNIT))
        {
            pc = AppGame.Instance.GetGameObjectComponent<LocatableController>(guid);
        }
        else if(ObjectDef.IS_TYPE(type,(uint)TYPEID.TYPEID_ITEM))
        {

        }
        else
        {
            Debuger.Log("Unknown Type[%d]" + type);
        }

        if (pc == null)
            return;
        
        // The remaining payload is the value update, parsed by the object's own locatable.
        pc.GetLocatable<Locatable>().LoadUpdateValueFromPacket(recvPacket);
    }


    public void HandleSOUpdateState(NetPacket recvPacket)
    {

    }




    void HandleMapInstanceKick(NetPacket recvPacket)
    {

    }

    /// <summary>
    /// Instance end. Read order: failure flag, map id, exp, money, spent time, item count, then
    /// fields that depend on the map subtype. The first bool is inverted to get `bSuccess`. Packets
    /// for a session that is not the current hero's stop after clearing the drop list.
    /// </summary>
    void HandleFinishInstance(NetPacket recvPacket)
    {
        bool bSuccess, bSuccessTmp;
        recvPacket.Read(out bSuccessTmp);
        bSuccess = !bSuccessTmp;
        uint mapid;
        recvPacket.Read(out mapid);
        recvPacket.Read(out m_exp);
		uint moeny;
		recvPacket.Read(out moeny);
        recvPacket.Read(out m_spenttime);
        uint m_getItemsCount;
        recvPacket.Read(out m_getItemsCount);

        m_drop_lstReward.Clear();
        if (Hero.MyHero != MyHero)
        {
            return;
        }
        
        // `TryGetValue` sets `mi` to null when the map id is unknown, so the new instance is
        // discarded and every `mi != null` branch below is skipped.
        MapInfo mi = new MapInfo();
        MapInfo.mTemplateList.TryGetValue(mapid, out mi);
        // This subtype shows the clear or fail prompt, and on success also a system chat line with
        // the exp.
        if (mi != null && mi.subType == (uint) MapSubType.MAP_SUBTYPE_TOLTEC)
        {
            if (bSuccess)
            {
                QuestPrompt questbig = QuestPrompt.PopMsgBox();
                if (questbig != null)
                {
                    questbig.PlayerTongGuan();
                }
                string chatinfo = string.Format(DataManager.GetStringLangById(400000885), m_exp);
                Hero.MyHero.GameServerSession.m_ChatSocialHandler.ShowChatMessage((byte)CHAT_TYPE.CHAT_MSG_SYSTEM, string.Empty, Hero.MyHero.Guid, chatinfo, 0, 0, null , 0);
            }
            else
            {
                QuestPrompt questbig = QuestPrompt.PopMsgBox();
                if (questbig != null)
                {
                    questbig.PlayerTongGuanFail();
                }
            }		
        }
        else if (mi != null && mi.subType == (uint)MapSubType.MAP_SUBTYPE_EVILPRETENDVICTORY)
        {
            // This subtype adds gold, hp percent and player count to the packet. Rewards are
            // listed as bind gold, silver, then exp, each only when nonzero, and shown in the
            // escort result view.
            recvPacket.Read(out m_gold);
            recvPacket.Read(out m_hpPercent);
            recvPacket.Read(out m_playerCount);

            m_lstReward.Clear();
            if (m_gold != 0)
            {
                UIGameItemData tempGold = new UIGameItemData();
                tempGold.currencyType = CurrencyType.eBindGold;
                tempGold.number = m_gold;
                m_lstReward.Add(tempGold);
            }
            if (moeny != 0)
            {
                UIGameItemData tempSilver = new UIGameItemData();
                tempSilver.currencyType = CurrencyType.eSilver;
                tempSilver.number = moeny;
                m_lstReward.Add(tempSilver);
            }
            if (m_exp != 0)
            {
                UIGameItemData tempExp = new UIGameItemData();
                tempExp.currencyType = CurrencyType.eExp;
                tempExp.number = m_exp;
                m_lstReward.Add(tempExp);
            }

            InstanceHuSongView huSongView = (InstanceHuSongView)MainUILayer.Instance.PushForm("InstanceHuSongview");
            huSongView.ShowInfo(bSuccess,mapid);
        }
        else if(mi != null && mi.subType == (uint)MapSubType.MAP_SUBTYPE_CRYSTAL)
        {
        }
        else if (mi != null && mi.subType == (uint)MapSubType.MAP_SUBTYPE_LADDERINSTANCE)
        {
        }
        else if (Hero.MyHero.mapInfo != null && (Hero.MyHero.mapInfo.subType == (uint)MapSubType.MAP_SUBTYPE_FIELDBOSSINSTANCE
                || Hero.MyHero.mapInfo.subType == (uint)MapSubType.MAP_SUBTYPE_AFTERDUNGEON))
        {
            uint moneytype,itemId,moneynum,itemnum;	
            moneytype = itemId = moneynum = itemnum = 0;
            // This branch tests the hero's current map, not `mi`, so it can run even for an
            // unknown map id.
            m_lstReward.Clear();
            m_drop_lstReward.Clear();
            // Two reward groups follow, each a count and then (item id, count) pairs. Group 0
            // fills `m_lstReward` and group 1 fills `m_drop_lstReward`; pairs with a zero id or
            // zero count are skipped. Example: [2: (101,1),(0,5)] [1: (202,3)] gives main = item
            // 101×1 and drop = item 202×3.
            for (uint i = 0; i < 2; i++)
            {
                recvPacket.Read(out moneynum);
                for (uint j = 0; j < moneynum; j++)
                {
                    recvPacket.Read(out itemId);
                    recvPacket.Read(out itemnum);
                    if (itemnum == 0 || itemId == 0)
                        continue;
                    UIGameItemData temp = Item.CreateGameItemData(itemId, itemnum);
                    if (temp != null)
                    {
                        if (i == 0)
                        {
                            m_lstReward.Add(temp);
                        }
                        else if (i == 1)
                        {
                            m_drop_lstReward.Add(temp);
                        }
                    }
                }
            }
            
            // After the groups, exp and silver are added to the main list. The item count field is
            // added to the drop list as an exp-typed entry.
            if (m_exp != 0)
            {
                UIGameItemData tempExp = new UIGameItemData();
                tempExp.currencyType = CurrencyType.eExp;
                tempExp.number = m_exp;
                m_lstReward.Add(tempExp);
            }
            if (m_getItemsCount != 0)
            {
                UIGameItemData tempExp = new UIGameItemData();
                tempExp.currencyType = CurrencyType.eExp;
                tempExp.number = m_getItemsCount;
                m_drop_lstReward.Add(tempExp);
            }
            if (moeny != 0)
            {
                UIGameItemData tempSilver = new UIGameItemData();
                tempSilver.currencyType = CurrencyType.eSilver;
                tempSilver.number = moeny;
                m_lstReward.Add(tempSilver);
            }
        }
        else if (mi != null && mi.subType == (uint)MapSubType.MAP_SUBTYPE_TOWERDEFENCE)
        {
            recvPacket.Read(out _enemyWaves);
            recvPacket.Read(out _towerHpPercent);
        }
        else if (mi != null && mi.subType == (uint)MapSubType.MAP_SUBTYPE_EPIC) 
        {
            // Epic maps get the raw flag, not the inverted `bSuccess`.
            MainView.Instance.DisplayChanllengeStateNote(bSuccessTmp);
            
        }
    }

    /// <summary>
    /// A string id of 0 means a literal string follows in the packet; any other id is a
    /// string-table id. The bubble appears only for guids in `AppGame.m_CreatureDir`, with 5f
    /// passed as the last argument.
    /// </summary>
    void HandleNpcTalk(NetPacket recvPacket)
    {
        ulong guid = 0;
        uint strid = 0;
        string chatinfo = string.Empty;
        recvPacket.Read(out guid);
        recvPacket.Read(out strid);
        Debuger.Log("[GameSession] [HandleNpcTalk] : strid " + strid);
        if (strid == 0)
        {
            recvPacket.Read(out chatinfo);
            Debuger.Log("[GameSession] [HandleNpcTalk] : string " + chatinfo);
        }
        LocatableController npc;

       
        if (AppGame.Instance.m_CreatureDir.TryGetValue(guid, out npc))
        {
            if (strid == 0)
            {
                NPCBubblingBoxManager.Instance.PopMsgBox(chatinfo, npc, 5f);
            }
            else
            {
                NPCBubblingBoxManager.Instance.PopMsgBox(DataManager.GetStringLangById(strid), npc, 5f);
            }
        }
    }

    void HandlePlayerFinishInstanceUpdate(NetPacket recvPacket)
    {
        Hero.MyHero.LoadFinishInstancePacket(recvPacket);
    }

    /// <summary>
    /// The last-floor flag is read, but the clear prompt is shown either way.
    /// </summary>
    void HandleInstanceNoEnemy(NetPacket recvPacket)
    {
        bool lastfioor = false;
        recvPacket.Read(out lastfioor);

        QuestPrompt questbig = QuestPrompt.PopMsgBox();
        if (questbig != null)
        {
            questbig.PlayerTongGuan();
        }
    }

    void HandleFailInEpic(NetPacket recvPacket)
    {
        QuestPrompt questbig = QuestPrompt.PopMsgBox();
        if (questbig != null)
        {
            questbig.PlayerTongGuanFail();
        }
    }

    /// <summary>
    /// Entering a floor of an epic map resets `isSuccessEpicInstance`. Floor 32 shows the EXP
    /// prompt; floor 31 passes the check but does nothing further. Nothing happens when the hero
    /// has no map info.
    /// </summary>
    void HandleInstanceStartFloor(NetPacket recvPacket)
    {
        uint floorid;
        recvPacket.Read(out floorid);
        if (Hero.MyHero.mapInfo == null)
            return;
        if (Hero.MyHero.mapInfo.subType == (int)MapSubType.MAP_SUBTYPE_EPIC)
        {
            isSuccessEpicInstance = false;
        }

        if (floorid == 31 || floorid == 32)
        {
            if (floorid == 32)
            {
                QuestPrompt questbig = QuestPrompt.PopMsgBox();
                if (questbig != null)
                {
                    questbig.PlayerEnterEXPAncient();
                }
            }
        }
    }

    /// <summary>
    /// On epic maps, finishing a floor sets `isSuccessEpicInstance` and updates the challenge note.
    /// The clear prompt is shown on every map.
    /// </summary>
    void HandleInstanceFinshFloor(NetPacket recvPacket)
    {
        if (Hero.MyHero.mapInfo != null)
        {
            if (Hero.MyHero.mapInfo.subType == (int)MapSubType.MAP_SUBTYPE_EPIC)
            {
                isSuccessEpicInstance = true;
                MainView.Instance.DisplayChanllengeStateNote(false);
            }
        }

        QuestPrompt questbig = QuestPrompt.PopMsgBox();
        if (questbig != null)
        {
            questbig.PlayerTongGuan();
        }

    }

    /// <summary>
    /// The reply goes to `HandleRewardBoxSelectResp` through
    /// `SMSG_INSTANCE_REWARD_SELECT_BOX_RESP`.
    /// </summary>
    public void SendInstanceRewardSelectBox(uint selectindex, uint selecttimes)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_INSTANCE_REWARD_SELECT_BOX);
        packet.InitMemory(256);
        packet.Write(selectindex);
        packet.Write(selecttimes);
        SendPacket(packet);
    }

    public void SendResendPos(ulong objGuid)
    {
    }

    public void SendAddHp(int num)
    {
    }
    public void HandleAddHpResp(NetPacket recvPacket)
    {
    }
    /// <summary>
    /// The style value comes back as the first field of the reply and selects the cache slot in
    /// `HandleGetRankinglistResp`.
    /// </summary>
    public void SendGetRankingList(int style)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_GET_RANKINGLIST);
        packet.InitMemory(256);
        packet.Write(style);
        SendPacket(packet);
    }

    /// <summary>
    /// Answered on `SMSG_GET_RANK_RESP`, which `HandleGetRank` reads into the hero's rank fields.
    /// </summary>
    public void SendGetRank(int type)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_GET_RANK);
        packet.InitMemory(256);
        packet.Write(type);
        SendPacket(packet);
    }

    /// <summary>
    /// Read order: list type, self, own rank, row count, then the rows. The list type indexes both
    /// `ServerDataCache` arrays, and their entries are created on first use. The list for that type
    /// is emptied and refilled with one `RankingItem` per row.
    /// </summary>
    void HandleGetRankinglistResp(NetPacket recvpacket)
    {
        int teamtype;
        recvpacket.Read(out teamtype);
        uint self;
        recvpacket.Read(out self);
        int myrank;
        recvpacket.Read(out myrank);
        int count;
        recvpacket.Read(out count);
        if (ServerDataCache.Instance._rankListCache[teamtype] == null)
        {
            ServerDataCache.Instance._rankListCache[teamtype] = new List<UIItemData>();
        }
        if (ServerDataCache.Instance._rankTop3Items[teamtype] == null)
        {
            ServerDataCache.Instance._rankTop3Items[teamtype] = new List<List<Item>>();
        }
        ServerDataCache.Instance._rankListCache[teamtype].Clear();
        for (int i = 0; i < count; ++i)
        {
            RankingItem item = new RankingItem();
            item.PacketTo(recvpacket);
            ServerDataCache.Instance._rankListCache[teamtype].Add(item);
            // In the corps list, a row whose first string equals the hero's gang name copies its
            // first data value into the gang's `Ranking`.
            if (Hero.MyHero.m_gang != null && (teamtype == (uint)RANKLIST_TYPE.RANKLIST_CORP_COMBAT)) // 军团战力排行榜
            {
                if (item.str[0] == Hero.MyHero.m_gang.m_gangInfo.name)
                {
                    Hero.MyHero.m_gang.Ranking = item.data[0];
                }
            }
        }
        // Each known list type raises its own event. Consume and recharge lists read extra
        // personal totals after the rows only when the row count is nonzero; otherwise those
        // totals are set to 0.
        switch (teamtype) 
        {
            case 0:
                MPEventManager.Instance.AddNewEvent(MPETypes.DENGJI_RANKLIST_LOAD_LIST);
                break;
            case 1:
                MPEventManager.Instance.AddNewEvent(MPETypes.ZHANLI_RANKLIST_LOAD_LIST);
                break;
            case (int)RANKLIST_TYPE.RANKLIST_CORP_COMBAT:
                MPEventManager.Instance.AddNewEvent(MPETypes.JIANGSHAN_ZONGHE_RANKLIST_LOAD_LIST);
                break;
            case (int)RANKLIST_TYPE.RANKLIST_ASYNC_ARENA:
                MPEventManager.Instance.AddNewEvent(MPETypes.ARENA_ASYNC_RANKLIST_LOAD_LIST);
                break;
            case (int)RANKLIST_TYPE.RANKLIST_CONSUMERMOUNT:
                {
                    if (count == 0)
                    {
                        ServerDataCache.Instance.myRankConsume = 0;
                        ServerDataCache.Instance.myMoneyConsume = 0;                       
                    }
                    else
                    {
                        recvpacket.Read(out ServerDataCache.Instance.myRankConsume);
                        recvpacket.Read(out ServerDataCache.Instance.myMoneyConsume);
                    }                
                    MPEventManager.Instance.AddNewEvent(MPETypes.GET_ACTIVITY_SUCC);
                }
                break;
            case (int)RANKLIST_TYPE.RANKLIST_RECHARGEMOUNT:
                {
                    if (count == 0)
                    {
                        ServerDataCache.Instance.myRankRecharge = 0;
                        ServerDataCache.Instance.myMoneyRecharge = 0;
                        ServerDataCache.Instance.calcChargetotal = 0;
                        ServerDataCache.Instance.calcAverageReward = 0;
                        ServerDataCache.Instance._totalPlayer = 0;
                    }
                    else
                    {
                        recvpacket.Read(out ServerDataCache.Instance.myRankRecharge);
                        recvpacket.Read(out ServerDataCache.Instance.myMoneyRecharge);
                        recvpacket.Read(out ServerDataCache.Instance.calcChargetotal);
                        recvpacket.Read(out ServerDataCache.Instance.calcAverageReward);
                        recvpacket.Read(out ServerDataCache.Instance._totalPlayer);
                    }
                    MPEventManager.Instance.AddNewEvent(MPETypes.GET_ACTIVITY_SUCC);
                }
                break;
        }
    }

    /// <summary>
    /// Round-trip in milliseconds from an echoed `Time.time` stamp. Example: sent at 10.20 and
    /// received at 10.25 gives 50.
    /// </summary>
    void HandleMapPong(NetPacket recvPacket)
    {
        float time;
        recvPacket.Read(out time);
        AppGame.Instance.m_MapRTT = (int)((Time.time - time) * 1000);
    }

    /// <summary>
    /// True selects `Map_Type` and false `Game_Type`. An OK box is shown in both cases.
    /// </summary>
    void HandleCharacterLoginDbOverHead(NetPacket recvPacket)
    {
        bool overhead;
        recvPacket.Read(out overhead);

        m_overHeadType = overhead ? ServerOverHeadType.Map_Type : ServerOverHeadType.Game_Type;

        MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000665), DataManager.GetCommandName(CommandName.eOK), null);
    }

    void HandleCharaterLoadDb(NetPacket recvPacket)
    {
        GameUIServerSelector.Instance.loadingSpr.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only result 100 carries a guid, which becomes the hero's character guid. From then on
    /// `SendLoginGS` flags logins as reconnections and `EndReConnection` restores the map instead
    /// of clearing forms.
    /// </summary>
    void HandleCharacterLoginResp(NetPacket recvPacket)
    {
        uint result;
        recvPacket.Read(out result);
        switch (result)
        {
            case 100:
                {
                    ulong guid = 0;
                    recvPacket.Read(out guid);                    
                    MyHero.Guid = guid;
                }
                break;
            case 112:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Item guids create the item inside the hero's storage, set its guid and put it in the slot it
    /// names. Other guids spawn a world object from the rest of the record. Both happen only when
    /// this session's hero is the current hero.
    /// </summary>
    void HandleObjectCreate(NetPacket recvPacket)
    {
        ulong guid;
        recvPacket.Read(out guid);

        uint type = ObjectDef.GET_TYPE(guid);
        if (ObjectDef.IS_TYPE(type, (uint)TYPEID.TYPEID_ITEM) && Hero.MyHero == MyHero)
        {
            Item mItem = Hero.MyHero.GetItemStorage().CreateItemByPacket(recvPacket);
            if (mItem != null)
            {
                mItem.SetGuid(guid);
                Hero.MyHero.GetItemStorage().AddItemToSlot(mItem, mItem.GetSlot());
            }
            
        }
        else if (Hero.MyHero == MyHero)
        {
            AppGame.Instance.SpawnGameObject(guid, recvPacket);
        }
    }

    /// <summary>
    /// Batch of records in one packet. A ushort count is followed by that many records back to
    /// back, each parsed by `HandleObjectCreate` from the packet's current position.
    /// </summary>
    void HandleObjectCreateAll(NetPacket recvPacket)
    {
        ushort objcount = 0;
        recvPacket.Read(out objcount);

        for (ushort i = 0; i < objcount; ++i)
        {
            HandleObjectCreate(recvPacket);
        }
    }

    /// <summary>
    /// Deletes the object, then spawns it again from the rest of the packet, so its state is
    /// rebuilt from scratch.
    /// </summary>
    void HandleUpdateStatue(NetPacket recvPacket)
    {
        ulong guid;
        recvPacket.Read(out guid);
        AppGame.Instance.DeleteGameObject(guid);
        AppGame.Instance.SpawnGameObject(guid, recvPacket);
    }

    /// <summary>
    /// Items are removed from the hero's storage. Other objects are deleted from the world, except
    /// the hero's own guid, which is never deleted here.
    /// </summary>
    void HandleObjectRemove(NetPacket recvPacket)
    {
        ulong guid;
        recvPacket.Read(out guid);


        uint type = ObjectDef.GET_TYPE(guid);
        if (ObjectDef.IS_TYPE(type, (uint)TYPEID.TYPEID_ITEM))
        {
            Hero.MyHero.GetItemStorage().RemoveItemByGuid(guid);
        }
        else
        {
            if(MyHero.Guid == guid)
            {
                return;
            }
            
            AppGame.Instance.DeleteGameObject(guid);
        }
    }

    /// <summary>
    /// Only unit-kind guids that are spawned are told to disappear.
    /// </summary>
    void HandleObjectDisappear(NetPacket recvPacket)
    {
        ulong guid;
        recvPacket.Read(out guid);


        uint type = ObjectDef.GET_TYPE(guid);
        LocatableController pc;
        if(ObjectDef.IS_KIND_OF(type,(uint)TYPEMASKID.TYPEMASK_UNIT))
        {	 
            pc = AppGame.Instance.GetGameObject(guid);
                   
            if (pc == null)
            {
                return;
            }
            if (ObjectDef.IS_KIND_OF(type, (uint)TYPEMASKID.TYPEMASK_UNIT))
            {
                (pc as UnitController).Disappear();

            }
        }
    }

    #endregion Runtime Packet Handler

    /// <summary>
    /// Request with no payload, sent through `SendPacket` and so stamped with a sequence id.
    /// </summary>
    public void SendSurrenderAsyncArena()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_SURRENDER_ASYNC_ARENA);
        SendPacket(packet);
    }

    public void SendLeaveInstance()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_LEAVE_INSTANCE_REQUEST);
        SendPacket(packet);
    }

    public void SendChangePKMode(int mode)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_CHANGE_PKMODE);
        packet.Write(mode);
        SendPacket(packet);
    }

    /// <summary>
    /// Order on the wire: team flag, gang flag, level.
    /// </summary>
    public void SendPkFlag(bool teamFlag, bool gangFlag, uint level)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_CHANGE_PK_FLAG);
        packet.Write(teamFlag);
        packet.Write(gangFlag);
        packet.Write(level);
        SendPacket(packet);
    }


    public void SendMedicineSetting(uint medicineItemId, uint percent)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_MEDICINE_SETTING);
        packet.Write(medicineItemId);
        packet.Write(percent);
        SendPacket(packet);
    }

    /// <summary>
    /// Order on the wire: version, type, description, contact, platform, device model, machine. A
    /// null device model is written as an empty string so the field is always present.
    /// </summary>
    public void SendBugFeedback(uint version, uint type, string des, string contact, uint platform, string machine)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_BUG_FEEDBACK);
        packet.Write(version);
        packet.Write(type);
        packet.Write(des);
        packet.Write(contact);
        packet.Write(platform);
        if (SystemInfo.deviceModel == null)
        {
            packet.Write(string.Empty);
        }
        else
        {
            packet.Write(SystemInfo.deviceModel);
        }
        packet.Write(machine);
        SendPacket(packet);
    }

    /// <summary>
    /// The packet carries only `titleId`.
    /// </summary>
    public void SendSetTitle(ulong playerId, uint titleId)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_PLAYER_TITLE);
        packet.InitMemory(256);
        packet.Write(titleId);
        SendPacket(packet);
    }

    private void HandleMedicineSettingResp(NetPacket recvPacket)
    {
    }

    /// <summary>
    /// The title id comes first; the rest of the packet is parsed as the hero's character stats.
    /// </summary>
    private void HandlePlayerTitleUpdate(NetPacket recvPacket)
    {
        uint titleId;
        recvPacket.Read(out titleId);
        Hero.MyHero.ChangeTitleId(titleId);
        Hero.MyHero.LoadFromCharacterStatsPacket(recvPacket);
    }

    /// <summary>
    /// Applies only to players in `AppGame.m_PlayersDir` that have a `PlayerController` and a
    /// `Player` locatable.
    /// </summary>
    void HandleOtherPlayerHasTeamUpdate(NetPacket recvPacket)
    {
        ulong pguid;
        recvPacket.Read(out pguid);
        bool isInTeam;
        recvPacket.Read(out isInTeam);
        if (AppGame.Instance.m_PlayersDir.ContainsKey(pguid))
        {
            PlayerController pc = AppGame.Instance.m_PlayersDir[pguid].GetComponent<PlayerController>();
            if (pc == null)
            {
                return;
            }
            Player unit_player = pc.GetLocatable<Player>();
            if (unit_player == null)
            {
                return;
            }
            unit_player.m_isInTeam = isInTeam;
        }
    }

    /// <summary>
    /// Same lookup as the team update above, applied to the player's displayed title.
    /// </summary>
    void HandleOtherPlayerTitleUpdate(NetPacket recvPacket)
    {
        ulong pguid;
        recvPacket.Read(out pguid);
        uint titleId;
        recvPacket.Read(out titleId);
        if (AppGame.Instance.m_PlayersDir.ContainsKey(pguid))
        {
            PlayerController pc = AppGame.Instance.m_PlayersDir[pguid].GetComponent<PlayerController>();
            if (pc == null)
            {
                return;
            }
            Player unit_player = pc.GetLocatable<Player>();
            if (unit_player == null)
            {
                return;
            }
            unit_player.ChangeTitleId(titleId);
        }
    }

    /// <summary>
    /// Fields are title id, add type, item id and an add flag. Only the title id and the flag are
    /// used: a positive flag adds the title, zero or negative removes it.
    /// </summary>
    void HandlePlayerAddTitle(NetPacket recvPacket)
    {
        uint titleId;
        recvPacket.Read(out titleId);
        uint addType;
        recvPacket.Read(out addType);
        uint itemId;
        recvPacket.Read(out itemId);
        int isAdd;
        recvPacket.Read(out isAdd);
        if (isAdd > 0)
        {
            Hero.MyHero.AddTitle(titleId);
        }
        else
        {
            Hero.MyHero.DelTitle(titleId);
        }
    }

    public void SendViewOtherInfo(ulong otherguid)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_PLAYER_VIEW_OTHER_INFO);
        packet.InitMemory(256);
        packet.Write(otherguid);
        SendPacket(packet);
    }

    private void HandlePlayerViewOtherInfoResp(NetPacket recvPacket)
    {
        uint ret;
        recvPacket.Read(out ret);
    }

    /// <summary>
    /// Routes by error id. 39 shows an OK box but, unlike kick reason 39, leaves `m_overHeadType`
    /// unchanged. Ranges go to handlers: 500–699 item (with 0 as second argument), 700–899 quest,
    /// 900–1099 spell, 1200–1299 team, 1300–1399 chat, 1400–1499 gang. Example: 1250 goes to the
    /// team handler. Ids outside these ranges, such as 1150, are ignored.
    /// </summary>
    void HandleError(NetPacket recvPacket)
    {
        uint id;
        recvPacket.Read(out id);
        if (id == 39)
        {
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000653), DataManager.GetCommandName(CommandName.eOK), null);
        }
        else if (id >= 1300 && id < 1400)
        {
            m_ChatSocialHandler.HandleError(id);
        }
        else if (id >= 1200 && id < 1300)
        {
            m_TeamHandler.HandleError(id);
        }
        else if (id >= 1400 && id < 1500)
        {
            m_GangHandler.HandleError(id);
        }
        else if (id >= 500 && id < 700)
        {
            m_ItemHandler.HandleError(id, 0);
        }
        else if (id >= 700 && id < 900)
        {
            m_QuestHandler.HandleError(id);

        }
        else if(id >= 900 && id < 1100)
        {
            m_SpellHandler.HandleError(id);
        }
    }

    /// <summary>
    /// The text comes from the server as-is and is not looked up in the string table.
    /// </summary>
    void HandleErrorWithPop(NetPacket recvPacket)
    {
        string strErr;
        recvPacket.Read(out strErr);
        MessageManager.Instance.PopMsgBox(strErr, DataManager.GetCommandName(CommandName.eOK), null);
    }

    void HandleObjectUpdateState(NetPacket recvPacket)
    {
        Hero.MyHero.LoadFromCharacterStatsPacket(recvPacket);
    }

    /// <summary>
    /// A flag says whether the instance has ended. If not, the total time is read and stored as
    /// both the current and the maximum value. If so, the finish time is read, and on variety-type
    /// EXP maps with a main view present a success flag follows and is shown as a quest note.
    /// </summary>
    void HandleInstanceStartTime(NetPacket recvPacket)
    {
        bool mapIsEnd;
        recvPacket.Read(out mapIsEnd);
        if (!mapIsEnd)
        {
            recvPacket.Read(out Hero.MyHero.m_InstanceTotalTime);
            Hero.MyHero.m_InstanceTotalTimeMax = Hero.MyHero.m_InstanceTotalTime;
        }
        else
        {
            recvPacket.Read(out Hero.MyHero.m_InstanceMapFinishTime);

            if (Hero.MyHero.mapInfo.maptype == (int)MapType.MAP_TYPE_VARIETY && Hero.MyHero.mapInfo.subType == (int)MapSubType.MAP_SUBTYPE_EXPMYSTORY
				&& MainView.Instance != null)
            {
				bool success = false;
				recvPacket.Read(out success);
                MainView.Instance.DisplayQuestStateNote("", success);    
            }
        }
    }
    
    /// <summary>
    /// Stores the finish time. On world-boss maps it also arms `SubMenu`'s last-match timer, using
    /// the current server time as the start.
    /// </summary>
    void HandleWillShutDownInstance(NetPacket recvPacket)
    {
        recvPacket.Read(out Hero.MyHero.m_InstanceMapFinishTime);    
        //神之领域最后的战斗
        if (LoadComplete.IsWorldBossTime(Hero.MyHero.mapInfo.id))
        {
            // The timer values go into static fields of `SubMenu`, so they persist across form
            // instances.
            SubMenu.worldBossTimer = Hero.MyHero.m_InstanceMapFinishTime;
            SubMenu.isWorldBossLastMatch = true;
            SubMenu.curTimer = (float)Hero.MyHero.GameServerTime;
        }

    }


    #region TreasureInfo
    /// <summary>
    /// Answered on `SMSG_TREASURE_GET_ITEMS_RESP`, which rebuilds both treasure caches in
    /// `HandleTreasureGetListResp`.
    /// </summary>
    public void SendTreasureGetList()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_TREASURE_GET_ITEMS);
        packet.InitMemory(256);
        SendPacket(packet);
    }

    public void SendeExistTreasure()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_TREASURE_EXIST);
        packet.InitMemory(256);
        SendPacket(packet);
    }

    /// <summary>
    /// The reply is handled by `HandleTreasureChangeResp`.
    /// </summary>
    public void SendTreasureChange(uint treasureId, uint num)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_TREASURE_CHANGE);
        packet.InitMemory(256);
        packet.Write(treasureId);
        packet.Write(num);
        SendPacket(packet);
    }
    #endregion

    #region Tower
    //9日常诛邪塔
    public bool isEnterTower = false;
    /// <summary>
    /// Answered on `SMSG_ENTER_MULTIPLE_TOWER_RESP`, handled by `HandleEnterTower`.
    /// </summary>
    public void SendEnterTowerReq(uint mapid)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_ENTER_MULTIPLE_TOWER);
        packet.InitMemory(256);
        packet.Write(mapid);
        SendPacket(packet);
    }

    /// <summary>
    /// Also set by a 602 reply in `HandleEnterTower`; nothing in this class clears it.
    /// </summary>
    public void HandleTeamEnterMulTower(NetPacket recvPacket)
    {
        isEnterTower = true;
    }

    /// <summary>
    /// Reply 602 closes the NPC dialog and confirms entry with the map id
    /// `NpcViewForm.nextTowerMapid` holds. Replies 518 and 2139 show their own texts, 2139
    /// formatted with the hero's name. Any other reply shows a generic text.
    /// </summary>
    public void HandleEnterTower(NetPacket recvPacket)
    {
        uint ret;
        recvPacket.Read(out ret);
        switch (ret)
        {
            case 602:
                {
                    isEnterTower = true;
                    Form.SafeClose(FormType.FORM_TYPE_NPCDAILG);
                    SendTowerEnterOK(NpcViewForm.nextTowerMapid);
                }
                break;
            case 518:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000387), true);
                }
                break;
            case 2139:
                {
                    HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000234), Hero.MyHero.Name), true);
                }
                break;
            default:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000525), true);
                }
                break;
        }
    }

    public void SendTowerEnterOK(uint mapId)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_TOWER_ENTER_OK);
        packet.InitMemory(256);
        packet.Write(mapId);
        SendPacket(packet);
    }

    public void SendTowerEnterReward(uint subtype)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.MSG_PLAYER_GETTOWERENTER);
        packet.InitMemory(256);
        packet.Write(subtype);
        SendPacket(packet);
    }
    #endregion

    #region Activity Window
    /// <summary>
    /// One slot per activity kind, cleared and refilled by `HandleActivityGetListResp` through
    /// `SetActivity`, which keys on `mShowType % 100`.
    /// </summary>
    public Activity m_IntegralActivity;
    public Activity m_IntegralActivityServer;
    public Activity m_IntegralActivityRank;
    public Activity m_ActivityConsumeAll;
    public Activity m_ActivityConsumeEvDay;
    public Activity m_ActivityFund;
    public Activity m_ActivityGacha;
    public Activity m_ActivityExchange;
    public Activity m_ActivityMulExchange;
    public Activity m_Activity_rechargeOne;
    public Activity m_Activity_rechargeDaily;
    public Activity m_Activity_rechargeActivity;
    public Activity m_Activity_accumulate_load_count;
    public Activity m_Activity_continue_load_count;
    public Activity m_Activity_Deseno;
    public Activity m_Activity_consumeRewardRandAll;
    public bool isConsumeRewardRandAllRedPoint = false;
    public Activity m_Activity_rechargeRewardRandAll;
    public bool isRechargeRewardRandAllRedPoint = false;
    public bool isNewExchangeViewRedPoint = false;
    public bool NewMulExchangeViewRedPoint = false;
    public Activity m_Activity_UpgradeAwardRank;
    /// <summary>
    /// Overall activity red dot. It is computed as the first red flag found across a fixed list of
    /// slots, or false when none is red.
    /// </summary>
    public bool isActivityRed;

    public bool isCheckBuyScrect = false;

    /// <summary>
    /// Sends the level of the gang's `BUILDTYPE_GC` building and the player's gang title as a byte.
    /// Both default to 0 without a gang, and the level also defaults to 0 without building data.
    /// </summary>
    public void SendActivityGetList()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_ACTIVITY_GET_LIST);
        packet.InitMemory(256);
        uint level = 0;
        byte title = 0;
        if (Hero.MyHero.m_gang != null)
        {
            GangBuild gb = Hero.MyHero.m_gang.m_gangBuild;
            if (gb != null)
            {
                level = gb.buildlevel[(int)BuildingType.BUILDTYPE_GC];
            }
        }
        if (Hero.MyHero.m_gang != null)
        {
            title = (byte)Hero.MyHero.m_gang.GetMySelfTitle();
        }
        packet.Write(level);
        packet.Write(title);
        SendPacket(packet);
    }

    /// <summary>
    /// The reply is handled by `HandleGetExchangScoreSubResp`, which reacts only to 500.
    /// </summary>
    public void SendActivityExchangeScore(uint itemid, uint count)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_ACTIVITY_EXCHANGE_SCORE_SUBMMIT);
        packet.InitMemory(256);
        packet.Write(itemid);
        packet.Write(count);
        SendPacket(packet);
    }

    /// <summary>
    /// Empties the activity cache and every slot, then reads a count of activities. Each one is
    /// parsed, cached and given a slot. When two activities share a kind, the later one keeps the
    /// slot. `isActivityRed` then takes the red flag of the first red slot among ten, checked in a
    /// fixed order.
    /// </summary>
    void HandleActivityGetListResp(NetPacket recvPacket)
    {
        ServerDataCache.Instance._activityCache.Clear();
        m_IntegralActivity = null;
        m_IntegralActivityRank = null;
        m_IntegralActivityServer = null;
        m_ActivityConsumeAll = null;
        m_ActivityConsumeEvDay = null;
        m_ActivityFund = null;
        m_ActivityGacha = null;
        m_ActivityExchange = null;
        m_ActivityMulExchange = null;
        m_Activity_rechargeOne = null;
        m_Activity_rechargeDaily = null;
        m_Activity_rechargeActivity = null;
        m_Activity_accumulate_load_count = null;
        m_Activity_continue_load_count = null;
        m_Activity_consumeRewardRandAll = null;
        m_Activity_rechargeRewardRandAll = null;
        m_Activity_UpgradeAwardRank = null;        
        uint count = 0;
        recvPacket.Read(out count);
        for (int i = 0; i < count; i++)
        {
            Activity act = new Activity();
            act.PacketTo(recvPacket);
            ServerDataCache.Instance._activityCache.Add(act);

            SetActivity(act);
        }

        if (m_IntegralActivity != null && m_IntegralActivity.isRed)
        {
            isActivityRed = m_IntegralActivity.isRed;
        }
        else if (m_IntegralActivityRank != null && m_IntegralActivityRank.isRed)
        {
            isActivityRed = m_IntegralActivityRank.isRed;
        }
        else if (m_IntegralActivityServer != null && m_IntegralActivityServer.isRed)
        {
            isActivityRed = m_IntegralActivityServer.isRed;
        }
        else if (m_ActivityConsumeAll != null && m_ActivityConsumeAll.isRed)
        {
            isActivityRed = m_ActivityConsumeAll.isRed;
        }
        else if (m_ActivityConsumeEvDay != null && m_ActivityConsumeEvDay.isRed)
        {
            isActivityRed = m_ActivityConsumeEvDay.isRed;
        }
        else if (m_Activity_rechargeOne != null && m_Activity_rechargeOne.isRed)
        {
            isActivityRed = m_Activity_rechargeOne.isRed;
        }
        else if (m_Activity_rechargeDaily != null && m_Activity_rechargeDaily.isRed)
        {
            isActivityRed = m_Activity_rechargeDaily.isRed;
        }
        else if (m_Activity_rechargeActivity != null && m_Activity_rechargeActivity.isRed)
        {
            isActivityRed = m_Activity_rechargeActivity.isRed;
        }
        else if (m_Activity_accumulate_load_count != null && m_Activity_accumulate_load_count.isRed)
        {
            isActivityRed = m_Activity_accumulate_load_count.isRed;
        }
        else if (m_Activity_continue_load_count != null && m_Activity_continue_load_count.isRed)
        {
            isActivityRed = m_Activity_continue_load_count.isRed;
        }
        else
        {
            isActivityRed = false;
        }
        // Both events are raised after `isActivityRed` is final.
        MPEventManager.Instance.AddNewEvent(MPETypes.GET_ACTIVITY_SUCC);

        MPEventManager.Instance.AddNewEvent(MPETypes.ACTIIVITY_RED);
    }

    /// <summary>
    /// Picks a slot from the last two decimal digits of `mShowType`. Example: 305 → 5. The integral
    /// kinds and the other kinds are tested in two separate chains, but one type value can match at
    /// most one slot, so an activity fills at most one slot. Null input is ignored.
    /// </summary>
    public void SetActivity(Activity act)
    {
        if (act == null)
            return;
        uint type = act.mShowType % 100;
        if (type == (uint)ACTIVITY_TYPE.ACTIVITY_INTEGRAL)
        {
            m_IntegralActivity = act;
        }
        else if (type == (uint)ACTIVITY_TYPE.ACTIVITY_INTEGRAL_RANK)
        {
            m_IntegralActivityRank = act;
        }
        else if (type == (uint)ACTIVITY_TYPE.ACTIVITY_INTEGRAL_SERVER)
        {
            m_IntegralActivityServer = act;
        }

        if (type == (uint)ACTIVITY_TYPE.ACTIVITY_CONSUME)
        {
            m_ActivityConsumeAll = act;
        }
        else if (type == (uint)ACTIVITY_TYPE.ACTIVITY_CONSUMEEVDAY)
        {
            m_ActivityConsumeEvDay = act;
        }
        else if (type == (uint)ACTIVITY_TYPE.ACTIVITY_FUND)
        {
            m_ActivityFund = act;
        }
        else if (type == (uint)ACTIVITY_TYPE.ACTIVITY_GACHA) //扭蛋
        {
            m_ActivityGacha = act;
        }
        else if (type == (uint)ACTIVITY_TYPE.ACTIVITY_EXCHANGE_NEW) //积分兑换
        {
            m_ActivityExchange = act;
        }
        else if (type == (uint)ACTIVITY_TYPE.ACTIVITY_MULEXCHANGE) //仙境兑换
        {
            m_ActivityMulExchange = act;
        }
        else if (type == (uint)ACTIVITY_TYPE.ACTIVITY_RECHARGE_ONE) //首充
        {
            m_Activity_rechargeOne = act;
        }
        else if (type == (uint)ACTIVITY_TYPE.ACTIVITY_RECHARGE_DAILY) //每日充值
        {
            m_Activity_rechargeDaily = act;
        }
        else if (type == (uint)ACTIVITY_TYPE.ACTIVITY_RECHARGE_ACTIVITY) //活动充值
        {
            m_Activity_rechargeActivity = act;
        }
        else if (type == (uint)ACTIVITY_TYPE.ACTIVITY_ACCUMULATE_LOAD_COUNT) //累计签到
        {
            m_Activity_accumulate_load_count = act;
        }
        else if (type == (uint)ACTIVITY_TYPE.ACTIVITY_CONTINUE_LOAD_COUNT) //连续签到
        {
            m_Activity_continue_load_count = act;
        }
        else if (type == (uint)ACTIVITY_TYPE.ACTIVITY_RANDOM_CONSUME)
        {
            m_Activity_rechargeRewardRandAll = act;
        }
        else if (type == (uint)ACTIVITY_TYPE.ACTIVITY_RANDOM_RECHARGE)
        {
            m_Activity_consumeRewardRandAll = act;
        }
        else if (type == (uint)ACTIVITY_TYPE.ACTIVITY_UPGRADE_REWARD)
        {
            m_Activity_UpgradeAwardRank = act;
        }
    }

    /// <summary>
    /// Wire order: activity id, prize id, `BUILDTYPE_GC` level, gang title. The last two use the
    /// same 0 defaults as `SendActivityGetList`.
    /// </summary>
    public void SendGetActivityPrize(uint actId, uint prizeId)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_ACTIVITY_GET_PRIZE);
        uint level = 0;
        byte title = 0;
        if (Hero.MyHero.m_gang != null)
        {
            GangBuild gb = Hero.MyHero.m_gang.m_gangBuild;
            if (gb != null)
            {
                level = gb.buildlevel[(int)BuildingType.BUILDTYPE_GC];
            }
        }
        if (Hero.MyHero.m_gang != null)
        {
            title = (byte)Hero.MyHero.m_gang.GetMySelfTitle();
        }
        packet.InitMemory(256);
        packet.Write(actId);
        packet.Write(prizeId);
        packet.Write(level);
        packet.Write(title);
        SendPacket(packet);
    }

    /// <summary>
    /// On result 0 the activity and prize ids follow. The prize is marked as collected,
    /// `ACTIVITY_PRIZE_UPDATE_STATE` is raised with the prize id as `UID`, and the activity's red
    /// flag is recomputed. Any other result opens the full-bag flow only when the bag has no free
    /// slot; otherwise nothing is shown.
    /// </summary>
    void HandleGetActivityPrize(NetPacket recvPacket)
    {
        uint ret = 1;
        recvPacket.Read(out ret);
        if (ret == 0)
        {
            uint actId;
            uint prizeId;
            recvPacket.Read(out actId);
            recvPacket.Read(out prizeId);

            MPEventArgs args = new MPEventArgs();
            args.Type = MPETypes.ACTIVITY_PRIZE_UPDATE_STATE;
            args.UID = prizeId;
            MPEventManager.Instance.AddNewEvent(args);
            HintUILayer.Instance.PopMsgBox(DataManager.GetCommomState(StateName.eReceiveSuccess), true);

            // Finds the first cached activity with `mId == actId` and marks every prize with that
            // id as collected.
            List<UIItemData> listdata = ServerDataCache.Instance._activityCache;
            Activity curAct = null;
            for (int i = 0; i < listdata.Count; i++)
            {
                curAct = listdata[i] as Activity;
                if (curAct != null && curAct.mId == actId)
                {
                    for (int j = 0; j < curAct.mPrizes.Count; j++)
                    {
                        if ((curAct.mPrizes[j] as ActPrize).mId == prizeId)
                        {
                            (curAct.mPrizes[j] as ActPrize).mState = (uint)RECEIVE_STATE_EVERYDAY.RSC_HASGOT;
                        }
                    }
                    break;
                }
            }

            // The activity stays red while any prize is still `RSC_CANGET`.
            bool bRed = false;
            for (int i = 0; i < curAct.mPrizes.Count; i++)
            {
                if ((curAct.mPrizes[i] as ActPrize).mState == (uint)RECEIVE_STATE_EVERYDAY.RSC_CANGET)
                {
                    bRed = true;
                    break;
                }
            }
            uint itype = curAct.mShowType % 100;
            // For the first-recharge kind, the red flag is cleared when `Mathf.Max(0, first prize
            // condition − current value)` is 0.
            if (bRed && itype == (uint)ACTIVITY_TYPE.ACTIVITY_RECHARGE_ONE)
            {
                ActPrize firstPrize = (ActPrize)curAct.mPrizes[0];
                uint firstVal = firstPrize.mConditionValue;
                if (Mathf.Max(0, firstVal - curAct.mCurVal) == 0)
                {
                    bRed = false;
                }
            }
            curAct.isRed = bRed;
            SetActivity(curAct);
            // Unlike the full list handler, this recheck covers only eight slots; the two sign-in
            // count slots are not consulted.
            if (m_IntegralActivity != null && m_IntegralActivity.isRed)
            {
                isActivityRed = m_IntegralActivity.isRed;
            }
            else if (m_IntegralActivityRank != null && m_IntegralActivityRank.isRed)
            {
                isActivityRed = m_IntegralActivityRank.isRed;
            }
            else if (m_IntegralActivityServer != null && m_IntegralActivityServer.isRed)
            {
                isActivityRed = m_IntegralActivityServer.isRed;
            }
            else if (m_ActivityConsumeAll != null && m_ActivityConsumeAll.isRed)
            {
                isActivityRed = m_ActivityConsumeAll.isRed;
            }
            else if (m_ActivityConsumeEvDay != null && m_ActivityConsumeEvDay.isRed)
            {
                isActivityRed = m_ActivityConsumeEvDay.isRed;
            }
            else if (m_Activity_rechargeOne != null && m_Activity_rechargeOne.isRed)
            {
                isActivityRed = m_Activity_rechargeOne.isRed;
            }
            else if (m_Activity_rechargeDaily != null && m_Activity_rechargeDaily.isRed)
            {
                isActivityRed = m_Activity_rechargeDaily.isRed;
            }
            else if (m_Activity_rechargeActivity != null && m_Activity_rechargeActivity.isRed)
            {
                isActivityRed = m_Activity_rechargeActivity.isRed;
            }
            else
            {
                isActivityRed = false;
            }
            MPEventManager.Instance.AddNewEvent(MPETypes.GET_ACTIVITY_SUCC);
        }
        else if (Hero.MyHero.GetItemStorage().GetFreeBagNum() < 1)
        {
            Form.GotoFullBag();
            return;
        }
    }

    /// <summary>
    /// Forwards activity id, countdown seconds and subtype as event `Params` 0 to 2.
    /// </summary>
    public void HandleCheckActivityOpenedResp(NetPacket recvPacket)
    {
        uint actID;
        uint secCountdown;
        uint subtype;
        recvPacket.Read(out actID);
        recvPacket.Read(out secCountdown);
        recvPacket.Read(out subtype);
        MPEventArgs args = new MPEventArgs();
        args.Type = MPETypes.ACTIVITY_CHECK_ACTIVITY_OPENED;
        args.Params.Add(actID);
        args.Params.Add(secCountdown);
        args.Params.Add(subtype);
        MPEventManager.Instance.AddNewEvent(args);
    }
    #endregion

    #region 服务器ping
    /// <summary>
    /// Round-trip in milliseconds from the realtime stamp `SendPing` wrote. The cast to uint
    /// truncates. Example: sent at 100.000 and received at 100.080 gives 80.
    /// </summary>
    void HandlePong(NetPacket recvPacket)
    {
        float time;
        recvPacket.Read(out time);
        AppGame.Instance.m_GameRTT = (uint)((Time.realtimeSinceStartup - time) * 1000);
        
    }
    #endregion

    /// <summary>
    /// Read order: scope, player name, item link id, item id, count, target id, target type, scope
    /// value. The scope value becomes the chat channel. Items without a prototype produce no
    /// message.
    /// </summary>
    void HandleLootToCient(NetPacket recvPakcet)
    {
        uint type;
        recvPakcet.Read(out type);
        string playername;
        recvPakcet.Read(out playername);
        ulong itemlink;
        recvPakcet.Read(out itemlink);
        uint itemid;
        recvPakcet.Read(out itemid);
        uint itemnum;
        recvPakcet.Read(out itemnum);
        uint targetid;
        recvPakcet.Read(out targetid);
        uint targetType;
        recvPakcet.Read(out targetType);
        int scope;
        recvPakcet.Read(out scope);

        ItemPrototype itemips = DataManager.GetItemPrototype(itemid);
        if (itemips == null)
        {
            return;
        }
        string itemname = DataManager.GetItemName(itemid);
        // Builds a bracketed link string from the link id, the quality colour and the item name.
        // This is what the chat line shows as the item.
        itemname = string.Format("[url={0}][{1}][{2}][-][/url]", itemlink, DataManager.GetItemHexQualityColor(itemips.quality), DataManager.GetItemName(itemid));
        string chatinfo = string.Empty;
        // NPC targets name the creature; any other target type is named as a mine.
        if (targetType == (uint)TYPEID.TYPEID_NPC)
        {
            chatinfo = string.Format(DataManager.GetStringLangById(400000667), playername, DataManager.GetCreatureName(targetid), itemnum, itemname);
        }
        else
        {  
             chatinfo = string.Format(DataManager.GetStringLangById(400000802), playername, DataManager.GetMineName(targetid), itemnum, itemname);
        }
        AudioController.Play("ui_05");
        Instance.m_ChatSocialHandler.ShowChatMessage((byte)scope, string.Empty, MyHero.Guid, chatinfo, 0, 0, null, 0);
    }

    /// <summary>
    /// The event always carries ret, code and card id. For ret 500 the action index and state count
    /// follow and are added as `Params` 3 and 4. Ret 518, 502 and every other non-500 value show
    /// their own hints. The event fires in every case.
    /// </summary>
    void HandleRewardBoxSelectResp(NetPacket recvPakcet)
    {
        uint ret;
        uint code;
        uint cardId;
        MPEventArgs args = new MPEventArgs();
        args.Type = MPETypes.BLOOD_OPEN_CARD;
        recvPakcet.Read(out ret);
        recvPakcet.Read(out code);
        recvPakcet.Read(out cardId);
        args.Params.Add(ret);
        args.Params.Add(code);
        args.Params.Add(cardId);
        if (ret == 500)
        {
            uint actindex;
            uint statetimes;
            recvPakcet.Read(out actindex);
            recvPakcet.Read(out statetimes);
            args.Params.Add(actindex);
            args.Params.Add(statetimes);
        }
        else if( ret == 518)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000383), true);
        } 
        else if (ret == 502)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000668), true);
        } 
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000669), true);
        }

        MPEventManager.Instance.AddNewEvent(args);
    }

    /// <summary>
    /// Writes the finished Babel index into the hero's self value block and shows it in a hint.
    /// </summary>
    void HandleBabelFinishUpdate(NetPacket recvPakcet)
    {
        int fin;
        recvPakcet.Read(out fin);
        MyHero.selfValueMaskObject.SetI32Value(BABEL_FIELDS.BABEL_FINISH_INDEX, fin);
        HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(40000063), fin), true);
    }

    /// <summary>
    /// Reads `count` positions as x, y, z floats. `Vector3` is a struct, so each `Add` stores a
    /// copy and reusing `pos` across iterations is fine.
    /// </summary>
    public void HandleGetPathResp(NetPacket recvPakcet)
    {
        uint count;
        recvPakcet.Read(out count);
        List<Vector3> PosList = new List<Vector3>();
        Vector3 pos = Vector3.zero;
        for (uint i = 0; i < count; i ++)
        {
            recvPakcet.Read(out pos.x);
            recvPakcet.Read(out pos.y);
            recvPakcet.Read(out pos.z);
            PosList.Add(pos);
        }
    }

    #region 服务器在线人数
    /// <summary>
    /// Replaces the map's player list. The count is a byte, so at most 255 players arrive per
    /// packet. Fields per player, in order: low guid, class, name, level.
    /// </summary>
    private void HandleMapAllPlayer(NetPacket recvPacket)
    {
        byte count;
        recvPacket.Read(out count);
        MyHero.m_MapAllPlayer.Clear();
        for (uint i = 0; i < count; ++i)
        {
            PlayerInfo playerinfo = new PlayerInfo();
            recvPacket.Read(out playerinfo.lowGuid);
            recvPacket.Read(out playerinfo.cls);
            recvPacket.Read(out playerinfo.name);
            recvPacket.Read(out playerinfo.lv);
            MyHero.m_MapAllPlayer.Add(playerinfo);     
        }
    }

    /// <summary>
    /// Row for the map's player list. `lowGuid` is the key used by the add and delete handlers.
    /// </summary>
    public class PlayerInfo : UIItemData
    {
        public uint lowGuid;
        public uint cls;
        public string name;
        public byte lv;
    }

    /// <summary>
    /// Sorts higher levels first. Equal levels return 1, the same as a lower first level.
    /// </summary>
    public int PlayerCompare(UIItemData item1, UIItemData item2)
    {
        PlayerInfo info1 = (PlayerInfo)item1;
        PlayerInfo info2 = (PlayerInfo)item2;
        if (info1.lv > info2.lv)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Adds a player only if no entry with the same `lowGuid` is already listed, so repeated add
    /// packets do not duplicate rows.
    /// </summary>
    private void HandleMapAddPlayer(NetPacket recvPacket)
    {
        PlayerInfo playerinfo = new PlayerInfo();
        recvPacket.Read(out playerinfo.lowGuid);
        recvPacket.Read(out playerinfo.cls);
        recvPacket.Read(out playerinfo.name);
        recvPacket.Read(out playerinfo.lv);
        for (int i = 0; i < MyHero.m_MapAllPlayer.Count; ++i)
        {
            PlayerInfo info = (PlayerInfo)MyHero.m_MapAllPlayer[i];
            if (info.lowGuid == playerinfo.lowGuid)
            {
                return ;              
            }
        }
        MyHero.m_MapAllPlayer.Add(playerinfo);
        
    }

    /// <summary>
    /// Removes the first entry with the matching low guid, if any.
    /// </summary>
    private void HandleMapDelPlayer(NetPacket recvPacket)
    {
        uint guid;
        recvPacket.Read(out guid);
        for (int i = 0; i < MyHero.m_MapAllPlayer.Count; ++i)
        {
            PlayerInfo info = (PlayerInfo)MyHero.m_MapAllPlayer[i];
            if (info.lowGuid == guid)
            {
                MyHero.m_MapAllPlayer.RemoveAt(i);
                break;
            }    
        }
    }
    #endregion

    #region 世界boss创建
    /// <summary>
    /// Announces an upcoming boss from the spawn point prototype. `wildBoss` 1 formats a text with
    /// the name of the map's entrance map. `wildBoss` 10 uses a fixed text. Both go to the
    /// scrolling news and to scroll chat. Unknown spawn points or maps, and other `wildBoss`
    /// values, announce nothing.
    /// </summary>
    private void HandlePreCreateBoss(NetPacket recvPacket)
    {
        uint spawnPointId;
        recvPacket.Read(out spawnPointId);
        uint lowGuid;
        recvPacket.Read(out lowGuid);
        ushort mapId;
        recvPacket.Read(out mapId);
        SpawnPointPrototype spp = null;
        if (SpawnPointPrototype.mTemplateList.TryGetValue(spawnPointId, out spp))
        {
            if (spp.wildBoss == 1)
            {             
               MapInfo minfo = null;
               if (MapInfo.mTemplateList.TryGetValue(mapId, out minfo))
               {
                   string text = string.Format(DataManager.GetStringLangById(98337001), DataManager.GetMapName(minfo.entrenceMapId));
                   ScrollingNewsForm scrollingnewsform = HintUILayer.Instance.GetScrollingForm();
                   scrollingnewsform.PushMessage(text);

                   Hero.MyHero.GameServerSession.m_ChatSocialHandler.ShowChatMessage((byte)CHAT_TYPE.CHAT_MSG_SCROLL_MESSAGE, string.Empty, 0, text, 0, 0, null, 0);
               }
            }
            else if (spp.wildBoss == 10)
            {
                string text = DataManager.GetStringLangById(98335274);
                ScrollingNewsForm scrollingnewsform = HintUILayer.Instance.GetScrollingForm();
                scrollingnewsform.PushMessage(text);

                Hero.MyHero.GameServerSession.m_ChatSocialHandler.ShowChatMessage((byte)CHAT_TYPE.CHAT_MSG_SCROLL_MESSAGE, string.Empty, 0, text, 0, 0, null, 0);

            }
        }
    }
    #endregion

    #region metempyschosis
    /// <summary>
    /// Set false when an epic floor starts and true when one finishes, by the floor handlers.
    /// </summary>
    public bool isSuccessEpicInstance = false;
    /// <summary>
    /// Wire order: id, then map id. The reply is handled by `HandleEnterMeteResp`.
    /// </summary>
    public void SendMeteInstanceEnter(uint id, uint mapId)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_PLAYER_METE_ENTER);
        packet.Write(id);
        packet.Write(mapId);
        SendPacket(packet);
    }

    /// <summary>
    /// The reply `SMSG_PLAYER_EPIC_RESP` is handled by `HandleEnterEpicResp`.
    /// </summary>
    public void SendEpicInstanceEnter(uint mapId)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_PLAYER_EPIC_ENTER);
        packet.Write(mapId);
        SendPacket(packet);
    }

    public void SendGetBeliefTrialReward(uint id)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_PLAYER_METE_GET_REWARD);
        packet.Write(id);
        SendPacket(packet);
    }

    /// <summary>
    /// State 0 raises `BELTRIAL_REWARD_GET`; any other state shows the receive-failed text.
    /// </summary>
    public void HandleGetBeliefTrialReward(NetPacket recvPacket)
    {
        uint state;
        recvPacket.Read(out state);
        if (state == 0)
        {
            MPEventManager.Instance.AddNewEvent(MPETypes.BELTRIAL_REWARD_GET);
        }
        else
            HintUILayer.Instance.PopMsgBox(DataManager.GetCommomState(StateName.eReceiveFailed), true);
    }

    void HandleEnterMeteResp(NetPacket recvPacket)
    {
        uint state;
        recvPacket.Read(out state);
    }

    /// <summary>
    /// State 0 asks the team handler to check the map only when the hero has no team. State 2137
    /// offers to buy epic entry times: OK sends `SendBuyInstanceTimes` with the epic service type.
    /// Other states do nothing.
    /// </summary>
    void HandleEnterEpicResp(NetPacket recvPacket)
    {
        uint state;
        recvPacket.Read(out state);
        uint mapId;
        recvPacket.Read(out mapId);
        switch (state)
        {
            case 0:
                if(Hero.MyHero.m_Team == null)
                    Hero.MyHero.GameServerSession.m_TeamHandler.SendOneCanChallenge(mapId);
                break;
            case 2137:
                {
                    MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(520000391), DataManager.GetCommandName(CommandName.eOK), u => { MyHero.GameServerSession.SendBuyInstanceTimes(VipService.VIPSERVICETYPE.VIPSERVICETYPE_EPIC_BUY_ENTER_TIMES); },
                    DataManager.GetCommandName(CommandName.eCancel), null);
                }
                break;
        }

    }

    /// <summary>
    /// False after an epic data refresh and true once `HandleEpicInfoResp` has parsed fresh chapter
    /// data.
    /// </summary>
    private bool m_bEpicGet = false;
    /// <summary>
    /// Filled from the last field of `HandleInsRewardGetResp`.
    /// </summary>
    public bool isInsRewardSuc = false;
    /// <summary>
    /// Computed by `HandleEXPMystory`.
    /// </summary>
    public bool canEnterEXPMystory = false;

    /// <summary>
    /// The hero parses the entry-count payload itself, then instance-count listeners are notified.
    /// </summary>
    void HandleInsEnterTimesUpdate(NetPacket recvPacket)
    {
        MyHero.LoadPlayerInstanceEnterInfoPacket(recvPacket);
        MPEventManager.Instance.AddNewEvent(MPETypes.UPDATA_INSTANCE_NUM);
    }

    /// <summary>
    /// Reply 518 reads a currency type and amount. Silver shows a shortage hint; any other currency
    /// opens the buy window for the drop mall. Reply 500 reads guid, times left, total, max and map
    /// type, and stores the used count under the guid, or under the map type when the guid is 0.
    /// </summary>
    void HandleBuyTimesResp(NetPacket recvPacket)
    {
        uint ret;
        recvPacket.Read(out ret);
        switch (ret)
        {
            case 518:
                {
                    uint moneytype;
                    recvPacket.Read(out moneytype);
                    uint num;
                    recvPacket.Read(out num);
                    if (moneytype == (uint)CurrencyType.eSilver)
                    {
                        HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000009), DataManager.GetCurrencyTypeName((CurrencyType)moneytype)), true);
                    }
                    else
                    {
                        BuyForm window = (BuyForm)MainUILayer.Instance.PushForm("BuyWnd");
                        window.Show(moneytype, (byte)SHOP_TYPE.SHOP_TYPE_DROPMALL, num);
                    }
                    break;
                }
            case 500:
                {
                    uint guid;
                    recvPacket.Read(out guid);
                    uint times_left;
                    recvPacket.Read(out times_left);
                    uint times_all;
                    recvPacket.Read(out times_all);
                    uint times_max;
                    recvPacket.Read(out times_max);
                    uint maptype;
                    recvPacket.Read(out maptype);
                    if (guid != 0)
                    {
                        // Used count = total − left. Example: total 5 and left 2 stores 3 used
                        // with the max alongside.
                        Hero.MyHero.m_MapInstanceTime[(int)guid] = new TimeAndMax(times_all - times_left, times_max);
                    }
                    else
                    {
                        Hero.MyHero.m_MapInstanceTime[(int)maptype] = new TimeAndMax(times_all - times_left, times_max);
                    }
                    if (maptype == (uint)MapSubType.MAP_SUBTYPE_ALTERANONYMOUSLY)
                    {
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000488), true);
                    }
                    else
                    {
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000370), true);
                    }
                    MPEventManager.Instance.AddNewEvent(MPETypes.UPDATA_INSTANCE_NUM);

                    // Each listed map type then sends its own follow-up request. The blood-fight
                    // type instead reads one more field, the gang quest count, into a static on
                    // `GangHandler`.
                    if (maptype == (uint)MapSubType.MAP_SUBTYPE_EVILPRETENDVICTORY) //冒牌
                    {
                        m_TeamHandler.SendGetEvilPretendTimes();
                    }
                    else if (maptype == (uint)MapSubType.MAP_SUBTYPE_ALTERANONYMOUSLY) //神器牧场
                    {
                        Hero.MyHero.GameServerSession.m_QuestHandler.SendRingQuestAccept();
                    }
                    else if (maptype == (uint)MapSubType.MAP_SUBTYPE_BLOODFIGHT) //血战
                    {
                        recvPacket.Read(out GangHandler.gangQuestCount);
                        MPEventManager.Instance.AddNewEvent(MPETypes.GANG_QUEST_LIST);
                    }
                }
                break;
        }
    }
   
    


    /// <summary>
    /// Only result 2127 shows a hint; 0 and every other value do nothing.
    /// </summary>
    void HandleBuyBloodInsCountResp(NetPacket recvPacket)
    {
        uint ret;
        recvPacket.Read(out ret);
        switch (ret)
        {
            case 0:
                break;
            case 2127:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000074), true);
                break;
            default:
                break;
        }

    }
     
    public void SendCheckSecretTimes()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_CHECK_SECRET_REWART_TIMES);
        SendPacket(packet);
    }
    public void SendDailayMaxTimes()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_GET_DAILY_MAX_NUM);
        SendPacket(packet);
    }
    /// <summary>
    /// Replaces the hero's daily counters. Each entry is read as VIP type, current times and max
    /// times.
    /// </summary>
    void HandleDailayMaxTimesResp(NetPacket recvPacket)
    {
        uint numbers = 0;
        recvPacket.Read(out numbers);
        Hero.MyHero.m_gg_dataCount.Clear();
        
        for(int i=0;i<numbers;++i)
        {
            Hero.DailyQuest oneDailyQuest = new Hero.DailyQuest();
            recvPacket.Read(out oneDailyQuest.vipType);
            recvPacket.Read(out oneDailyQuest.curTimes);
            recvPacket.Read(out oneDailyQuest.maxTimes);
            Hero.MyHero.m_gg_dataCount.Add(oneDailyQuest);
        }

        MPEventManager.Instance.AddNewEvent(MPETypes.DAILYQUEST_MAX_NUM);
    }
    /// <summary>
    /// Asks whether more entries of a VIP service can be bought. The reply
    /// `SMSG_CHECK_VIP_BUY_TIMES_RESP` is handled by `HandlePlayerCheckBuyTimeResp`.
    /// </summary>
    public void SendBuyInstanceTimes(VipService.VIPSERVICETYPE type)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_CHECK_VIP_BUY_TIMES);
        packet.InitMemory(256);
        packet.Write((uint)type);
        SendPacket(packet);
    }

    /// <summary>
    /// 购买次数
    /// </summary>
    /// <param name="recvPacket"></param>
    void HandlePlayerCheckBuyTimeResp(NetPacket recvPacket)
    {
        // The layout depends on this flag. When buying is allowed, it is followed by used count,
        // VIP times, shop type, price, currency type and item id. When it is not, only the shop
        // type follows.
        bool canbuy;
        recvPacket.Read(out canbuy);

        if (canbuy)
        {
            uint _type;
            uint tempCalled;
            recvPacket.Read(out tempCalled);
            uint viptimes;
            recvPacket.Read(out viptimes);
            recvPacket.Read(out _type);
            uint moneynum;
            recvPacket.Read(out moneynum);
            uint moneytype;
            recvPacket.Read(out moneytype);
            uint itemid;
            recvPacket.Read(out itemid);
            // Purchasable count = VIP times − used. Example: 5 − 2 = 3. It is passed as format
            // argument 3, after price, currency name and item id, with VIP times as argument 4.
            uint addtimes = viptimes - tempCalled;

            // For the rift shop type, the can-buy result is remembered in `isCheckBuyScrect`. The
            // very first rift reply of the session then returns here without a dialog.
            if(_type == (uint)SHOP_TYPE.SHOP_TYPE_RIFT)
                isCheckBuyScrect = canbuy;

            if(isFirstCheckBuyScrect && _type == (uint)SHOP_TYPE.SHOP_TYPE_RIFT){
                isFirstCheckBuyScrect = false;
                return;
            }

            string content = DataManager.GetStringLangById(520000390);
            if (_type == (uint)SHOP_TYPE.SHOP_TYPE_RIFT)
            {
                content = DataManager.GetStringLangById(520000675);
            }
            else if (_type == (uint)SHOP_TYPE.SHOP_TYPE_EVIL_PRETEND_VICTORY)
            {
                content = DataManager.GetStringLangById(520000674);
            }
            string msg = string.Format(content, moneynum, DataManager.GetCurrencyTypeName((CurrencyType)moneytype), itemid, addtimes, viptimes);
            // A rift check that did not come from the NPC adds a "don't ask again" toggle, handled
            // by `SetSecretValue`. One that came from the NPC clears the NPC flag and asks
            // plainly. Every path's OK sends `SendBuyTime` with the shop type.
            if (_type == (uint)SHOP_TYPE.SHOP_TYPE_RIFT && !NpcViewForm.isClickNPC_secret)
            {
                MessageManager.Instance.PopMsgBox(msg, DataManager.GetCommandName(CommandName.eOK), x =>
                {
                    SendBuyTime(_type);
                }, DataManager.GetCommandName(CommandName.eCancel), null, DataManager.GetStringLangById(520000686), SetSecretValue, false);
            }
            else if (_type == (uint)SHOP_TYPE.SHOP_TYPE_RIFT && NpcViewForm.isClickNPC_secret)
            {
                NpcViewForm.isClickNPC_secret = false;
                MessageManager.Instance.PopMsgBox(msg, DataManager.GetCommandName(CommandName.eOK), x =>
                {
                    SendBuyTime(_type);
                }, DataManager.GetCommandName(CommandName.eCancel), null);
            }
            else
            {
                MessageManager.Instance.PopMsgBox(msg, DataManager.GetCommandName(CommandName.eOK), x =>
                {
                    SendBuyTime(_type);
                }, DataManager.GetCommandName(CommandName.eCancel), null);
            }
        }
        else
        {

            // Refusal path: after the same rift and first-reply handling, one OK/Cancel box is
            // shown. Its text is swapped only for the evil-pretend shop type.
            string ContentMSG = DataManager.GetStringLangById(520000389);
            uint type;
            recvPacket.Read(out type);
            if (type == (uint)SHOP_TYPE.SHOP_TYPE_RIFT)
                isCheckBuyScrect = canbuy;

            if (isFirstCheckBuyScrect && type == (uint)SHOP_TYPE.SHOP_TYPE_RIFT)
            {
                isFirstCheckBuyScrect = false;
                return;
            }

            if (type == (uint)SHOP_TYPE.SHOP_TYPE_EVIL_PRETEND_VICTORY)
                ContentMSG = DataManager.GetStringLangById(98335293);

            //可以购买，但是已经超出最大限制。
            MessageManager.Instance.PopMsgBox(ContentMSG, DataManager.GetCommandName(CommandName.eOK), null, DataManager.GetCommandName(CommandName.eCancel), null);          
        }
    }


    /// <summary>
    /// Per-hero "don't ask again" record kept in two parallel `GameSetting` lists indexed together:
    /// hero names and server times. Turning the toggle on stores the current server time, updating
    /// the hero's entry or appending a new one. Turning it off zeroes the existing entry. Settings
    /// are saved after each change.
    /// </summary>
    public void SetSecretValue(MessageBoxHaveToggle box)
    {
        if (box.isToggleValue)
        {
            bool isContiu = false;
            for(int i=0;i<GameSetting.Instance.heroNamesSecret.Count;++i){

                if(GameSetting.Instance.heroNamesSecret[i] == Hero.MyHero.Name){
                    GameSetting.Instance.sysTimesSecret[i] = Hero.MyHero.GameServerTime;
                    GameSetting.Instance.Save();
                    isContiu = true;
                    break;
                }
            }
            
            if(!isContiu){
                GameSetting.Instance.heroNamesSecret.Add(Hero.MyHero.Name);
                GameSetting.Instance.sysTimesSecret.Add(Hero.MyHero.GameServerTime);
                GameSetting.Instance.Save();
            }

        }else{

            for(int i=0;i<GameSetting.Instance.heroNamesSecret.Count;++i){

                if(GameSetting.Instance.heroNamesSecret[i] == Hero.MyHero.Name){
                    GameSetting.Instance.sysTimesSecret[i] = 0;
                    GameSetting.Instance.Save();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Sends the shop type the player confirmed. The reply is handled by `HandleBuyTimesResp`.
    /// </summary>
    public void SendBuyTime(uint type)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_BUY_VIP_TIMES);
        packet.Write(type);
        SendPacket(packet);
    }

    /// <summary>
    /// Shows an OK box whose button runs `ExitGame`, so acknowledging it leaves to the login scene.
    /// </summary>
    void HandleCheckCheat(NetPacket recvPackey)
    {
        MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000803), DataManager.GetCommandName(CommandName.eOK), u => { ExitGame(u); });
    }
    #endregion

    #region 挂机奖励
    public void SendGetEnergyReward(uint rewardId)
    {
    }

    void HandleGetEnergyRewardResp(NetPacket packet)
    {
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000382), true);
    }
    #endregion
    /// <summary>
    /// Leaves to the login scene. The waiting forms are cleared, the retry counters are reset so no
    /// reconnect continues, the session is stopped, and then the scene changes. Kick reason 108, a
    /// failed reconnect and the cheat check all reach this.
    /// </summary>
    void ExitGame(MessageBox messageBox)
    {
        WaitingUILayer.Instance.ClearAllForms();
        CleanReConntectionState();
        StopSession();
        AppGame.Instance.EnterLoginScene();
    }

    #region 王城祈福
    /// <summary>
    /// Sends the bless type as a byte, then the chosen code.
    /// </summary>
    public void SendBless(byte blessType, uint code)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_BLESS);
        packet.Write(blessType);
        packet.Write(code);
        SendPacket(packet);
    }

    /// <summary>
    /// Zero-pads codes to three digits: 7 → "007", 42 → "042", 999 → "999". Values of 1000 or more
    /// return an empty string.
    /// </summary>
    string GetStrCode(uint cod)
    {
        string code = string.Empty;
        if (cod < 10)
        {
            code = "00" + cod.ToString();
        }
        else if (cod < 100)
        {
            code = "0" + cod.ToString();
        }
        else if (cod < 1000)
        {
            code = cod.ToString();
        }
        return code;
    }
    /// <summary>
    /// Result 0 reads the new code and inserts it at the front of `oldBlessCodes`, so the latest
    /// code is listed first. Result 2401 reads an error byte that picks one of three texts. Result
    /// 2402 reads a wait time in seconds and shows it in minutes rounded up: 61 → 2. Results 502
    /// and 518 show the same text.
    /// </summary>
    void HandleBlessResp(NetPacket packet)
    {
        uint result;
        packet.Read(out result);
        switch (result)
        {
            case 2400:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000388), true);
                }
                break;
            case 0:
                {
                    uint blesscode;
                    packet.Read(out blesscode);
                    oldBlessCodes.Insert(0, GetStrCode(blesscode));
                }
                break;
            case 502:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000251), true);
                }
                break;
            case 2401:
                {
                    byte errcode;
                    packet.Read(out errcode);
                    if (errcode == 0)
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000355), true);
                    else if (errcode == 1)
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000386), true);
                    else
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000385), true);
                }
                break;
            case 2402:
                {
                    uint lasttime;
                    packet.Read(out lasttime);
                    HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000384), (uint)Mathf.Ceil((float)lasttime / 60f)), true);
                }
                break;
            case 518:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000251), true);
                break;
        }
    }
    void HandleBlessReward(NetPacket packet)
    {
        uint blessNum;
        packet.Read(out blessNum);
        uint code;
        packet.Read(out code);
        uint itemId;
        packet.Read(out itemId);
        uint itemNum;
        packet.Read(out itemNum);
    }

    public void SendBlessSelfHistory()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_BLESS_SELF_HISTORY);
        SendPacket(packet);
    }
    /// <summary>
    /// Bless round history, rebuilt by `HandleBlessHistoryResp`. `HandleBlessSelfHistoryResp`
    /// attaches the player's own entries to it, and `HandleBlessRewardResp` updates their state.
    /// </summary>
    public List<UIItemData> blessHistorys = new List<UIItemData>();
    /// <summary>
    /// Formatted three-digit codes, newest first after a successful bless.
    /// </summary>
    public List<string> oldBlessCodes = new List<string>();
    /// <summary>
    /// One state per chapter in the order received, filled by `HandleEpicInfoResp`.
    /// </summary>
    public List<uint> chapterState = new List<uint>();
    public List<uint> insRewardId = new List<uint>();
    /// <summary>
    /// Groups the player's own bless entries by round number, then attaches each group to the first
    /// history row with the same round. The history must already be loaded, because groups with no
    /// matching row are discarded. Fields per entry: id, round, code, money, state.
    /// </summary>
    void HandleBlessSelfHistoryResp(NetPacket packet)
    {
        Dictionary<uint, List<UIItemData>> templist = new Dictionary<uint, List<UIItemData>>();
        byte cnt = 0;
        packet.Read(out cnt);
        for (int i = 0; i < cnt; ++i)
        {
            BlessInfo info = new BlessInfo();
            packet.Read(out info.id);
            packet.Read(out info.blessNum);
            uint code;
            packet.Read(out code);
            info.code = GetStrCode(code);
            packet.Read(out info.money);
            packet.Read(out info.state);
            List<UIItemData> datalist;
            if (templist.TryGetValue(info.blessNum, out datalist) == false)
            {
                datalist = new List<UIItemData>();
            }
            datalist.Add(info);
            templist[info.blessNum] = datalist;
        }
        foreach (KeyValuePair<uint, List<UIItemData>> pair in templist)
        {
            foreach (BlessHistory bs in blessHistorys)
            {
                if (pair.Key == bs.blessNum)
                {
                    bs.m_items = pair.Value;
                    break;
                }
            }
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.BLESS_SEARCH_INFO_REFRESH);
    }

    public void SendBlessRewardGet(uint id)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_BLESS_REWARD_GET);
        packet.Write(id);
        SendPacket(packet);
    }

    /// <summary>
    /// Wire order: result, entry id, money. On result 0, the matching entry in every history row is
    /// marked collected, a hint shows the money as bind gold, and `BLESS_SEARCH_INFO_REFRESH` is
    /// raised with the id. Other results do nothing.
    /// </summary>
    void HandleBlessRewardResp(NetPacket packet)
    {
        uint ret;
        packet.Read(out ret);
        uint id;
        packet.Read(out id);
        uint money;
        packet.Read(out money);
        if (ret == 0)
        {
            for (int i = blessHistorys.Count - 1; i >= 0; --i)
            {
                BlessHistory bhis = (BlessHistory)blessHistorys[i];
                for (int j = 0; j < bhis.m_items.Count; ++j)
                {
                    if ((bhis.m_items[j] as BlessInfo).id == id)
                    {
                        (bhis.m_items[j] as BlessInfo).state = (int)BLESSSTATE.BLESSSTATE_STATE_GETTED;
                        break;
                    }
                }
            }
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000383), money, DataManager.GetCurrencyTypeName(CurrencyType.eBindGold)), true);
            MPEventArgs args = new MPEventArgs();
            args.Type = MPETypes.BLESS_SEARCH_INFO_REFRESH;
            args.Params.Add(id);
            MPEventManager.Instance.AddNewEvent(args);
        }
    }

    public void SendBlessHistory()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_BLESS_HISTORY);
        SendPacket(packet);
    }
    /// <summary>
    /// Replaces the history. Each round is read as round number, code, pool money and participant
    /// count, followed by that many participants (server id, name, money).
    /// </summary>
    void HandleBlessHistoryResp(NetPacket packet)
    {
        byte cnt;
        packet.Read(out cnt);
        blessHistorys.Clear();
        for (int i = 0; i < cnt; ++i)
        {
            BlessHistory bh = new BlessHistory();
            packet.Read(out bh.blessNum);
            uint code;
            packet.Read(out code);
            bh.code = GetStrCode(code);
            packet.Read(out bh.poolmoney);
            packet.Read(out bh.peopleNum);
            bh.items = new List<BlessHistoryItem>();
            for (uint j = 0; j < bh.peopleNum; ++j)
            {
                BlessHistoryItem item = new BlessHistoryItem();
                packet.Read(out item.gsId);
                packet.Read(out item.name);
                packet.Read(out item.money);
                bh.items.Add(item);
            }
            blessHistorys.Add(bh);
        }

        MPEventManager.Instance.AddNewEvent(MPETypes.BLESS_HISTORY_INFO_REFRESH);
    }

    //请求全服祈福信息
    public void SendBlessInfo()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_BLESS_INFO);
        SendPacket(packet);
    }

    /// <summary>
    /// Stores the round number and pool money, then replaces `oldBlessCodes` with the byte-counted
    /// list of formatted codes.
    /// </summary>
    void HandleBlessInfoResp(NetPacket packet)
    {
        byte codecnt = 0;
        packet.Read(out blessnum);
        packet.Read(out poolmoney);
        packet.Read(out codecnt);
        oldBlessCodes.Clear();
        for (int i = 0; i < codecnt; ++i)
        {
            uint cod;
            packet.Read(out cod);
            oldBlessCodes.Add(GetStrCode(cod));
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.BLESS_INFO_REFRESH);
    }

    #endregion

    #region Epic Mode

    public void SendEpicInfo()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_PLAYER_GET_EPIC_INFO);
        SendPacket(packet);
    }

    /// <summary>
    /// Success shows a hint and sets `m_InstanceSecGetReward`. Already-collected shows a different
    /// hint. Failure and unknown results do nothing.
    /// </summary>
    void HandleInstanceSecRewResp(NetPacket packet)
    {
        uint result;
        packet.Read(out result);
        switch (result)
        {
            case (uint)GreatRiftError.GreatRift_Reward_Suc:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000382), true);
                m_InstanceSecGetReward = true;
                break;
            case (uint)GreatRiftError.GreatRift_Reward_Fail:
                break;
            case (uint)GreatRiftError.GreatRift_Reward_Got:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000829), true);
                break;
            default: break;
        }
    }

    /// <summary>
    /// Wire order: key flag, then item flag. The reply is handled by `HandleInstanceSecRewResp`.
    /// </summary>
    public void SendGetInstanceSecReward(bool iskey, bool isItem)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_PLAYER_GET_RIFT_REWARD);

        packet.Write(iskey);
        packet.Write(isItem);

        SendPacket(packet);
    }

    void HandleEpicDataRefresh(NetPacket packet)
    {
        m_bEpicGet = false;
    }

    /// <summary>
    /// Each chapter is read as an id and a state, but only the state is kept. The position in
    /// `chapterState` therefore follows the order the chapters arrive in. The reward count and both
    /// progress values follow the chapter list.
    /// </summary>
    void HandleEpicInfoResp(NetPacket packet)
    {
        uint chapterCount;
        packet.Read(out chapterCount);
        chapterState.Clear();
        for (int i = 0; i < chapterCount; ++i)
        {
            uint chapter;
            packet.Read(out chapter);
            uint state;
            packet.Read(out state);
            chapterState.Add(state);
        }
        packet.Read(out instanceRewardNum);
        packet.Read(out currChallProgress);
        packet.Read(out nextChallProgress);
        MPEventManager.Instance.AddNewEvent(MPETypes.EPIC_INFO);
        m_bEpicGet = true;
    }

    public void SendInstanceReward()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_PLAYER_GET_EPIC_SUBCHAPTER_REWARD);
        SendPacket(packet);
    }
    /// <summary>
    /// Replaces `insRewardId` with the counted ids, then reads the success flag into
    /// `isInsRewardSuc`.
    /// </summary>
    void HandleInsRewardGetResp(NetPacket packet)
    {
        insRewardId.Clear();
        uint rewardCount;
        packet.Read(out rewardCount);
        for (int i = 0; i < rewardCount; ++i)
        {
            uint id;
            packet.Read(out id);
            insRewardId.Add(id);
        }
        packet.Read(out isInsRewardSuc);
        MPEventManager.Instance.AddNewEvent(MPETypes.EPIC_INSTANCE_REWARD_GET);
    }

    public void SendCapterReward(uint capter)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_PLAYER_GET_EPIC_CHAPTER_REWARD);
        packet.Write(capter);
        SendPacket(packet);
    }
    /// <summary>
    /// After the chapter number and success flag, the rest of the packet goes to
    /// `ItemHandler.ProcessItemBox`. The event carries chapter and success as `Params` 0 and 1.
    /// </summary>
    void HandleCapRewardGetResp(NetPacket packet)
    {
        uint capter;
        packet.Read(out capter);
        bool success;
        packet.Read(out success);
        ItemHandler.ProcessItemBox(packet);
        MPEventArgs args = new MPEventArgs();
        args.Type = MPETypes.EPIC_CAPTER_REWARD_GET;
        args.Params.Add(capter);
        args.Params.Add(success);
        MPEventManager.Instance.AddNewEvent(args);
    }




    #endregion

    #region 60 get all send packet
    public void SendEexcuteQuest(uint questid)
    {
        NetPacket pack = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_QUEST_EXECUTE);
        pack.Write(questid);
        SendPacket(pack);
    }

    #endregion

    #region EXP Myster
    public void SendEXPMystory()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_PLAYER_GET_EXP_INS_INFO);
        SendPacket(packet);
    }

    /// <summary>
    /// Works out how far the player is from the two refresh thresholds. At or above `refreshExp`,
    /// the first remainder is 0 and the second is `maxNum` minus the excess, floored at 0. Below
    /// it, the first is the gap and the second is the full `maxNum`. Example with refreshExp 100
    /// and maxNum 50: cur 120 gives 0 and 30; cur 160 gives 0 and 0; cur 40 gives 60 and 50.
    /// </summary>
    void HandleEXPMystory(NetPacket packet)
    {
        uint ascExp;
        uint curWave;
        uint curExp;
        uint refreshExp;
        uint refreshNum;
        uint maxNum;
        uint times;
        packet.Read(out ascExp);
        packet.Read(out curWave);
        packet.Read(out curExp);
        packet.Read(out refreshExp);
        packet.Read(out refreshNum);
        packet.Read(out maxNum);
        packet.Read(out times);

        uint needdaExpRefreshMax = 0;
        uint needExpRefreshMax = 0;
        
        if (curExp >= refreshExp)
        {
            needdaExpRefreshMax = 0;
            if ((curExp - refreshExp) >= maxNum)
            {
                needExpRefreshMax = 0;
            }
            else
            {
                needExpRefreshMax = maxNum - (curExp - refreshExp);
            }
        }
        else
        {
            needdaExpRefreshMax = refreshExp - curExp;
            needExpRefreshMax = maxNum;
        }

        // Entry is allowed while either remainder is above 0. Only the cur 160 case above blocks
        // it.
        if (needdaExpRefreshMax == 0 && needExpRefreshMax == 0)
        {
            canEnterEXPMystory = false;
        }
        else
        {
            canEnterEXPMystory = true;
        }

        // Listeners read the values by position: ascExp, wave, first remainder, refreshExp, second
        // remainder, maxNum, times.
        MPEventArgs arg = new MPEventArgs();
        arg.Type = MPETypes.EXP_MYSTORY;
        arg.Params.Add(ascExp);
        arg.Params.Add(curWave);
        arg.Params.Add(needdaExpRefreshMax);
        arg.Params.Add(refreshExp);
        arg.Params.Add(needExpRefreshMax);
        arg.Params.Add(maxNum);
        arg.Params.Add(times);
     
        MPEventManager.Instance.AddNewEvent(arg);
    }
    #endregion


    #region VIP特权
    /// <summary>
    /// 使用次数
    /// </summary>
    /// 
    public void SendCanUseVipTimes(uint vipType, uint potionId)
    {
        // Wire order: VIP type, then potion id. The reply is handled by
        // `HandleCanUseVipTimesResp`.
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_PLAYER_CAN_USE_VIP_TIMES);
        packet.Write(vipType);
        packet.Write(potionId);
        SendPacket(packet);
    }

    /// <summary>
    /// 使用次数结果
    /// </summary>
    /// <param name="recvPacket"></param>
    void HandleCanUseVipTimesResp(NetPacket recvPacket)
    {
        // Only `MESSAGE_TYPE_VIPTIMES` carries a purchase type, followed by more fields for the
        // mall cases. 2121 and 2122 show their own hints. Anything else does nothing.
        uint result;
        recvPacket.Read(out result);

        uint _vipPurchaseType, _vipitemId;
        string msgContent = string.Empty;

        if (result == (uint)MESSAGE_TYPE.MESSAGE_TYPE_VIPTIMES)
        {
            recvPacket.Read(out _vipPurchaseType);

            if (_vipPurchaseType == (uint)VipService.VIPSERVICETYPE.VIPSERVICETYPE_TEAM_CALL_GANG_MEMBER)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000381),true);
            }
            else if (_vipPurchaseType == (uint)VipService.VIPSERVICETYPE.VIPSERVICETYPE_BUY_MALL_ITEM)
            {
                // Mall-item case: reads the item id, then scans the shop templates for the first
                // `SHOP_TYPE_EXARB` entry selling it. Price, count and shop id stay 0 when none is
                // found. OK buys that shop entry with its count.
                recvPacket.Read(out _vipitemId);

                uint itemNumInShop = 0;
                uint itemShopIdNew = 0;
                uint exArb = 0;
                // `Dictionary` enumeration order decides which entry counts as first if several
                // match.
                foreach (KeyValuePair<uint, UIItemData> pair in ShopItem.mTemplateList)
                {
                    ShopItem item = (ShopItem)pair.Value;
                    if (item.itemid == _vipitemId && item.shopType == (uint)SHOP_TYPE.SHOP_TYPE_EXARB)
                    {
                        itemNumInShop = item.itemNum;
                        itemShopIdNew = item.id;
                        exArb = item.sellprice;
                        break;
                    }
                }

                msgContent = string.Format(DataManager.GetStringLangById(520000380), exArb, DataManager.GetItemName(_vipitemId), itemNumInShop);
                MessageManager.Instance.PopMsgBox(msgContent, DataManager.GetCommandName(CommandName.eOK), messageBox => {SendBuyItemWithDifferentCurrency(itemShopIdNew, itemNumInShop); }, DataManager.GetCommandName(CommandName.eCancel), null);
            }
            else if (_vipPurchaseType == (uint)VipService.VIPSERVICETYPE.VIPSERVICETYPE_BUY_MALL_GOLD)
            {
                // Mall-gold case: reads the item id and then the gold price. The same scan
                // supplies the count and shop id, and the price shown comes from the packet, not
                // the shop entry.
                uint gold;
                recvPacket.Read(out _vipitemId);
                recvPacket.Read(out gold);

                uint itemNumInShop = 0;
                uint itemShopIdNew = 0;
                foreach (KeyValuePair<uint, UIItemData> pair in ShopItem.mTemplateList)
                {
                    ShopItem item = (ShopItem)pair.Value;
                    if (item.itemid == _vipitemId && item.shopType == (uint)SHOP_TYPE.SHOP_TYPE_EXARB)
                    {
                        itemNumInShop = item.itemNum;
                        itemShopIdNew = item.id;
                        break;
                    }
                }

                msgContent = string.Format(DataManager.GetStringLangById(520000379), gold, DataManager.GetItemName(_vipitemId), itemNumInShop);
                MessageManager.Instance.PopMsgBox(msgContent, DataManager.GetCommandName(CommandName.eOK), messageBox => {SendBuyItemWithDifferentCurrency(itemShopIdNew, itemNumInShop); }, DataManager.GetCommandName(CommandName.eCancel), null);
            }
            else if (_vipPurchaseType == (uint)VipService.VIPSERVICETYPE.VIPSERVICETYPE_FREE_RUNE_STONE)
            {
                //提示成功
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000354), true);                
            }
        }
        else if (result == 2121)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000636), true);
            return;
        }
        else if (result == 2122)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000801), true);
            return;
        }
    }
    
    /// <summary>
    /// 请求兑换
    /// </summary>
    public void SendBuyItemWithDifferentCurrency(uint itemId, uint itemNum)
    {
        // Sends the shop entry id and the count chosen in `HandleCanUseVipTimesResp`.
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_BUY_ITEM_WITH_DIFFERENT_CURRENCY);
        packet.Write(itemId);
        packet.Write(itemNum);
        SendPacket(packet);
    }

    /// <summary>
    /// Reads the result and a gold amount. The result is compared with VIP service types: the item
    /// case asks to confirm and sends `SendRuneRevive(3)`, the gold case shows the gold and sends
    /// `SendRuneRevive(4)`, and the free case only shows a hint.
    /// </summary>
    void HandleQuickBuyCheckResp(NetPacket recvPacket)
    {
        uint result;
        recvPacket.Read(out result);

        uint gold;
        recvPacket.Read(out gold);
        string msgContent = string.Empty;

        if (result == (uint)VipService.VIPSERVICETYPE.VIPSERVICETYPE_BUY_MALL_ITEM)
        {
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(520000378), DataManager.GetCommandName(CommandName.eOK), messageBox =>
            {
                SendRuneRevive(3);
            }, DataManager.GetCommandName(CommandName.eCancel), null);
        }
        else if (result == (uint)VipService.VIPSERVICETYPE.VIPSERVICETYPE_BUY_MALL_GOLD)
        {
            msgContent = string.Format(DataManager.GetStringLangById(520000377), gold);
            MessageManager.Instance.PopMsgBox(msgContent, DataManager.GetCommandName(CommandName.eOK), messageBox =>
            {
                SendRuneRevive(4);
            }, DataManager.GetCommandName(CommandName.eCancel), null);
        }
        else if (result == (uint)VipService.VIPSERVICETYPE.VIPSERVICETYPE_FREE_RUNE_STONE)
        {
            //提示成功
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000354), true);
        }        
    }
    #endregion

    #region 下贴创建boss的统一触发

    /// <summary>
    /// Starts the red render effect on a spawned creature, passing the `active` value as read.
    /// </summary>
    void HandleCreatureBossWild(NetPacket recvPacket)
    {
        ulong guid;
        recvPacket.Read(out guid);
        int active;
        recvPacket.Read(out active);

        CreatureController creature = AppGame.Instance.GetGameObjectComponent<CreatureController>(guid);
        if (creature != null)
        {
            creature.GetComponent<RenderSFXComponent>().StartRed(active);
        }
    }
    #endregion

	#region 刷新每日任务
    /// <summary>
    /// Bit 1 of the type byte resets the daily counters: arena joins, gang and random quests, the
    /// gem field, escort counts, ring quest counts and the gang's boss-open count. Bit 2 resets the
    /// apprentice quest count. Example: 3 resets both groups.
    /// </summary>
    void HandleRefreshDaily(NetPacket recPacket)
    {
        byte refreshDailyTyepe = 0;
        recPacket.Read(out refreshDailyTyepe);
        //刷新擂台，军团任务，随机任务
        if ((refreshDailyTyepe & 1) != 0)
        {
            if (Hero.MyHero.m_AsyncSmash != null)
                Hero.MyHero.m_AsyncSmash.hasjoincount = 0;
            Hero.MyHero.gangQuestFinishedCount = 0;
            Hero.MyHero.selfValueMaskObject.SetI32Value(UNIT_FIELDS.UNIT_FIELD_GEM, 0);
            Hero.MyHero.selfValueMaskObject.SetI32Value(UNIT_FIELDS.UNIT_FIELD_RANDOMQUEST, 0);
            Hero.MyHero.gangQuestFinishedCount = 0;
            Hero.MyHero.m_biaojuMan.times = 0;
            Hero.MyHero.m_biaojuMan.attackTimes = 0;
            Hero.MyHero.m_ringdcCount = 0;
            Hero.MyHero.m_ringPerCount = 0;

            MPEventManager.Instance.AddNewEvent(MPETypes.QUEST_RANDOM_DAILY);
            if (Hero.MyHero.m_gang != null)
            {
                Hero.MyHero.m_gang.m_gangInfo.activityOpenBossCount = 0;
            }
        }
        //刷新师徒宗旨
        if ((refreshDailyTyepe & 2) != 0)
        {
            Hero.MyHero.m_QuestStudentdcCount = 0;
        }
    }
    #endregion

    #region 刷新排行榜
    /// <summary>
    /// Empties the cached list for the given type. When that is list 14 and the integral activity
    /// view is the topmost form, the list is requested again at once so the open view refills.
    /// Types with no cached list are ignored.
    /// </summary>
    void HandleRankFinish(NetPacket recPacket)
    {
        int ranklistType = 0;
        recPacket.Read(out ranklistType);
        if (ServerDataCache.Instance._rankListCache[ranklistType] != null)
        {
            ServerDataCache.Instance._rankListCache[ranklistType].Clear();
            if (MainUILayer.Instance.IsTopmostFormInShowByType(FormType.FORM_TYPE_INTEGRAL_ACTIVITY_MAIN_VIEW) && ranklistType == 14)
            {
                GameSession.Instance.SendGetRankingList(14);
            }
        }
    }

    #endregion

    #region 提示领取魔族领代币徽章
    void Handle_Demon_HonorLv_Resp(NetPacket recPacket)
    {
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000261), true);
    }
    #endregion

    #region 

    /// <summary>
    /// The effect id selects a resource path. Unknown ids, or objects that are not spawned, play
    /// nothing.
    /// </summary>
    void HandlePlayerEffect(NetPacket recvPacket)
    {
        ulong heroGuid = 0;
        uint effectid = 0;
        recvPacket.Read(out heroGuid);
        recvPacket.Read(out effectid);
        LocatableController lpc = AppGame.Instance.GetGameObject(heroGuid);
        if (lpc == null)
        {
            return;
        }
        ResourceNodeInfo effectinfo = null;
        if (ResourceNodeInfo.mTemplateList.TryGetValue(effectid, out effectinfo))
        {
            EffectManager.Instance.PlayEffect(lpc, effectinfo.path, lpc.gameObject, true, false, null);
        }
    }
    /// <summary>
    /// Id 0 is ignored. Otherwise the cinematic plays with the skip flag.
    /// </summary>
    void HandlePlayerCinematic(NetPacket recvPacket)
    {
        uint cinematicId = 0;
        bool isSkip = false;
        recvPacket.Read(out cinematicId);
        recvPacket.Read(out isSkip);
        if (cinematicId != 0)
        {
            CinematicManager.Instance.PlayerCinematic(cinematicId, isSkip);
        }
    }

    /// <summary>
    /// A `SlowMotion` component is added to the main camera on first use. The packet order is
    /// percent, then time.
    /// </summary>
    void HandleStartSlowMotion(NetPacket recvPacket)
    {
        SlowMotion slowMotion = Camera.main.GetComponent<SlowMotion>();
        if (slowMotion == null)
        {
            slowMotion = Camera.main.gameObject.AddComponent<SlowMotion>();
        }
        uint time;
        uint percent;
        recvPacket.Read(out percent);
        recvPacket.Read(out time);
        slowMotion.StartSlowMotion(percent, time, true);
    }

    /// <summary>
    /// Sends nothing without a team, or without a quest in the log slot at index
    /// `QUEST_STATUS_GIVENUP`. Team types other than normal get a hint instead. The packet carries
    /// that slot's quest id.
    /// </summary>
    public void SendQuestTeamEnterGhost()
    {
        if (MyHero.m_Team == null)
        {
            return;
        }

        if (MyHero.m_QuestLogs[(int)QUEST_STATUS.QUEST_STATUS_GIVENUP] == null)
        {
            return;
        }

        if (Hero.MyHero.m_Team.m_teamType != TEAM_TYPE.TEAM_NORMAL)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98321032), true);
            return;
        }

        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_TEAM_QUEST_ENTER_GHOST);
        packet.Write(MyHero.m_QuestLogs[(int)QUEST_STATUS.QUEST_STATUS_GIVENUP].GetQuestId());
        SendPacket(packet);
        return;
    }

    /// <summary>
    /// Read order: ghost GUID (written straight into the hero), ghost map id, flag. The ghost type
    /// comes from the hero's stored GUID. Objects to remove are collected first and deleted after
    /// all loops, which keeps `DeleteGameObject` calls out of the `foreach` loops over `AppGame`'s
    /// dictionaries.
    /// </summary>
    void HandleQuestEnterGhost(NetPacket recvPacket)
    {
        int ghostMapID = 0;
        bool preentMe = true;
        recvPacket.Read(out MyHero.ghostMapGUID.ghostGUID);
        recvPacket.Read(out ghostMapID);
        recvPacket.Read(out preentMe);
        List<ulong> deleteID = new List<ulong>();
        // With the flag set, every creature not escorting the hero is removed.
        if (preentMe)
        {
            foreach (KeyValuePair<ulong, LocatableController> idc in AppGame.Instance.m_CreatureDir)
            {
                CreatureController creature = idc.Value.GetComponent<CreatureController>();
                if (creature.m_Creature.m_pEscortPlayerGUID != Hero.MyHero.GuidLow)
                {
                    deleteID.Add(idc.Key);
                }
            }
        }
        // The NPC layer is hidden both through the map cell manager and, further down, through the
        // camera culling mask.
        MapCellManager.Instance.ShowLayer(LayerMask.NameToLayer("NpcLayer"), false);
        // 1v1 removes every other player and every mine. Normal removes players outside the hero's
        // team (all of them without a team) and every mine, hides ghost-map NPCs and turns on auto
        // action. Soldier removes players outside the hero's gang.
        switch ((uint)MyHero.ghostMapGUID.GHOSTTYPE)
        {
            case (uint)GhostMapType.GHOST_1V1:
                {
                    foreach (KeyValuePair<ulong, LocatableController> idp in AppGame.Instance.m_PlayersDir)
                    {
                        LocatableController player = idp.Value.GetComponent<LocatableController>();

                        if (player.MyGuid != Hero.MyHero.Guid)
                        {
                            deleteID.Add(idp.Key);
                        }
                    }
                    foreach (KeyValuePair<ulong, LocatableController> idi in AppGame.Instance.m_MineDir)
                    {
                        MineController mine = idi.Value.GetComponent<MineController>();
                        deleteID.Add(idi.Key);
                    }
                }
                break;
            case (uint)GhostMapType.GHOST_NORMAL:
                {
                    Team mT = MyHero.m_Team;
                    foreach (KeyValuePair<ulong, LocatableController> idp in AppGame.Instance.m_PlayersDir)
                    {
                        PlayerController player = idp.Value.GetComponent<PlayerController>();
                        if (mT == null || !mT.HasPlayer(player.MyGuid))
                        {
                            deleteID.Add(idp.Key);
                        }
                    }
                    foreach (KeyValuePair<ulong, LocatableController> idi in AppGame.Instance.m_MineDir)
                    {
                        MineController mine = idi.Value.GetComponent<MineController>();
                        deleteID.Add(idi.Key);
                    }

                    foreach (KeyValuePair<uint, LocatableController> idi in AppGame.Instance.m_GMapDir)
                    {
                        LocatableController npc = (idi.Value.GetComponent<LocatableController>());
                        if (ObjectDef.GET_TYPE(npc._locatable.Guid) == (uint)TYPEID.TYPEID_GHOSTMAP_NPC)
                        {
                            npc.ShowSelf(false, false, false);
                        }
                    }
                    Hero.MyHero.IsAutoAction = true;
                }
                break;

            case (uint)GhostMapType.GHOST_SOLDIER:
                {
                    Gang gang = MyHero.m_gang;
                    foreach (KeyValuePair<ulong, LocatableController> idp in AppGame.Instance.m_PlayersDir)
                    {
                        PlayerController player = idp.Value.GetComponent<PlayerController>();
                        if (gang == null || !gang.HasPlayer((uint)player.MyGuid))
                        {
                            deleteID.Add(idp.Key);
                        }
                    }
                }
                break;
            default: break;
        }

        for (int i = 0; i < deleteID.Count; i++)
        {
            AppGame.Instance.DeleteGameObject(deleteID[i]);
        }
        MapCellManager.Instance.ClearHeroCell();
        // Clears only the NPC layer's bit. Example: layer 9 means `mask &= ~512`.
        CameraController.Instance.CullingMask &= ~(1 << LayerMask.NameToLayer("NpcLayer"));
        MPEventManager.Instance.AddNewEvent(MPETypes.GHOST_MAP_DATA_REFRESH);
        MPEventManager.Instance.AddNewEvent(MPETypes.QUEST_UPDATE);
    }
 
    /// <summary>
    /// Request with no payload. The leave is carried out in `HandleQuestLeaveGhost`.
    /// </summary>
    public void SendQuestTeamLeaveGhost()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_TEAM_QUEST_LEAVE_GHOST);
        SendPacket(packet);
        return;
    }

    /// <summary>
    /// Does nothing without a hero controller. A normal ghost map also clears team following, stops
    /// pathfinding and ends auto action. Then every creature, every drop and every other player is
    /// deleted, the NPC layer bit is restored in the culling mask, and the stored ghost GUID is
    /// zeroed.
    /// </summary>
    void HandleQuestLeaveGhost(NetPacket recvPacket)
    {
        if (MyHero.Controller == null)
        {
            return;
        }
        GhostGUID ghostID = new GhostGUID();
        recvPacket.Read(out ghostID.ghostGUID);
        // The type comes from a `GhostGUID` built from the packet, not from the hero's stored
        // value.
        if (ghostID.GHOSTTYPE == (uint)GhostMapType.GHOST_NORMAL)
        {
            MyHero.Controller.m_TeamFollowTargetComponent.CleanAll();
            MyHero.Controller.m_MovementComponent.StopFindWay(false);
            MyHero.Controller.EndAutoAction();
        }
        List<ulong> deleteID = new List<ulong>();

        foreach (KeyValuePair<ulong, LocatableController>  idc in AppGame.Instance.m_CreatureDir)
        {
            CreatureController creature = idc.Value.GetComponent<CreatureController>();
            deleteID.Add(creature.MyGuid);
        }

        foreach (KeyValuePair<ulong, LocatableController> idi in AppGame.Instance.m_DropDir)
        {
            LocatableController item = (idi.Value.GetComponent<LocatableController>());
            deleteID.Add(item.MyGuid);
        }
        foreach (KeyValuePair<ulong, LocatableController> idp in AppGame.Instance.m_PlayersDir)
        {
            PlayerController player = idp.Value.GetComponent<PlayerController>();
            if (player.MyGuid != Hero.MyHero.Guid)
            {
                deleteID.Add(player.MyGuid);
            }
        }
        for (int i = 0; i < deleteID.Count; i++)
        {
            AppGame.Instance.DeleteGameObject(deleteID[i]);
        }
        CameraController.Instance.CullingMask |= 1 << LayerMask.NameToLayer("NpcLayer");
        MyHero.ghostMapGUID.ghostGUID = 0;
        MPEventManager.Instance.AddNewEvent(MPETypes.GHOST_MAP_DATA_REFRESH);
        MPEventManager.Instance.AddNewEvent(MPETypes.QUEST_UPDATE);
        // A move that was waiting for the ghost exit resumes: the quest giver is switched back on,
        // if spawned, and the move is reported finished.
        if (Hero.MyHero.MyMoveToAction.moveType == MoveToAction.MoveToType.MOVE_TO_WAIT_EXITGHOST_AND_QUEST)
        {
            LocatableController questLocController = AppGame.Instance.GetGameObjectComponent<LocatableController>((ulong)Hero.MyHero.MyMoveToAction.questPrototype.questGiverId);
            if (questLocController != null)
                questLocController.SetLogicActive(true);
            Hero.MyHero.OnMoveFinished(true);
        }
    }

    /// <summary>
    /// Clears the ghost GUID and refreshes listeners, without deleting any objects.
    /// </summary>
    void HandleFinishedLeaveGhost(NetPacket packet)
    {
        MyHero.ghostMapGUID.ghostGUID = 0;
        MPEventManager.Instance.AddNewEvent(MPETypes.GHOST_MAP_DATA_REFRESH);
        MPEventManager.Instance.AddNewEvent(MPETypes.QUEST_UPDATE);
    }
#endregion

    #region 
    /// <summary>
    /// A creature script gets an `AutomatComponent`, added on first use, and loads the script. The
    /// hero is then put into idle with the auto-NPC click action. Unknown guids do nothing.
    /// </summary>
    void HandleCreatureScriptStart(NetPacket recvPacket)
    {
        ulong guid;
        uint infoid = 0;
        recvPacket.Read(out guid);
        recvPacket.Read(out infoid);
        LocatableController pc = AppGame.Instance.GetGameObject(guid);
        if (pc != null)
        {
            AutomatComponent CreatureAI = pc.GetComponent<AutomatComponent>();
            if (CreatureAI == null)
            {
                CreatureAI = pc.gameObject.AddComponent<AutomatComponent>();
            }
            CreatureAI.LoadAutomat(infoid);

            Hero.MyHero.Controller.m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_IDLE);
            Hero.MyHero.Controller.SetClickAction(PlayerController.Click_Action.C_AutoNPC);
        }
    }

    /// <summary>
    /// The same automat mechanism at scene level, attached to the `AppGame` object.
    /// </summary>
    void HandleRunScript(NetPacket recvPacket)
    {
        uint infoid = 0;
        recvPacket.Read(out infoid);
        AutomatComponent sceneAI = AppGame.Instance.gameObject.GetComponent<AutomatComponent>();
        if (sceneAI == null)
        {
            sceneAI = AppGame.Instance.gameObject.AddComponent<AutomatComponent>();
        }
        sceneAI.LoadAutomat(infoid);
    }

    /// <summary>
    /// Records an opened switch on the hero controller, then recomputes its target.
    /// </summary>
    void HandleSwitchOpen(NetPacket recvPacket)
    {
        uint switchid = 0;
        recvPacket.Read(out switchid);
        Hero.MyHero.Controller.openSwitch.Add(switchid);
        Hero.MyHero.Controller.ResetTargetNew();
    }
    #endregion

    #region  成就
    /// <summary>
    /// Creates the tracking entry for an unknown condition, then reads its count and achievement
    /// id. When `GetCurrFinishedState` returns an achievement, the tip form shows it. The refresh
    /// event fires in every case.
    /// </summary>
    void HandleAchievementOneUpdate(NetPacket recvPacket)
    {
        uint conditionId = 0;
        recvPacket.Read(out conditionId);
        AchievementData logicData = null;
        MyHero._achievements.TryGetValue(conditionId, out logicData);
        if (logicData == null)
        {
            logicData = new AchievementData();
            logicData.conditionProtoId = conditionId;
            MyHero._achievements.Add(conditionId, logicData);
        }
        recvPacket.Read(out logicData.num);
        recvPacket.Read(out logicData.achievenemId);
        Achievement mainData = logicData.GetCurrFinishedState();
        if (mainData != null)
        {
            AchievementTipView achievementWnd = HintUILayer.Instance.PushForm(FormType.FORM_TYPE_Achieve) as AchievementTipView;
            achievementWnd.ShowContent(mainData, false);
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.ACHIEVEMTNT_REFRESH);

    }
    /// <summary>
    /// Returns whether `modifier` is held; the `first` argument does not affect the result.
    /// </summary>
    public bool IsInputKey(KeyCode first, KeyCode modifier)
    {
        if (Input.GetKey(modifier))
        {
            return true;
        }
        return false;
    }

    public void SendAchievementFinished(uint achievementId)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_ACHIEVEMENT_FINISHED);
        packet.Write(achievementId);
        SendPacket(packet);
    }

    /// <summary>
    /// A false flag shows a hint and stops. Otherwise the condition and reward ids follow.
    /// Permanent achievements (`limitDay` 0) add their attribute bonus unless `rewardattrid` is -1,
    /// add score, and store the reward id on the tracked entry. Daily ones add seven-day score and
    /// set a flag bit.
    /// </summary>
    void HandleAchievementFinishedResp(NetPacket recvPacket)
    {
        bool res;
        recvPacket.Read(out res);
        if (res == false)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000130), true);
            return;
        }
        uint conditionId;
        uint rewardId;
        recvPacket.Read(out conditionId);
        recvPacket.Read(out rewardId);
        Achievement mainData;
        if (Achievement.mTemplateList.TryGetValue(conditionId, out mainData))
        {
            if (mainData.limitDay == 0)
            {
                // 只有永久的,每日的成就没有属性奖励
                if (mainData.rewardattrid != -1)
                {
                    MyHero.achievementAttr[mainData.rewardattrid] += (int)mainData.rewardattnum;
                }
                MyHero.achievementScore += mainData.score;
                AchievementData data = null;
                if (MyHero._achievements.TryGetValue(mainData.conditionid, out data))
                {
                    data.achievenemId = rewardId;
                }
            }
            else
            {
                // 每日的
                MyHero.achievementSevenScore += mainData.score;
                int index = 0;
                int sub = 0;
                if (DataManager.Instance.GetAchievementIndex(conditionId, ref index, ref sub))
                {
                    // `index` is 1-based, so it is lowered by one; `sub` is the bit number.
                    // Example: index 2 and sub 5 sets bit value 32 in element 1.
                    Hero.MyHero.achievementFlag[index - 1] |= (1u << sub);
                }
            }

            // 奖励
            // A daily achievement's rewardattrid is its item, as its seven-day row shows it; a permanent one's is an attribute.
            if (mainData.limitDay != 0 && mainData.rewardattrid != 0)
            {
                List<UIItemData> reward = new List<UIItemData>();
                UIGameItemData tempItem = Item.CreateGameItemData((uint)mainData.rewardattrid, mainData.rewardattnum);
                reward.Add(tempItem);
                HintUILayer.Instance.PopMsgBox(reward);
            }

            // Every recognised condition ends with the score hint, an event and a sound. Unknown
            // conditions show nothing.
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000376),mainData.score),true);
            MPEventManager.Instance.AddNewEvent(MPETypes.ACHIEVEMENT_GET_BACK);
            AudioController.Play("ui_38");
        }
    }

    /// <summary>
    /// Refuses with a hint when the bag has no free slot, so no request is sent.
    /// </summary>
    public void SendAchievementReward(byte rewardId)
    {
        if (Hero.MyHero.GetItemStorage().GetFreeBagNum() < 1)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000751), true);
            return;
        }
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_ACHIEVEMENT_REWARD);
        packet.Write(rewardId);
        SendPacket(packet);
    }

    /// <summary>
    /// `rewardachieveid` packs two byte ids: the high byte holds the last item reward (ids above
    /// 100) and the low byte the last money reward. Example: 0x6503 with reward 4 becomes 0x6504,
    /// and with reward 102 becomes 0x6603. Unknown reward ids leave it unchanged. The event fires
    /// in every case.
    /// </summary>
    void HandleAchievementRewardResp(NetPacket recvPacket)
    {
        byte rewardId;
        recvPacket.Read(out rewardId);
        byte rewardHight = (byte)(MyHero.rewardachieveid >> 8);
        byte rewardLow = (byte)MyHero.rewardachieveid;
        AchievementReward achieReward;
        if (AchievementReward.mTemplateList.TryGetValue(rewardId, out achieReward))
        {
            List<UIItemData> reward = new List<UIItemData>();
            if (rewardId > 100)
            {
                MyHero.rewardachieveid = (ushort)(rewardId << 8 | rewardLow);
                reward.Add(Item.CreateGameItemData(achieReward.rewardItemId, achieReward.rewardItemNum));
            }
            else
            {
                MyHero.rewardachieveid = (ushort)(rewardHight << 8 | rewardId);
                reward.Add(Item.CreateGameItemDataMoney(CurrencyType.eBindGold, achieReward.rewardMoney));
            }
            HintUILayer.Instance.PopMsgBox(reward);
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.ACHIEVEMENT_REWARD_GET_BACK);
    }
    #endregion

    #region 玩家升级相关
    public void SendPlayerExpUpgradeLevel()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_EXP_UPGRADE_LEVEL);
        SendPacket(packet);
    }

    /// <summary>
    /// Only `ExpUpgradeSuccess` raises an event; the error results do nothing.
    /// </summary>
    void HandlePlayerExpUpgradeLevelResp(NetPacket recvPacket)
    {
        uint res;
        recvPacket.Read(out res);
        switch (res)
        {
            case (uint)ExpError.ExpUpgradeError:
                break;
            case (uint)ExpError.ExpUpgradeExpLimit:
                break;
            case (uint)ExpError.ExpUpgradeLevelLimit:
                break;
            case (uint)ExpError.ExpUpgradeSuccess:
                MPEventManager.Instance.AddNewEvent(MPETypes.HERO_UP_EXP_LEVEL);
                break;
        }
    }
    #endregion

    public void SendCinematicEnd(uint cinematicId)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_PLAYER_CINEMATIC_END);
        packet.Write(cinematicId);
        SendPacket(packet);
    }

    /// <summary>
    /// The state byte comes first. Exactly three entries follow, each led by a killed flag. A
    /// killed entry carries the player name and a flag that, when set, is followed by the gang
    /// name. `hasKiller` and `worldBossKillData` are replaced, one element per entry.
    /// </summary>
    void HandleWorldBossResp(NetPacket packet)
    {
        packet.Read(out worldBossState);
        worldBossKillData.Clear();
        hasKiller.Clear();
        for (int i = 0; i < 3; i++)
        {
            bool isPlayerClean;
            bool hasKill = false;
            packet.Read(out hasKill);
            hasKiller.Add(hasKill);
            DailyQuestTipsMoZhuKillData info = new DailyQuestTipsMoZhuKillData(null, null);
            if (hasKill)
            {
                packet.Read(out info.playerName);
                packet.Read(out isPlayerClean);
                if (isPlayerClean)
                {
                    packet.Read(out info.gangName);
                }
            }
            worldBossKillData.Add(info);

        }

        MPEventManager.Instance.AddNewEvent(MPETypes.WorldBoss);
    }

    public void SendWorldBoss()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_GET_WORLD_BOSS_INFO);
        SendPacket(packet);
    }

    public List<bool> hasKiller = new List<bool>();
    /// <summary>
    /// Written from the first byte of the world boss reply.
    /// </summary>
    public byte worldBossState = 0; //领取状态

    public List<DailyQuestTipsMoZhuKillData> worldBossKillData = new List<DailyQuestTipsMoZhuKillData>();

    /// <summary>
    /// Main reward list for the instance result views, filled by `HandleFinishInstance`.
    /// </summary>
    public List<UIItemData> m_lstReward = new List<UIItemData>();

    /// <summary>
    /// Drop reward list, filled for field-boss and after-dungeon maps and emptied at the start of
    /// every instance result.
    /// </summary>
    public List<UIItemData> m_drop_lstReward = new List<UIItemData>();

    /// <summary>
    /// The target object is created on first use. The type and parameter are then read into it in
    /// that order.
    /// </summary>
    public void HandleMapQuestTarget(NetPacket packet)
    {
        if (MyHero.m_MapQuestTarget == null)
        {
            MyHero.m_MapQuestTarget = new MapQuestTarget();
        }
        uint target;
        packet.Read(out target);
        MyHero.m_MapQuestTarget.questtargetType = (MapQuestTarget.QUEST_TARGET)target;
        packet.Read(out MyHero.m_MapQuestTarget.param);
    }

    /// <summary>
    /// Immediately asks whether rift trial times can be bought. The reply path in
    /// `HandlePlayerCheckBuyTimeResp` swallows the first rift answer of the session.
    /// </summary>
    public void HandleSecretTimesResp(NetPacket packet)
    {
        Hero.MyHero.GameServerSession.SendBuyInstanceTimes(VipService.VIPSERVICETYPE.VIPSERVICETYPE_RIFT_TRIAL_BUY_TIMES);    
    }

    #region 修改名字的协议
    public void SendChangeName(string reName)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_CHARACTER_RENAME);
        packet.Write(reName);
        SendPacket(packet);
    }

    /// <summary>
    /// Each known result code shows its own hint; unknown codes show nothing.
    /// </summary>
    public void HandleChangeNameResp(NetPacket recvPacket)
    {
        uint code;
        recvPacket.Read(out code);
        if (code == (uint)CHANGE_NAME_TYPE.CHARACTER_NAME_SUCCESS)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000287), true);
        }
        else if (code == (uint)CHANGE_NAME_TYPE.CHARACTER_NAME_INVALID)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000396), true);
        }
        else if (code == (uint)CHANGE_NAME_TYPE.CHARACTER_NAME_NO_NAME)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000397), true);
        }
        else if (code == (uint)CHANGE_NAME_TYPE.CHARACTER_NAME_RESERVED)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000398), true);
        }
        else if (code == (uint)CHANGE_NAME_TYPE.CHARACTER_NAME_FAILURE)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000399), true);
        }
        else if (code == (uint)CHANGE_NAME_TYPE.CHARACTER_NAME_EXISTED)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000400), true);
        }
    }

    /// <summary>
    /// The new name is applied to the hero when the guid is the hero's, and to any spawned unit
    /// with that guid. The event carries the guid and name as `Params` 0 and 1.
    /// </summary>
    public void HandleChangeNameResult(NetPacket recvPacket)
    {
        ulong guid;
        recvPacket.Read(out guid);
        string name;
        recvPacket.Read(out name);
        if (Hero.MyHero.Guid == guid)
        {
            Hero.MyHero.Name = name;
        }
        UnitController pc = AppGame.Instance.GetGameObjectComponent<UnitController>(guid);
        if (pc != null)
        {
            Unit unit = pc.GetLocatable<Unit>();
            if (unit != null)
            {
                unit.Name = name;
            }
        }

        MPEventArgs args = new MPEventArgs();
        args.Type = MPETypes.CHANGE_NAME_SUC;
        args.Params.Add(guid);
        args.Params.Add(name);
        MPEventManager.Instance.AddNewEvent(args);
        
    }
    #endregion

    /// <summary>
    /// Values stored in `m_overHeadType`. `None_Type` is set by `StopSession`; `Game_Type`,
    /// `Map_Type` and `Auto_Login` are set by the handlers that read them from the server.
    /// </summary>
    public enum ServerOverHeadType
    {
        None_Type = 0,
        Global_Type = 1,
        Game_Type = 2,
        Map_Type = 3,
        Auto_Login = 4,
    }
}
