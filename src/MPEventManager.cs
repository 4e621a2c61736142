/*
 * Queues game events and passes them to subscribed handlers on each Update call. Producers enqueue
 * MPEventArgs through the AddNewEvent overloads or through AddNewRedHintEvent. Update first
 * delivers the main queue in arrival order to onMPEvent, then delivers the red-hint queue to
 * onMPRedHintEvent, and clears each queue after its dispatch. The static Instance is the shared
 * queue. The constructor is public, though, so any other instance holds its own separate queues.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Event ids shared by the battle and red-hint queues. MPE_MAX caps the MPE_ range at 255, so new
/// MPE_ entries belong before MPE_END; the UI events follow MPE_MAX, the red hints last.
/// </summary>
public enum MPETypes
{
    /// <summary>
    /// MPE_NONE is 0, which is the Type of a freshly built MPEventArgs.
    /// </summary>
    MPE_NONE = 0,
    MPE_INITSELFPLAYERTEAM,
    MPE_BEGINNETBATTLE,
    MPE_NETPLAYERUPDATE,
    MPE_NETPLAYERDIE,
    MPE_NETPLAYERUPDATEINFO,
    MPE_BEHURTRESULT,
    MPE_BEHURTRESULTBYRESEN,
    MPE_TEAMOVER,
    MPE_HITRESULT,

    MPE_UPDATELOCALSKILLCD,
    MPE_USESKILL1,
    MPE_USESKILL2,
    MPE_USESKILL3,
    MPE_USESKILL4,
    MPE_ADDSKILLPREVIEW,
    MPE_BESTART,
    MPE_BEEND,
    MPE_CHANGEARM,

    MPE_BATTETOVER,   //战斗结束
    MPE_CHALLENGEDESTROYMENBER,  //单挑死亡成员
    MPE_USESKILLSING,    //技能吟唱
    MPE_OPENORCLOSEMESSAGEBOX,

    MPE_UPDATESELFTOWER,    //更新自己的塔
    MPE_UPDATERISK,     //更新风险值
    MPE_CREATECHAT,     //生成头顶聊天框
    MPE_UPDATECD,   //更新技能吟唱时间
    MPE_FIGHTTIME,     //战斗倒计时
    MPE_OPENOUTFITTING,     //开关切换服装界面
    MPE_OPENOROFFFCSDJ,     //开关粉尘电击
    MPE_GETADDEFFECT,   //获得增益效果
    MPE_CANCELADDEFFECT,    //取消招架值
    MPE_REMOVEEFFECT,   //去除减益效果
    MPE_MEDICINE,   //拾取药瓶
    MPE_CREATESKILLNUMBER,  //创建技能伤害数值
    MPE_ISOPENSKILLVIEW,//技能吟唱剩余时间
    MPE_SHOWTEAMSHIP,   //显示指挥官技能状态
    MPE_UPDATELASTSHIPTIME,   //更新指挥官技能
    MPE_UPDATESINGLEKILL,   //显示单杀

    MPE_UPDATECHARGE,   //更新发射器技能充能
    MPE_CREATEMINIMAP,  //创建小地图
    MPE_UPDATECRITICAL,   // 更新暴击值
    MPE_UPDATESTRONGPOINT, //强点通知

    MPE_ADDDEBUFF,
    MPE_REMOVEDEBUFF,
    MPE_BUFFTIMEOVER,
    MPE_ADDHPMP,
    MPE_FORCEVIEWPOS,
    MPE_FORCEVIEWMOUSE,
    MPE_FORCE_MOUSE_RAY,

    MPE_OPPONENT_GETDAMAGE,     //被攻击TIP 提醒

    MPE_CHANGESCENE,

    MPE_TUTORIAL,
    MPE_TUTORIALSKILL,

    MPE_UPDATE_TEAM_DATA,

    //命运的选择
    MPE_FATECHOOSE_BUTTON,
    MPE_FATECHOOSE_BUTTON_STATE,
	MPE_AI_INUSESKILL,
	MPE_AI_OUTUSESKILL,
	MPE_AI_BATTLEEND,
    MPE_AI_INSINGSKILL,
    MPE_AI_OUTSINGSKILL,
    MPE_AI_ADDTENPERCENT,	//增加10%经济 最大经济的倍数
    MPE_UPDATE_SERVER_LIST,
	/// <summary>
	/// MPE_END follows the last battle event. Members without explicit values are numbered by
	/// position, so inserting one shifts every later value below MPE_MAX.
	/// </summary>
	MPE_END,
	/// <summary>
	/// Pinning MPE_MAX to 255 restarts numbering after it, so the members below begin at 256
	/// whatever the number of MPE_ entries.
	/// </summary>
	MPE_MAX = 255,

    /// <summary>
    /// Gets 256, and each following member counts up by one in the order listed.
    /// </summary>
    ACHIEVEMENT_GET_BACK,
    ACHIEVEMENT_REWARD_GET_BACK,
    ACHIEVEMTNT_REFRESH,
    ACTIIVITY_RED,
    ACTITITY_UPDATE,
    ACTIVITY_CHECK_ACTIVITY_OPENED,
    ACTIVITY_CODE_SUCC,
    ACTIVITY_PRIZE_UPDATE_STATE,
    ADD_NEW_WHISPER,
    ARENA_ASYNC_OPEN,
    ARENA_ASYNC_RANKLIST_LOAD_LIST,
    ARENA_OPEN_HISTORY,
    ARENA_OPEN_MENU,
    ARENA_RAND_FIGHT_REWARD,
    ARENA_REFRESH_RANK,
    ARENA_REFRESH_RANKLIST,
    ARENA_REFRESH_WIN_COUNT,
    ARENA_TIME_UPDATE,
    ARENA_WAIT_FORM_UPDATE,
    AUCTION_BUY_SUCC,
    AUCTION_GET_ALL,
    AUCTION_GET_FOCUS,
    AUCTION_SELL_MY_ITEM,
    AUCTION_SELL_MY_SILVER,
    BABEL_SWEEP,
    BATTLE_COUNTRY_LIST,
    BATTLE_MASTER,
    BELTRIAL_REWARD_GET,
    BENEFITGET,
    BENEFIT_UPDATE,
    BIAOJU_BLOOD_CHANGE,
    BIAOJU_JIEBIAO_SHOW,
    BIAOJU_LOG,
    BIAOJU_REFRESH,
    BLESS_HISTORY_INFO_REFRESH,
    BLESS_INFO_REFRESH,
    BLESS_SEARCH_INFO_REFRESH,
    BLOOD_EXCHANGE_SUC,
    BLOOD_OPEN_CARD,
    BLOOD_ROLL_RESULT,
    BLOOD_VIEW,
    BLOOD_VIEW_FIRST,
    BLOOD_VIEW_ROll,
    BOSS_BLOOD_CHANGE,
    BOSS_GACHA_ITEM,
    BOSS_GACHA_RAND,
    BOSS_GACHA_REFRESH,
    BUY_RANDOM_MERCHANT_GOODS,
    Bag_Updata,
    Biao_Che_Update,
    CAIFU_RANKLIST_LOAD_LIST,
    CAN_TEAM_ENTER_MINE,
    CHANGE_CLASS_SUC,
    CHANGE_HEAD_SHOW,
    CHANGE_NAME_SUC,
    COMMANDER_INFO,
    COMMANDER_RESOURCE_UPDATE,
    CROSS_UPDATE,
    DAILYQUEST_MAX_NUM,
    DENGJI_RANKLIST_LOAD_LIST,
    DIAMOND_SHOP_ITEM_REFRESH,
    DIAMOND_SHOP_LIST,
    DUNGEON_CREATE,
    DUNGEON_UPDATA,
    EGG_HALTH_SUC,
    EPIC_CAPTER_REWARD_GET,
    EPIC_INFO,
    EPIC_INSTANCE_REWARD_GET,
    EQUIP_EXCHANGE_SUC,
    EQUIP_INHERITE,
    EQUIP_INHERITE_SUCCESS,
    EQUIP_MAKE_SUC,
    EQUIP_SELECT_CHANGE,
    EQUIP_STAR_SUCCESS,
    EQUIP_STRENGTH,
    EQUIP_STRENGTH_FAILED,
    EQUIP_STRENGTH_SUCCESS,
    EVIL_PRETEND_TIMES,
    EXP_MYSTORY,
    FEEDBACK_SUCC,
    FIRST_PAY_INFO,
    GACHA_LOG,
    GACHA_RESULT,
    GACHA_UPDATE,
    GAMEGUIDE_CALL_NOTE,
    GAMEGUIDE_GET_BOX,
    GAMEGUIDE_GET_REWARD,
    GANGBOSSDAMAGERANK,
    GANG_AUTO_ADD,
    GANG_BOSS_CLEAR_SHOW,
    GANG_CHARIOT,
    GANG_CREATE,
    GANG_DELETE,
    GANG_GAUNTLET_SUC,
    GANG_GOODS_UPDATE,
    GANG_INFO,
    GANG_INFO_UPDATE,
    GANG_ITEM_ADD,
    GANG_ITEM_DONATE,
    GANG_ITEM_REMOVE,
    GANG_ITEM_REMOVES,
    GANG_LIST,
    GANG_MANOR_DETAIL,
    GANG_MANOR_GET_GOLD,
    GANG_MANOR_LIST,
    GANG_MAX_NUM,
    GANG_MEMBER_UPDATE,
    GANG_MEMBER_UPDATE_ONE,
    GANG_MSG,
    GANG_MSG_INVITE,
    GANG_QUEST_LIST,
    GANG_SKILL_UPDATE,
    GANG_UPDATE_SUC,
    GAN_GINE_OK,
    GET_ACTIVITY_SUCC,
    GET_TREASURE_SUCC,
    GET_VIP_INFO,
    GHOST_MAP_DATA_REFRESH,
    HERO_CHANGE_FIGHT,
    HERO_FIGHTING_CHANGE,
    HERO_UP_BELIEVE_LEVEL,
    HERO_UP_EXP_LEVEL,
    INLAY_SUC,
    INVESTMENT_INFO,
    INVESTMENT_UPDATA,
    INVITE_TYPE_UPDATE,
    ITEMSTORAGE_LOAD,
    ITEMSTORAGE_SWAP,
    ITEMSTORAGE_UPGRADE,
    ITEM_ADD,
    ITEM_CHANGE_COUNT,
    ITEM_EQUIP_CHANGE,
    ITEM_REMOVE,
    ITEM_SELL,
    ITEM_UPDATE,
    ITEM_UPDATE_QUALITY_ATT,
    JIANGSHAN_JIANDUAN_RANKLIST_LOAD_LIST,
    JIANGSHAN_ZONGHE_RANKLIST_LOAD_LIST,
    JIFEN_RANKINGLIST_UPDATE_LIST,
    LEAGUE_GANG_MATCH_INFO,
    LEAGUE_INFO,
    LEAGUE_MATCH_LIST,
    LEAGUE_PLAYER_MATCH_INFO,
    LEAGUE_RANKING_LIST,
    LEAGUE_SIMPLE_BATTLEINFO,
    LIBRARY_UPDATE,
    MAIL_CHOOSEITEM,
    MAIL_DEL_SUC,
    MAIL_GET_ATTACH,
    MAIL_RECEIVE,
    MAIL_REQ_LIST,
    MAIL_SEND_SUC,
    MAKE_JEWEL_SUC,
    MAP_TEXTURE_CHANGE,
    MASTERUPDATE,
    MEILI_RANKLIST_LOAD_LIST,
    MOUNT_EQUIP_SUC,
    MOUNT_FEED_SUC,
    MOUNT_LIST_DELETE,
    MOUNT_LIST_UPDATE,
    MOUNT_OBTAIN_NEW,
    MOUNT_PET_UPGRADE,
    MOUNT_PET_UP_QUALITY,
    MOUNT_PET_WASH_UPGRADE,
    MOUNT_SPELL_UPGRADE,
    MOUNT_SPELL_WASH,
    MOUNT_SPELL_WASH_SAVE,
    MOUNT_TANLENT_UPGRADE,
    Master_Quest_Update,
    NEW_FRIENDS_UPDATA,
    NEW_GROUP_UPDATE,
    NEW_MSG,
    NEW_REC_UPDATE,
    NPC_DIALOG,
    PARAGON_INFO,
    PAY_REWARD_STATE,
    PAY_SHOP_FINISH,
    PAY_SHOP_UPDATA,
    PAY_SHOP_WAIT,
    PET_COMPOUND,
    PET_EGG_COMPOUND,
    PLAYER_APPLY_GANG,
    PLAYER_GET_SID,
    PLAYER_REFRESH_POINT_INFO,
    PLAYER_TITLE_ADD,
    PLAYER_TITLE_SET,
    PLAYER_UPDATE_ADD_POINT,
    PLAYER_UPDATE_GANG_NAME,
    POP_HINT_CREATURE,
    POP_HINT_TIME,
    PVP_ARENA_TYPE,
    PVP_GANG_SCORE,
    PVP_PLAYER_DEAD_COOL_DOWN,
    QUEST_ACCEPT,
    QUEST_ADD,
    QUEST_BECANFINISHED,
    QUEST_COMPLETE,
    QUEST_DAILY_COUNT_UPDATE,
    QUEST_LOAD,
    QUEST_RACE_REFRESH,
    QUEST_RANDOM_DAILY,
    QUEST_REMOVE,
    QUEST_UPDATE,
    QUIT_TEAM,
    REALM_REFRESH,
    REFINE_CONFIRM_UPGRADE,
    REFINE_UPGRADE,
    REFRESH_MAP_NAME,
    REMOVE_OBJECT,
    REVIVAL_INFO,
    RIFT_UPDATA,
    ROLE_CREATE_SELECT,
    SHENBING_RANKLIST_LOAD_LIST,
    SHOP_GET_INFO,
    SHOP_UPDATA,
    SHOP_UPDATE_LIMIT,
    SHOP_UPDATE_NOTLIMIT,
    SHOW_PLAYER_STATE,
    SKILL_EQUIPE,
    SKILL_MOUNT,
    SKILL_UPGRADE,
    SMASH_RANKINGLIST_UPDATE_LIST,
    SOCIAL_CHARACTER_INTIMACY_UPDATE,
    SOCIAL_CHARACTER_UPDATE,
    SOCIAL_REFRESH_FRIEND,
    SOCIAL_REFRESH_RECENTCONTACT,
    SPELLFORM_EQUIP,
    STAIN_UPGRADE,
    STAR_LEVEL_ACTIVE,
    SWITCH_THREAD,
    SYNTHETIC_SUCC,
    SmashSignUpData,
    Store_UpDate,
    Sys_Update,
    TEAM_CHANGE_LV_UPDATE,
    TEAM_FOLLOW_UPDATE,
    TEAM_INFO_UPDATE,
    TEAM_MATCH,
    TEAM_UPDATE,
    TOWER_TARGET_COUNT,
    UNINLAY_SUC,
    UNIT_DEAD,
    UNIT_REVIVE,
    UPDATA_GUARD_SPELL,
    UPDATA_INSTANCE_NUM,
    UPDATE_BIAOJU_DURATION,
    UPDATE_BIAOJU_STATUS,
    VILLAIN_RANKLIST_LOAD_LIST,
    WEAPON_DECORATE,
    WEAPON_DECORATE_UPDATE,
    WING_QUERY,
    WING_UPDATE,
    WorldBoss,
    ZHANLI_RANKLIST_LOAD_LIST,
    /// <summary>
    /// RED_HINT_BEGIN has no explicit value and sits between the UI events and the Has...RedTip
    /// members. Inserting a member above it renumbers it and everything after it.
    /// </summary>
    RED_HINT_BEGIN,
    HasApplyFriendRedTip,
    HasMailGiftRedTip,
    HasMailRedTip,
    HasNewMailRedTip,
    HasWhisperMsgRedTip,
    HasWhisperMsgRedTipSys,

}

/// <summary>
/// A single event payload. Type defaults to MPE_NONE and UID to 0 when not set.
/// </summary>
public class MPEventArgs
{
    public MPETypes Type = MPETypes.MPE_NONE;
    public ulong UID = 0;
    /// <summary>
    /// Starts as an empty list, so producers can append without a null check. The count, order and
    /// types of the values are not enforced and must match what the handler for each Type reads.
    /// </summary>
    public List<object> Params = new List<object>();

}
public class MPEventManager
{
    /// <summary>
    /// Handlers get the args object itself, so anything they change on it is visible to the
    /// handlers called after them.
    /// </summary>
    public delegate void OnEventHandler(MPEventArgs args);
    /// <summary>
    /// A multicast delegate combined with +=. When it is null, Update still clears the queue, so
    /// pending events are dropped.
    /// </summary>
    public OnEventHandler onMPEvent = null;
	public OnEventHandler onMPRedHintEvent = null;

    /// <summary>
    /// Created eagerly when the type is first used, so Instance is never null.
    /// </summary>
    private static MPEventManager mInstance = new MPEventManager();
    public static MPEventManager Instance
    {
        get { return MPEventManager.mInstance; }
    }

    private object locker = new object();
    // 事件队列
    private Queue<MPEventArgs> mEventsQueue = new Queue<MPEventArgs>();
    /// <summary>
    /// Update refills this snapshot each time and empties it again.
    /// </summary>
    private Queue<MPEventArgs> mtempEventsQueue = new Queue<MPEventArgs>();

	private Queue<MPEventArgs> mRedHintEventsQueue = new Queue<MPEventArgs>();

    public MPEventManager()
    {
    }

    /// <summary>
    /// Drops only pending main-queue events. The red-hint queue is untouched.
    /// </summary>
    public void ClearEvent()
    {
        mEventsQueue.Clear();
    }
    public void AddNewEvent(MPETypes nTypes)
    {
        MPEventArgs args = new MPEventArgs();
        args.Type = nTypes;
        mEventsQueue.Enqueue(args);
    }

	/// <summary>
	/// Red-hint events go to a separate queue, which Update delivers only after all main events.
	/// </summary>
	public void AddNewRedHintEvent(MPETypes nTypes)
	{
		MPEventArgs args = new MPEventArgs();
		args.Type = nTypes;
		mRedHintEventsQueue.Enqueue(args);
	}
    /// <summary>
    /// Fills only Type and UID. Params stays empty.
    /// </summary>
    public void AddNewEvent(MPETypes nTypes,ulong uid)
    {
        MPEventArgs args = new MPEventArgs();
        args.Type = nTypes;
        args.UID = uid;
        mEventsQueue.Enqueue(args);
    }
    /// <summary>
    /// Queues the given object as is, so changes made to it before Update are what handlers see.
    /// </summary>
    public void AddNewEvent(MPEventArgs args)
    {
        mEventsQueue.Enqueue(args);
    }
    public void Update()
    {
        // Copying into mtempEventsQueue lets handlers call AddNewEvent while events are
        // dispatched. A Queue changed during enumeration makes MoveNext throw
        // InvalidOperationException.
        Queue<MPEventArgs>.Enumerator e1 = mEventsQueue.GetEnumerator();
        while (e1.MoveNext())
        {
            mtempEventsQueue.Enqueue(e1.Current);
        }
        e1.Dispose();
        e1 = mtempEventsQueue.GetEnumerator();
        while (e1.MoveNext())
        {
            // Checked for each event, so a handler that clears onMPEvent stops delivery of the
            // remaining events.
            if (onMPEvent != null)
            {
                onMPEvent(e1.Current);
            }
        }
        e1.Dispose();
        // Clearing both queues after dispatch removes the delivered events and also any event a
        // handler enqueued during dispatch.
        mtempEventsQueue.Clear();
        mEventsQueue.Clear();




		// This queue is enumerated directly. A handler that calls AddNewRedHintEvent here modifies
		// the queue being enumerated, which makes MoveNext throw.
		e1 = mRedHintEventsQueue.GetEnumerator();
		while (e1.MoveNext())
		{
			if (onMPRedHintEvent != null)
			{
				onMPRedHintEvent(e1.Current);
			}
		}
		e1.Dispose();

		mRedHintEventsQueue.Clear();


    }
}
