/*
 * Numeric codes for login results, opcode sets for several links, and result codes for gang,
 * gacha, investment, instance room, inventory and shop features, plus some gameplay enums. Most
 * enums set an explicit base and let later members count up by one, so a member's value depends on
 * everything declared before it in the same enum. The families occupy separate ranges (1400s gang,
 * 2100s rooms, 2200s investment), except that the shop and inventory ranges meet at 500.
 */
using UnityEngine;


#region LoginError
/// <summary>
/// Values are explicit from 100 through 120, and only LOGIN_SUCCESS at 100 is named as success.
/// </summary>
public enum LoginError
{
    LOGIN_SUCCESS                   = 100,                  // 请求成功
    LOGIN_ERROR_VERSION_NOT_MATCH   = 101,                  // 版本错误
    LOGIN_ERROR_ACCOUNT_FORMAT_ERR  = 102,                  // 账号格式错误
    LOGIN_ERROR_ACCOUNT_HAS_EXIST   = 103,                  // 账号已经存在
    LOGIN_ERROR_ACCOUNT_NOT_EXIST   = 104,                  // 账号不存在
    LOGIN_ERROR_PASSWORD_NOT_MATCH  = 105,                  // 密码不符
    LOGIN_ERROR_PASSWORD_FORMAT_ERR = 106,                  // 密码格式错误
    LOGIN_ERROR_ACCOUNT_HAS_ONLINE  = 107,                  // 账号已经在线
    LOGIN_ERROR_CHARACTER_ONLINE    = 108,                  // 角色已经在线
    LOGIN_ERROR_CHARACTER_NOT_EXSIT = 109,                  // 角色不存在
    LOGIN_ERROR_MAP_SERVER_OFFLINE  = 110,                  // 所有地图离线
    LOGIN_ERROR_SAMEACCOUNT_LOGIN_AT_THE_SAME_TIME  = 111,  // 账户同时登录

    /// <summary>
    /// LOGIN_QUEUE is its own result, distinct from both success (100) and the generic LOGIN_ERROR
    /// (113).
    /// </summary>
    LOGIN_QUEUE                     = 112,                  // 排队
    LOGIN_ERROR                     = 113,                  // 错误，通用

    LOGIN_ERROR_ACCOUNT_LEVEL_LAWLESS = 114,                //玩家等级出现问题

    LOGIN_ERROR_ACCOUNT_FREE_MAX_LEVEL_LIMIT = 115,                //玩家等级大于体验上限
    LOGIN_ERROR_ACCOUNT_FREE_MAX_TIME_LIMIT = 116,                //玩家游戏时间大于体验上限

    
    LOGIN_ERROR_INVALID_IP  = 117,
    LOGIN_ERROR_MUST_RENAME = 118,                    // 必须改名
    LOGIN_ERROR_NOT_OPENTIME = 119,                 //不在游戏开放时间段内
    LOGIN_ERROR_RECONNECT = 120,                 //不能重连
};

#endregion

#region GlobalGameOpcode
/// <summary>
/// Values are positional from 0, ending with GLOBAL_SERVER_MSG_COUNT at 25, which equals the number
/// of opcodes above it. Inserting or reordering a member renumbers every later one.
/// </summary>
internal enum GlobalGameOpcode
{
    GL_SERVER_REGISTER = 0,
    LG_SERVER_REGISTER_RESP,
    GL_SERVER_UNREGISTER,
    LG_SERVER_UNREGISTER_RESP,
    GL_SERVER_RESTORE_FINISH_REQUEST,
    LG_SERVER_RESTORE_FINISH_REQUEST_REP,
    GL_LOGIN_ACCOUNT_CHECK,
    LG_LOGIN_ACCOUNT_CHECK_RESP,
    GL_ACCOUNT_LOGOUT,
    LG_ACCOUNT_LOGOUT_RESP,
    LG_KICK_ACCOUNT,
    GL_ACCOUNT_DELETE,
    LG_ACCOUNT_DELETE_RESP,
    GL_PLAYER_LOGOUT,
    GL_PLAYER_LOGOUT_RESP,
    GM_RESTORE_ONLINE_ACCOUNTS,
    GM_RESTORE_CHARACTERS,
    GM_SHUTDOWN,
    GM_GL_VERSION,
    GM_GL_VERSION_RESP,
    GL_ORDER_SHOP_CREATE_ORDER,
    LG_ORDER_SHOP_CREATE_ORDER_RESP,
    LG_ORDER_SHOP_COMPLETE_ORDER,
    GL_ORDER_SHOP_COMPLETE_ORDER_RESP,
    GL_QUIT,
    GLOBAL_SERVER_MSG_COUNT,
}
#endregion

#region GlobalOpcode
/// <summary>
/// Numbering starts at 3, so values 0–2 belong to no member, and each later member is the previous
/// one plus one. That gives CL_HELLO_SERVER 5, CL_ACCOUNT_LOGIN 7, LC_ENTER_MAP 15 and
/// LC_ACTIVATE_CODE_REQUIRE 25. CL_COUNT is 26, one past the highest opcode, not the member count
/// of 23.
/// </summary>
internal enum GLOBAL_OPCODE
{
    CL_PING                         = 3,
    CL_PONG                         = CL_PING + 1,

    CL_HELLO_SERVER                 = CL_PONG + 1,
    CL_HELLO_CLIENT                 = CL_HELLO_SERVER + 1,

    CL_ACCOUNT_LOGIN                = CL_HELLO_CLIENT + 1,
    LC_ACCOUNT_LOGIN_RESP           = CL_ACCOUNT_LOGIN + 1,

    CL_ACCOUNT_LOGOUT               = LC_ACCOUNT_LOGIN_RESP + 1,
    LC_ACCOUNT_LOGOUT_RESP          = CL_ACCOUNT_LOGOUT + 1,

    CL_ACCOUNT_REGISTER             = LC_ACCOUNT_LOGOUT_RESP + 1,
    LC_ACCOUNT_REGISTER_RESP        = CL_ACCOUNT_REGISTER + 1,

    CL_GET_SERVER_LIST              = LC_ACCOUNT_REGISTER_RESP + 1,
    LC_GET_SERVER_LIST_RESP         = CL_GET_SERVER_LIST + 1,

    LC_ENTER_MAP                    = LC_GET_SERVER_LIST_RESP + 1,
    CL_KICK                         = LC_ENTER_MAP + 1,

    CL_RES_SERVER                   = CL_KICK + 1,
    LC_RES_SERVER_RESP              = CL_RES_SERVER + 1,

    CL_ACCOUNT_LOGIN_TOKEN          = LC_RES_SERVER_RESP + 1,
    CL_ACCOUNT_LOGIN_TOKEN_RESP     = CL_ACCOUNT_LOGIN_TOKEN + 1,

    LC_SEND_RECOMMAND_LIST          = CL_ACCOUNT_LOGIN_TOKEN_RESP + 1,
    LC_SEND_ACCOUNT_CREATE          = LC_SEND_RECOMMAND_LIST + 1,

    CL_GET_GAME_NOTICE              = LC_SEND_ACCOUNT_CREATE + 1,
    LC_GET_GAME_NOTICE_RESP         = CL_GET_GAME_NOTICE + 1,
    LC_ACTIVATE_CODE_REQUIRE        = LC_GET_GAME_NOTICE_RESP + 1,

    CL_COUNT
};
#endregion


#region GameServer2MapInstance
/// <summary>
/// There are two blocks: 0x1000 (4096) through G2M_UPDATE_ACCTLEVEL at 0x1008, then a jump to
/// 0x1100 (4352) through G2M_DATA_CREATE_PLAYER at 0x1103. MESSAGE_COUNT follows the second block
/// and equals 0x1104, so it marks the top of the range rather than the number of members (13).
/// </summary>
internal enum GameServer2MapInstance
{
    G2M_RELOCATE_PLAYER = 0x1000,

    G2M_TEAM_INFO                   = G2M_RELOCATE_PLAYER + 1,
    G2M_TEAM_DISBAND                = G2M_TEAM_INFO + 1,
    G2M_TEAM_MEMBER_QUIT            = G2M_TEAM_DISBAND + 1,
    G2M_TEAM_MEMBER_JOIN_TEAM       = G2M_TEAM_MEMBER_QUIT + 1,
    G2M_MAIL                        = G2M_TEAM_MEMBER_JOIN_TEAM + 1,
    G2M_UPDATE_CHARINFO             = G2M_MAIL + 1,
    G2M_REMOVE_ITEM                 = G2M_UPDATE_CHARINFO + 1,
    G2M_UPDATE_ACCTLEVEL            = G2M_REMOVE_ITEM + 1,
    /// <summary>
    /// Restarting at 0x1100 leaves 0x1009–0x10FF free, so members added after G2M_UPDATE_ACCTLEVEL
    /// do not shift this block.
    /// </summary>
    G2M_RUNE_PLAYER_REVIVE          = 0x1100,
    G2M_CAN_ENTER_INSTANCE_REQUEST  = G2M_RUNE_PLAYER_REVIVE + 1,
    G2M_DATA_ONLINE                 = G2M_CAN_ENTER_INSTANCE_REQUEST + 1,
    G2M_DATA_CREATE_PLAYER          = G2M_DATA_ONLINE + 1,

    MESSAGE_COUNT
}
#endregion

#region GameServer2MapServer
/// <summary>
/// Numbering starts at 1, so 0 is no member; GM_MESSAGE_COUNT comes out at 15, one above
/// GM_CREATE_GANG at 14.
/// </summary>
internal enum GameServer2MapServer
{
    GS_TRANS_PACKET                 = 1,                        // 转发Client数据

    GM_REGISTER_RESP                = GS_TRANS_PACKET + 1,      // 向GameMap注册游戏服务器回复，主要是一些服务器信息

    GM_START_MAP                    = GM_REGISTER_RESP + 1,     // 开启指定地图
    GS_START_ARENA                  = GM_START_MAP + 1,         // 战场开启
    GM_CHARACTER_ENTER_MAP          = GS_START_ARENA + 1,
    GM_CHARACTER_LEAVE_MAP          = GM_CHARACTER_ENTER_MAP + 1,
    GM_CHARACTER_OFFLINE            = GM_CHARACTER_LEAVE_MAP + 1,
    GS_CHARACTER_ENTER_CHANNEL_RESP = GM_CHARACTER_OFFLINE + 1,
    GS_CHARACTER_LEAVE_CHANNEL_RESP = GS_CHARACTER_ENTER_CHANNEL_RESP + 1,

    GS_SHUTDOWN_TEAM_MAP_INSTANCE   = GS_CHARACTER_LEAVE_CHANNEL_RESP + 1,

    GS_ARENA_INFO                   = GS_SHUTDOWN_TEAM_MAP_INSTANCE + 1,

    GS_CHARACTER_GUILD_CHANGE       = GS_ARENA_INFO + 1,

    GM_INSTANCE_RESULT              = GS_CHARACTER_GUILD_CHANGE+1,
    GM_CREATE_GANG                  = GM_INSTANCE_RESULT+1,
    GM_MESSAGE_COUNT
}
#endregion

#region ShopMsg
internal struct GachaResult
{
    public int itemIdx;
    public int notify;                    // 通知 0为无  1传闻(目前为等级)
}
/// <summary>
/// GACHA_ERROR_NONE is 0, the default of the type, and the failure reasons follow from 1 to 7 in
/// the order listed.
/// </summary>
internal enum GachaError
{
    GACHA_ERROR_NONE = 0,
    GACHA_ERROR_MONEY_NOT_ENOUGH,       // 钱不够不能购买
    GACHA_ERROR_ITEMSTORAY,             // 获得的物品无处分配
    GACHA_ERROR_TIME_OUT,               // 已经超时
    GACHA_ERROR_PRIZES_HAD_GOT,         // 已经领取奖品
    GACHA_ERROR_PRIZE_NOT_EXIST,        // 不存在奖品
    GACHA_ERROR_PRIZE_TIMES,            // 已经领取
    GACHA_ERROR_LEVEL_LIMIT,            // 等级限制
    
}
#endregion

#region GangMsg
/// <summary>
/// Values run from 0 to 9 in declaration order, with ADD_MEMBER_AUTO_ACCEPT last at 9.
/// </summary>
public enum GangMsgType
{
    ADD_MEMBER_INVITE = 0,      //玩加入帮会
    ADD_MEMBER_AUTO,            //申请加入
    QUIT_GANG,                  //离开帮会
    KICK_MEMBER,                //开除成员
    RISE_TITLE,                 //设置装备
    MOD_MASTER,                 //转让帮主
    DONATE_MONEY,               //捐献银子
    DONATE_ITEMS,               //捐献物品
    BUY_GANG_EXT_NUM,           //购买帮会人数上限
    ADD_MEMBER_AUTO_ACCEPT,

}

public enum GangActivityType
{
    GANG_ACTIVITY_TRAIN = 0,
    GANG_ACTIVITY_BOSS,
    GANG_ACTIVITY_DINE,
}

/// <summary>
/// NotOpen is 0, so a field of this type left at its default reads as NotOpen.
/// </summary>
public enum GangInstanceState
{
    NotOpen = 0,
    Open,
    Finished,
}

/// <summary>
/// GANG_SUCCESS is 1400 and each later member adds one: GANG_MEMBER_FULL is 1404,
/// GANG_NOT_AUTHORITY 1405, GANG_ARENA_NOT_OPEN 1420 and GANG_BAG_FULL 1430. Anything inserted in
/// the middle moves every code after it.
/// </summary>
internal enum GangError
{
    GANG_SUCCESS                    = 1400,         // 成功

    GANG_NOT_EXIT,                                  // 帮会不存在
    GANG_PLAYER_IN_SAME,                            // 该玩家已经在帮会里
    GANG_PLAYER_HAS_GANG,                           // 该玩家已经有帮会了
    GANG_MEMBER_FULL,                               // 招生失败，人数已经满了
    GANG_NOT_AUTHORITY,                             // 该玩家没有操作权限
    GANG_TITLE_FULL,                                // 精英数量已满
    GANG_LEVELUP_FULL,                              // 已经是满级了
    GANG_LEVELUP_MONEY_NO_ENOUGH,                   // 升级资金不足
    GANG_LEVELUP_EXP_NO_ENOUGH,                     // 升级经验不足
    GANG_QUIT_HAS_QUEST,                            // 正在进行帮会任务，不能匹见孜薜院
    GANG_ACITITY_FINISHED,                          // 帮会活动已经完成
    GANG_NOT_INGANGMAP,                             // 不在帮会活动地图
    GANG_LEVEL_NO_ENOUGH,                           // 等级不足
    GANG_QUIT_NO_TIME,                              // 离开帮会的时间未到
    GANG_LIMIT_LEVEL,                               // 帮会到达上线
    GANG_SAME_NAME,                                 // 和一个帮会重名 
    GANG_COMBAT_OVERFLOW_MAX,                       // 帮会宣战到达上限
    GANG_AUTO_OTHER_HAS_GANG,                       // 有人已经先你加入帮会了
    GANG_COMBAT_NOT_PLAYER,                         // 玩家已经不再线
    GANG_ARENA_NOT_OPEN,                            // 帮会战还没有开启

    GANG_NAME_INVAILD,                              // 帮会名字非法
    GANG_MEMBER_IN_GANG_ARENA,                      // 帮会副本活动中
    GANG_INSTANCE_NOT_OPEN,                         // 帮会副本不在开启时间

    GANG_GAUNTLET_EXIST,                           //挑战中
    GANG_GAUNTLET_SUCCESS,                         //挑战成功
    GANG_GAUNTLET_NOT_IN,                          //个人没加入
    GANG_GAUNTLET_MSG_EXIST,                       //邮件已发
    GANG_GAUNTLET_NOT_MONEY,                       //时间没到，不能罢免、禅让
    GANG_GAUNTLET_SELF,                            //自己挑战自己
    GANG_BAG_FULL
}
#endregion

#region InvestmentMsg
/// <summary>
/// Runs from 2200 for success to INVESTMENT_ERR_TIME at 2209, just above the room codes that end at
/// 2140.
/// </summary>
internal enum InvestmentError
{
    INVESTMENT_ERR_SUCCESS = 2200,                  // 成功
    INVESTMENT_ERR_HAS_INVEST,                      // 已经投资了
    INVESTMENT_ERR_NO_INVESTMENT,                   // 不可投资，条件不够
    INVESTMENT_ERR_NOT_ENOUGH_GOLD,                 // 金币不足，不足以投资
    INVESTMENT_ERR_NO_INVESTMENT_BACK,              // 没有找回不折扣的物品
    INVESTMENT_ERR_PLAYER_NO_INVESTMENT,            // 玩家还没有投资
    INVESTMENT_ERR_PLAYER_NOT_ENOUGH_LEVEL,         // 玩家的等级不足
    INVESTMENT_ERR_PLAYER_NOT_ENOUGH_DAYS,          // 玩家注册天数不足
    INVESTMENT_ERR_PLAYER_HAST_INVESTMENT_BACK,     // 玩家已经找回过不打折的物品
    INVESTMENT_ERR_TIME
}
#endregion

#region  InstanceOpen
/// <summary>
/// Ascending order follows the grade: C is 0 and SSS is 5, so a higher score level compares
/// greater. eScoreLevel_Count is 6.
/// </summary>
public enum InstanceScoreLevel
{
    eScoreLevel_C = 0,
    eScoreLevel_B,
    eScoreLevel_A,
    eScoreLevel_S,
    eScoreLevel_SS,
    eScoreLevel_SSS,
    eScoreLevel_Count
};
#endregion

#region GantType
/// <summary>
/// Declared in the order inactive 0, activated 1, complete 2, so the default value is inactive.
/// </summary>
public enum GANGGOODS_STATE
{
    GGS_INACTIVE, //未激活
    GGS_ACTIVED,//激活
    GGS_COMPLETE,//完成
}

/// <summary>
/// Only one real type sits below GG_COUNT, so GG_COUNT is 1.
/// </summary>
public enum GGTYPE//GloryOfGangTypes
{
    GG_EVEYDAYMUSTDO,//每日必做
    GG_COUNT
}
#endregion

#region  GreatRiftError
/// <summary>
/// Success is 0 here, unlike the families based at 1400 or 2200, so a default-valued field reads as
/// success.
/// </summary>
internal enum GreatRiftError
{
    GreatRift_Reward_Suc = 0,                            // 成功领取
    GreatRift_Reward_Fail,                                   // 领取失败
    GreatRift_Reward_Got,                                      // 已经领取该档奖励
}

#endregion

#region LeagueError
/// <summary>
/// Success again sits at 0, and LeagueInner is the last reason at 6.
/// </summary>
internal enum LeagueError
{
    LeagueSucess =0,        //领取成功
    LeagueGangNotExist,     //帮会不存在
    LeagueGangNotInMatch,   //帮会不在参赛者中
    LeagueGangHasResult,    //帮会已经有成绩
    LeagueGangNotAuthority, //帮会没有权限
    LeagueGangMemberNotExist,       //该帮会成员不存在
    LeagueInner,            //内部错误,
}

/// <summary>
/// Order is the reverse of InstanceScoreLevel: S is 0 and G is 7, so a better league grade has the
/// smaller value. League_Grade_Count is 8.
/// </summary>
public enum LeagueGrade{
    League_Grade_S = 0,
    League_Grade_A,           
    League_Grade_B,
    League_Grade_C,
    League_Grade_D,
    League_Grade_E,
    League_Grade_F,           
    League_Grade_G,
    League_Grade_Count
}
#endregion

#region InsRoomError
/// <summary>
/// The first nine values are spelled out (2100–2108), then LeaveRoomError_Ok is pinned at 2109 and
/// the rest count up from there, ending with InsErrorInsFinished at 2140. Three members are named
/// as success: EnterRoomError_Ok 2100, LeaveRoomError_Ok 2109 and InsErrorOK 2113.
/// </summary>
public enum InsRoomError
{
   EnterRoomError_Ok = 2100,           //加入房间成功
   EnterRoomError_Exist = 2101,        //房间已经存在
   EnterRoomError_NotExist = 2102,     //房间不存在
   EnterRoomError_MaxPlayer = 2103,    //房间人数已经满
   EnterRoomError_WaitConfirm = 2104,  //等待房主确认
   EnterRoomError_WaitMaxPlayer = 2105, //等待中人数已满
   EnterRoomError_Deny = 2106,         //不允许进入
   EnterRoomError_Other = 2107,        //其他原因
   InsErrorMaxPlayer = 2108,           //排序房间已经满
   LeaveRoomError_Ok = 2109,	           // 离开房间
   LeaveRoomError_Other,                    // 离开房间其他错误
   CreateRoomError_Exist,                   // 创建房间失败，房间已经存在
   CreateRoomError_Other,                   // 创建房间失败，其他原因  
   /// <summary>
   /// Counting on from 2109 gives InsErrorOK 2113, InsErrorLevel 2114 and InsErrorInCombat 2115,
   /// and the entry checks that follow continue one apart.
   /// </summary>
   InsErrorOK              ,					// 允许进入副本
   InsErrorLevel               ,				// 等级不够
   InsErrorInCombat            ,				// 战斗中
   InsErrorOffLine             ,				// 不在线
   InsErrorDead                ,				// 死亡状态
   InsErrorInInstance          ,				// 已经在副本中
   InsErrorInArena             ,				// 已经在竞技场
   InsErrorFact                ,				// 阵营不对
   InsErrorEnterTimes			 ,				// 超过进入次数
   InsErrorResetTime			 ,				// 重置的时间没到
   InsErrorItem				 ,				// 没有进入所需要的道具
   InsErrorTLItem				 ,				// 没有进入所需要的道具
   InsErrorClass				 ,				// 角色职业不符
   InsErrorBindSilver			 ,				// 乾坤袋不足
   InsErrorGoldMoney			 ,				// 元宝不足
   InsErrorInPower				 ,				// 玩家是发散状态不能进
   InsErrorNoMap				 ,				// 玩家是发散状态不能进
   /// <summary>
   /// The two one-challenge level limits land at 2130 for the minimum and 2131 for the maximum.
   /// </summary>
   OneChallegePlayerLevelMinLimit,              //一骑讨进入最小等级限制
   OneChallegePlayerLevelMaxLimit,              //一骑讨进入最大等级限制    
   InsErrorOutPower,                           //发散了不能进
   InsErrorNotActiveMap,                        //地图未激活             
   InsErrorOutVigor,                          //精力不够
   InsErrorQuestNotFinish,                  //有未完成的任务
    InsErrorNeedBuyEnterTimes,                // 需要购买次数
    InsErrorNeedBuyEpicEnterTimes,                // 需要购买传奇次数
    InsErrorVipLevelLimit,
    InsErrorPlayerStateMorph,                       // 变身状态不能进副本
    InsErrorInsFinished,                            // 副本已经开启
};
#endregion

#region InvReason
/// <summary>
/// INV_None is 0, so an unset reason defaults to it.
/// </summary>
public enum InvReason
{
    INV_None = 0,		// 由默认渠道获得
    INV_Quest_Finished, // 由完成任务获得 
    INV_Quest_Accept    // 由接受任务获得
};
#endregion

#region InventoryError
/// <summary>
/// Numbering starts at 500 with two OK-style codes, InvErrorOK 500 and InvUseTalentOK 501, before
/// the first failure, ErrInvIsFull at 502. Counting on through every group brings InvErrorEnd to
/// 603. Later members such as ErrItemExpSuccess (586) and ErrItemMulTowerCheckOk (602) are also
/// named as successes, so an Err prefix alone does not mean failure.
/// </summary>
public enum InventoryError
{
    InvErrorOK = 500,								//客户端使用，没有任何含义，不做任何处理
    InvUseTalentOK,
    ErrInvIsFull,									//玩家背包已经满了
    ErrSlotNotEmpty,								//指定目标的包格子为空
    ErrNotEnough,									//物品不足
    ErrInvalidInv,									//无效的背包
    ErrInvalidProto,								//无效的物品属性
    ErrInvalidSpell,								//无效的物品法术
    ErrInvalidSlot,									//无效的物品格子
    ErrInvalidOwner,								//物品的拥有者不匹配,或者无效的拥有对象
    ErrUseNotReady,									//物品使用的冷却时间没有到
    ErrUseCant,										//物品无法使用
    ErrUseTalentDuplicat,							//法术加成不能重叠
    ErrUseAlreadyHaveQuest,							//已经领取了任务，或者已经做过一次的任务物品
    ErrVenderTooFar,								//玩家离收购物品的NPC太远了
    ErrVenderInvalidItem,							//指定的收购物品没有领取
    ErrVenderInvalidVender,							//无效的物品收购NPC
    ErrVenderInvalidSlot,							//收购战况无效
    ErrNotEnoughMoney,								//玩家的财富不够
    ErrNotEnoughGem,								//玩家的创世石不够
    ErrExchangeUnexpectSrcItem,						//玩家交换的物品顺序和协议中的物品顺序不一致
    ErrEquipCant,									//玩家不能装备指定的装备
    ErrEquipLocked,									//装备不能解除锁定
    ErrEquipOwnerDead,								//装备的业主当前已经死了
    ErrEquipLevelLimit,								//装备不能被该级别的角色穿戴
    ErrEquipClassLimit,								//装备不能被该职业使用
    ErrItemNotFound,								//没有找到指定的物品
    ErrEquipNotMatch,								//不能将一个道具装备到另一个道具上
    ErrEquipWithoutAttr,							//装备没有攻击力或者防御力，不需要锻造
    ErrEquipStrenghenMax,							//装备已经达到了本级别的强化上限
    ErrEquipStrenghenMaxPlayerLevelLimit,			//角色的等级已经达到上限，不能在继续强化了
    ErrEquipStrenghenFialed,						//装备强化失败
    ErrEquipStrenghenNotEnoughItem,					//装备强化材料不够
    ErrEquipNotActiveStar,							//要激活的星还没有到
    ErrNotEnoughSpecialCurrency,					//玩家的功绩或者荣誉不够
    ErrEquipQualityWashfailed,						//装备洗练失败
    ErrEquipQualityWashNotEnoughItem,				//装备洗练材料不足
    ErrEquipQualityWashNotEnoughMoney,				//装备洗练金钱不足
    ErrItemBinded,									//该物品已经绑定，不能再转换了
    ErrItemUnique,									//系统中已经有一个该物品或者已经领取当前任务过，不能再重复获得了
    ErrItemLocked,									//物品已经被锁定，不能操作
    ErrItemCreate,									//创建物品失败
    ErrItemEquipUpgradeNotRule,                     //规则错误
    ErrItemEquipUpgradeOther,                       //其他错误
    ErrItemEquipUpgradeNoNeedItem,                  //没有需要的物品
    ErrItemEquipUpgradeNeedItemNumNot,              //需要的物品数量不足
    ErrItemEquipUpgradeFailed,                      //强化失败
    ErrItemEquipUpgradeLevelLimit,                  //已经强化到了该装备的最大强化等级
    ErrItemEquipUpgradeNeedMoneyNotEnough,          //强化需要银币不足
    ErrItemEquipUpgradePlayerLevelLimit,            //玩家等级限制

    /// <summary>
    /// Blank lines do not restart numbering: this member is 550, right after
    /// ErrItemEquipUpgradePlayerLevelLimit at 549.
    /// </summary>
    ErrItemEquipWashNotWash,                        //不需要培养
    ErrItemEquipWashNoNeedItem,                     //没有需要的物品
    ErrItemEquipWashNoNeedItemNum,                  //需要的物品数量不足
    ErrItemEquipWashNoNeedMoneyNotEnough,           //银币不够

    ErrItemShopNoItem,                              //商店里没有物品
    ErrItemStorageMaxSize,                          //物品仓库空间已经达到了上限
    ErrItemOptionTooFast,                           //操作的太快了
    ErrItemHaveTooMuch,                             //出现了双倍的物品
    ErrItemItemBoxNoBox,                            //背包中没有这个物品盒了
    ErrItemItemBoxSlotNotEmpty,                     //背包中slot仍然有物品存在
    ErrItemItemBoxCreateError,                      //背包打开出现错误
    ErrItemGemServerError,                          //服务器内部错误，宝石镶嵌
    ErrItemGemNoItem,                               //要  镶嵌的物品不存在
    ErrItemGemNotEnough,                            //镶嵌的宝石不够
    ErrItemGemCanNot,                               //镶嵌的物品是不可以镶嵌的
    ErrItemGemNotEnoughMoney,                       //镶嵌需要的钱不够
    ErrItemGemNotEnoughItem,                        //镶嵌物品不足
    ErrItemGemPartNotMatch,                         //装备部位不匹配
    ErrItemGemMountingSlotErr,                      //镶嵌部位不匹配
    ErrItemGemMountingSlotNotEmpty,                 //这个镶嵌部位不只为空
    ErrItemGemCreateError,                          //宝石镶嵌时候创建错误
    ErrObtainMountDuplicat,                         //坐骑涵盖的法术和本身法术冲突
    ErrItemNotBenefit,                              //该物品不能使用
    ErrItemNotEnoughDragonorb,                      //不足够龙气，道具不可使用
    ErrItemHasGet,                                  //已经领取过，不可使用

    ErrItemPlayerBenefitReach,                      // 玩家系统赠送道具已经达到数量上限
    ErrItemShopNoVender,                            // 商店没有该商品
    ErrItemShopNoShopByVender,                      // 商店没有该商品
    ErrItemShopNoShop,                              // 对应的商店不存在

    ErrItemShopCDIng,												//cd还没到
    ErrItemShopMoneyNotEnough,									//支付银币不足
    ErrItemShopCreateItemErr,										//创建物品失败
    ErrItemUseMaxTimesLimit,										// 在指定地图里面使用物品到达上限
    ErrItemShopVenderItemNumNotEnough,						// 商城购买的物品的数量不足
    ErrItemNotCanUserInMap,							    // 不在指定地区中

    ErrUseItemBiaoJu,										//使用物品来自己表白

    ErrItemExpSuccess,													// 使用物品来升级宠物

    ErrItemMaterialNotEnough,                  // 洗练材料物品不足


    ErrItemFeatherNoItem,                           //羽翼物品没有
    ErrItemWingNoItem,                             //精炼材料没有
    ErrItemWingFull,                                //羽翼等级已满，不能再次精炼羽翼
    ErrItemWingNotFull,                             //羽翼等级未满，不能升级羽翼
    ErrItemWingNotEquip,                            //羽翼没有装备，不能升级羽翼
    ErrItemWingShieldLow,                           //等级没有达到使用要求
    ErrItemWingError,                               //其他错误

    ErrItemShopPersonalLimit,													// 指定商品的购买限制不对 
    ErrItemShopTimeLock,                                                // 指定商品还处于锁定时间
    ErrItemBuyItemError,         // 兑换物品失败
    ErrItemBuyBindGoldEnough, //绑定金币不足，多了需要的话，系统会自动的使用绑定的元宝进行交易
    ErrItemBuyGoldEnough, //金币不足，多了需要点卷的话，系统会自动的使用点卷进行交易，仍然不足表示货币不足

    ErrItemBuyMoneyLack,                // 钱不够，没有其他钱可以自动转换
    ErrItemUseDayFull,                  // 道具成长了，超过今日量限制
    ErrItemMulTowerCheckOk,
    InvErrorEnd
};
#endregion

#region ShopErrorCommon
/// <summary>
/// Values are explicit and leave gaps: 471–481, 487–491 and 493–494 are unused. The range reaches
/// 501, so 500 and 501 also name InvErrorOK and InvUseTalentOK in InventoryError, and a bare number
/// can only be read once its enum is known.
/// </summary>
internal enum ShopErrorCommon
{
    SHOPERROR_SUCCESS = 470,            // 购买成功

    SHOPERROR_NOT_MONEY               = 482,            // 银币不足
    SHOPERROR_NOT_TICKET              = 483,            // 点卷不足
    SHOPERROR_NOT_GIFTTICKET          = 484,            // 礼品点道具
    SHOPERROR_NOT_PERSONLIMIT         = 485,            // 已经超出个人限额
    SHOPERROR_NOT_ENOUGH              = 486,            // 余量不足
    SHOPERROR_NOT_RESOURCELOCK        = 492,            // 购买的物品无法购买

    SHOPERROR_NO_CHARACTER            = 495,            // 该账号下没有人物
    SHOPERROR_NO_EXIST                = 496,            // 该物品没有
    SHOPERROR_NO_MAIL_TITLE           = 497,            // 没有附件道具
    SHOPERROR_NO_PERMISSION           = 498,            // 该种类道具没有权限购买
    SHOPERROR_NO_BONUSTICKET          = 499,            // 没有礼ピ倪
    SHOPERROR_NO_BINDGOLD             = 500,            // 没有绑定的元宝预约
    SHOPERROR_NO_RESOURCE             = 501,           // 资源不足
};
#endregion

#region InterruptChannelType
/// <summary>
/// These are bit flags: NULL means no interrupt, and the two conditions are separate bits that can
/// be combined as 0x3.
/// </summary>
internal enum InterruptChannelType
{
    CHANNEL_INTERRUPT_NULL = 0x00000000,
    CHANNEL_INTERRUPT_DELAY_ON_DAMAGE= 0x00000001,          // 法术延迟，如果角色受到任何伤害
    CHANNEL_INTERRUPT_ON_MOVE        = 0x00000002,          // 角色移动后打断读条（忽略自动跑动）
};
#endregion

#region LOOTTYPE
// 拾取类型
internal enum LOOTTYPE
{
    /// <summary>
    /// Numbering starts at 1, so a LOOTTYPE left at its default of 0 matches none of these kinds.
    /// </summary>
    LOOT_CREATURE       = 1,
    LOOT_ITEM           = 2,
    LOOT_STATICOBJECT   = 3,
    LOOT_OBJECT         = 4,
}
#endregion
/// <summary>
/// The values 33, 44 and 55 are explicit, not consecutive, and none is 0, so default(MOVE_GOAL) is
/// not a named goal.
/// </summary>
public enum MOVE_GOAL
{
    MOVE_GOAL_IDLE_PATROL = 33,
    MOVE_GOAL_TO_ATTACK = 44,
    MOVE_GOAL_TO_ESCAPE = 55
};
/// <summary>
/// Values run from 0 to 12 with None last. The default value 0 is SanBi1, not None, so None has to
/// be assigned explicitly. IconOnion stores one of these as its type.
/// </summary>
public enum HeadTipType
{
    SanBi1 = 0,
    SanBi,
    ShenMin,
    wudi,
    mofa,
    wuli,
    hudun,
    gedang,
    gedang1,
    BaoJi,
    BaoJi1,
    XiShou,
    None
};
/// <summary>
/// MAM_COUNT is 4, one above the last mode.
/// </summary>
public enum MELEE_ATTACK_MODE
{
    MAM_BARE_HANDS = 0,
    MAM_ONE_HAND,
    MAM_TWO_HANDS,
    MAM_BOTH_HANDS,
    MAM_COUNT
}
#region InAppPurchaseBuyError

/// <summary>
/// Zero is INAPPPURCHASE_BUY_OK, and cancel (1) is kept apart from fail (2).
/// </summary>
public enum InAppPurchaseBuyError
{
    INAPPPURCHASE_BUY_OK,
    INAPPPURCHASE_BUY_CANCEL,
    INAPPPURCHASE_BUY_FAIL
};

#endregion
