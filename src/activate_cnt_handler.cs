using System;
using UnityEngine;
/// <summary>
/// Values are implicit and shared with the server, so each number is its position: NULL is 0,
/// PLAYER_LEVEL is 1, and so on. Append only; inserting or removing an entry renumbers every later
/// one.
/// </summary>
public enum ACTIVITY_SUB_TYPE : int {
    ACTIVITY_SUB_TYPE_NULL,
    /// <summary>
    /// 玩家级别
    /// </summary>
    ACTIVITY_SUB_TYPE_PLAYER_LEVEL,
    ACTIVITY_SUB_TYPE_PLAYER_FIGHT,
    ACTIVITY_SUB_TYPE_EQUIP_ENHANCE_LEVEL_SINGLE,
    ACTIVITY_SUB_TYPE_EQUIP_ENHANCE_LEVEL_ALL,
    ACTIVITY_SUB_TYPE_GANG_LEVEL,
    ACTIVITY_SUB_TYPE_PASS_DUPLIACTION,
    ACTIVITY_SUB_TYPE_GEM_LEVEL,
    ACTIVITY_SUB_TYPE_VIP_LEVEL,
    ACTIVITY_SUB_TYPE_PLAYER_TITLE,
    ACTIVITY_SUB_TYPE_PLAYER_TALENT,
    ACTIVITY_SUB_TYPE_PLAYER_TALIENT_LEVEL,
    ACTIVITY_SUB_TYPE_SKILL_LEVEL,
    ACTIVITY_SUB_TYPE_TALISMAN,
    ACTIVITY_SUB_TYPE_TALISMAN_LEVEL,
    ACTIVITY_SUB_TYPE_KILL_MONSTER_COUNT,
    ACTIVITY_SUB_TYPE_TASK_COUNT,
    ACTIVITY_SUB_TYPE_PASS_DUPLICATION_COUNT,
    ACTIVITY_SUB_TYPE_HONOR,
    ACTIVITY_SUB_TYPE_BATTLE_POINT,
    ACTIVITY_SUB_TYPE_GANG_CONTRIBUTION,
    ACTIVITY_SUB_TYPE_BAG_AMOUNT,
    ACTIVITY_SUB_TYPE_EQUIP_RESET_COUNT,
    ACTIVITY_SUB_TYPE_TALENT_RESET_COUNT,
    ACTIVITY_SUB_TYPE_ARENA_COUNT,
    ACTIVITY_SUB_TYPE_GANG_BATTLE_COUNT,
    ACTIVITY_SUB_TYPE_FRIEND_COUNT,
    ACTIVITY_SUB_TYPE_ONLINE_TIME,
    ACTIVITY_SUB_TYPE_ACCUMULATE_LOAD_COUNT,
    ACTIVITY_SUB_TYPE_CONTINUE_LOAD_COUNT,
    ACTIVITY_SUB_TYPE_BUY_ITEM_FROM_SHOP,
    ACTIVITY_SUB_TYPE_ONCE_PAY_GOLD,
    ACTIVITY_SUB_TYPE_ACCUMTLATE_PAY_GOLD,
    ACTIVITY_SUB_TYPE_COST_GOLD,
    ACTIVITY_SUB_TYPE_SILVER,
    ACTIVITY_SUB_TYPE_ENHANCE_SUCCESS_RATE,
    ACTIVITY_SUB_TYPE_COST_ACTIVE,
    ACTIVITY_SUB_TYPE_OUT_EXP,
    ACTIVITY_SUB_TYPE_DUPLICATION_EXP,
    ACTIVITY_SUB_TYPE_OUT_DROP_ITEM_RATE,
    ACTIVITY_SUB_TYPE_OUT_DRIP_COIN_RATE,
    ACTIVITY_SUB_TYPE_DUPLICATION_DROP_ITEM_REATE,
    ACTIVITY_SUB_TYPE_DUPLICATION_DROP_COIN,
    ACTIVITY_SUB_TYPE_OBTAIN_GANG_CONTRIBUTE,
    ACTIVITY_SUB_TYPE_SHOP_PRICE,
    ACTIVITY_SUB_TYPE_PVP_SHOP_PRICE,
    ACTIVITY_SUB_TYPE_GANG_LEADER,
    ACTIVITY_SUB_TYPE_GANG_MEMBER,
    ACTIVITY_SUB_TYPE_JIANXIU,
    ACTIVITY_SUB_TYPE_MOHU,
    ACTIVITY_SUB_TYPE_DAOJI,
    ACTIVITY_SUB_TYPE_QUANHOU,
    ACTIVITY_SUB_TYPE_TIME_ZONE,
    ACTIVITY_SUB_TYPE_GANE_TITLE,
    ACTIVITY_SUB_TYPE_PLAYER_JOB,
    ACTIVITY_SUB_TYPE_EXCHANGE_ITEM,
    ACTIVITY_SUB_TYPE_PLAYER_CHARM,
    ACTIVITY_SUB_TYPE_PLAYER_JJC,
    ACTIVITY_SUB_TYPE_GANG_LEVEL_MEMBER,
    ACTIVITY_SUB_TYPE_NEED_CLASS,
    ACTIVITY_SUB_TYPE_GEMSYSTHESIS,
    ACTIVITY_SUB_TYPE_TALISMAN_FIGHT,
    ACTIVITY_SUB_TYPE_LOGIN_DAYS,//活动时间段内玩家登陆天数
    ACTIVITY_SUB_EXCHANG,//兑换区域
    ACTIVITY_SUB_CONSUME_LONG_RANK,//消费累积长期排行
    ACTIVITY_SUB_CONSUME_SHORT_RANK,//消费累计活动排行
    ACTIVITY_SUB_PAY_GOLD_LONG_RANK,//充值累计长期排行
    ACTIVITY_SUB_PAY_GOLD_SHORT_RANK,//充值累计活动期间排行
    ACTIVITY_SUB_BLACK_MARKET,//黑市活动:累积消费黑市活动期间的积分排行，以奖励形式发放
    ACTIVITY_SUB_EXCHANGE_SCORE_RANK,//兑换积分排行
    ACTIVITY_SUB_EXCHANGE_SCORE_ACCUMUKLATE,//兑换积分排行
    ACTIVITY_SUB_EXCHANGE_SCORE_SERVER,//兑换积分排行
    ACTIVITY_SUB_TYPE_ONCE_PAY_GOLD_DAY_TIMES,//当日单笔充值次数
}
public enum ACTIVITY_TYPE : int {
    /// <summary>
    /// Activity types start at 101, so 0 is not a valid type. The show types after them are
    /// compared with Activity.mShowType % 100; GameSession files 16 as the recharge ranking and 15
    /// as the consume ranking, the two that ActivityPrizeItemSlot reads from rank lists 12 and 13.
    /// </summary>
    ACTIVITY_TYPE_NORMAL=101,
    ACTIVITY_TYPE_EXCHANGE=102,
    ACTIVITY_TYPE_BUY=103,
    ACTIVITY_CONSUME = 1,
    ACTIVITY_CONSUMEEVDAY,
    ACTIVITY_ACCUMULATE_LOAD_COUNT,
    ACTIVITY_CONTINUE_LOAD_COUNT,
    ACTIVITY_RECHARGE_DAILY,
    ACTIVITY_RECHARGE_ACTIVITY,
    ACTIVITY_RECHARGE_ONE,
    ACTIVITY_FUND,
    ACTIVITY_GACHA,
    ACTIVITY_EXCHANGE_NEW,
    ACTIVITY_MULEXCHANGE,
    ACTIVITY_INTEGRAL,
    ACTIVITY_INTEGRAL_RANK,
    ACTIVITY_INTEGRAL_SERVER,
    ACTIVITY_RANDOM_RECHARGE,
    ACTIVITY_RANDOM_CONSUME,
    ACTIVITY_UPGRADE_REWARD,
}
public enum ACTIVTIY_STATE :int{
    /// <summary>
    /// States follow the activity's lifecycle. NOT_START is 0, so an unset state reads as not
    /// started; ACTIVITY_STATE_NONE comes last, at 4.
    /// </summary>
    ACTIVTIY_STATE_NOT_START,
    ACTIVTIY_STATE_RUNNING, //活动开始可以领奖了
    ACTIVTIY_STATE_END,//活动结束不可以领奖了
    ACTIVITY_SHOW_END,//还显示活动  但是可以关闭了
    ACTIVITY_STATE_NONE,
}
public enum AD_DAMAGE_TYPE : int {
    AD_DAMAGE_TYPE_NONE = 0x0,
    AD_DAMAGE_TYPE_COMMON = 1,
    AD_DAMAGE_TYPE_DODGE = 2,
    AD_DAMAGE_TYPE_CRI = 3,
    AD_DAMAGE_TYPE_ALL = 4,
}
public enum ATTACK_COMBO_TYPE : int {
    COMBO_TYPE_1,
    COMBO_TYPE_2,
    COMBO_TYPE_3,
}
public enum ATTACK_RESULT : int { 
    /// <summary>
    /// RESULT_NONE is -1 so that "no result" stays distinct from RESULT_MISS, which takes 0.
    /// </summary>
    RESULT_NONE = -1,               //没有攻击结果
    RESULT_MISS = 0x00,		        //没有命中击中
    RESULT_DODGE,                   //被闪避
    RESULT_PARRY,                   //被拆招
    RESULT_GLANCE,                  //物理击中没击穿
    RESULT_BLOCK,                   //被格挡
    RESULT_BLOCK_PHY,               //被物理格挡
    RESULT_BLOCK_SPELL,             //被技能格挡
    RESULT_CRITICAL,                //物理击中致命一击
    RESULT_CRUSH,                   //物理击中碎击
    RESULT_HIT,                     //没有额外效果
    RESULT_SPELL_RESIST_BONUS,      //被技能完全格挡，伤害降低为一半
    RESULT_SPELL_RESIST_BONUS_HALF, //被技能抵抗一半，伤害降低为一半
    RESULT_SPELL_RESIST_HALF,       //    被技能抵抗
    RESULT_SPELL_RESIST,            //被技能抵抗数量!!
    RESULT_SPELL_CRITICAL,          //技能击中致命一击
    RESULT_SPELL_HIT,               //没有额外效果
    RESULT_SPELL_HEALTH,            //治疗术
    RESULT_SPELL_DOT,
    RESULT_SPELL_HOT,
    RESULT_ABSORB,                  //伤害被吸收
    RESULT_IMMUNITY,                //伤害被免疫
    RESULT_SPELL_HEALTH_CRITCIAL,   //治疗术暴击
    RESULT_FALL_DOWN_HURT,          //跌落伤害

    /// <summary>
    /// The mask sits at bit 15, far above the highest result (RESULT_FALL_DOWN_HURT is 22). This
    /// lets an off-hand result be sent as a result OR'd with the mask and recovered with AND.
    /// Results must stay below 0x8000 for that to hold.
    /// </summary>
    RESULT_OFFHAND_MASK = 0x1<<15,             //副手掩码
}


public enum ATTRIB_TYPE : int {
    ATT_TYPE_BASE,                      //基本属性
    ATT_TYPE_HERO,                      //协议效果
    ATT_TYPE_EQUIP,                     //装备效果
    ATT_TYPE_BUFF,                      //buff效果
    ATT_TYPE_TALENT,                    //天赋效果
    ATT_TYPE_PASSIVE,                   //符印效果
    ATT_TYPE_TALISMAN,					//法宝效果	
    ATT_TYPE_COUNT,                     //不是类型
    /// <summary>
    /// ATT_TYPE_ALL is 8, one past ATT_TYPE_COUNT (7), and is not an OR of the sources; it selects
    /// every source. Add new sources above ATT_TYPE_COUNT. Once COUNT reaches 8 it equals ALL.
    /// </summary>
    ATT_TYPE_ALL = 8,                   //所有属性
}
public enum AccountType : int {
    AT_LOCAL,
    AT_37WAN,
    AT_INGAME,
    AT_ZQGAME,
    AT_NKGAME,
    AT_NATIVE_TEST,
    /// <summary>
    /// Jumps to 100, and the entries after it count on from there, so AT_YC is 101 and AT_NA is
    /// 106. Inserting above AT_ROBOT leaves them unchanged; inserting below it shifts them.
    /// </summary>
    AT_ROBOT = 100,
    AT_YC,
    AT_YY,
    AT_XM,
	AT_KO_GFN,
	AT_TT,
	AT_NA
}
public enum ActivationCodeError:int
{
    /// <summary>
    /// Success is 0, so a zero reply means the code was accepted.
    /// </summary>
    ActivationCodeSucess,
    ActivationCodeFatalError,
    ActivationCodeNotExist,
    ActivationCodeBatchIsUsed,
    ActivationCodeIsUsed,
    ActivationCodeBagFull,
    ActivationCodeTimeEnd,
    ActivationCodeTimeStart,
}
internal enum ActivityError:int{
    /// <summary>
    /// Success is 0 here too, unlike the ranged error families.
    /// </summary>
    ACTIVITY_ERR_SUCCESS,
    ACTIVITY_ERR_FAILED,
    ACTIVITY_ERR_NOT_EXIST,
    ACTIVITY_ERR_ACTIVITY_NOT_START,
    ACTIVITY_ERR_ACTIVITY_END,
    ACTIVITY_ERR_PRIZE_NOT_EXIST,
    ACTIVITY_ERR_PRIZE_HAVE_OBTAIN,
    ACTIVITY_ERR_PRIZE_CONDITION_NOT_SATISFY,
}
public enum ArenaError :int{
    /// <summary>
    /// Error families start at separate bases: character 300, clear-CD 603, combat 1500, auction
    /// 1800, arena 1900, country battle 2300, bless 2400. A code alone therefore tells its family.
    /// Arena codes run 1900 to 1909, and no family may grow into the next base.
    /// </summary>
    YourTeamNotInQueueAnymore = 1900,
    InvalidArenaType,
    InvalidMemberCount,
    AlreadyInArenaQueue,
    AlreadyArenaFighting,
    LevelNoEnough,
    ArenaNotOpen,
    ArenaAsyncFull,
    ArenaHasJoin,
    NotInArenaQueue,
}
public enum ArenaPlayerState:int
{
    Arena_Player_None=0,
    Arena_Player_Enter,
    Arena_Player_Leave,
	Arena_player_Dead,
}
public enum ArenaState:int
{
    Arena_None=0,
    Arena_WatingQueue,
    Arena_Enter,
}
public enum ArenaTeamSide:int
{
    teamInvalid = -1,  
    teamBegin = 0,  
    teamBlue = 0,  
    teamRed = 1,  
    /// <summary>
    /// teamBegin equals teamBlue, and teamCount is 2, so a loop from teamBegin to teamCount visits
    /// blue then red. teamInvalid (-1) lies outside that range.
    /// </summary>
    teamCount = 2,
}
public enum ArenaType : int {
    eArenaTypeBegin = 0,
    e1V1 = 0,           //1v1 
    e45 = 1 ,           //45-59
    e70 = 2,            //70-79
    e100 = 3,           //100-109
    e300 = 4,           //300以上
    e2V2 = 5,
    e3V3 = 6,
    e4V4 = 7,
    eGangVGang = 8,
    eSmash = 9,
    /// <summary>
    /// eArenaCount (10) is one past eSmash. eArenaTypeBegin and e1V1 share 0, so Begin through
    /// Count covers every arena type once.
    /// </summary>
    eArenaCount = 10,
}
public struct AttrPair
{
    public uint id;
    public uint value;
}
internal enum Attributes : int {
    /// <summary>
    /// Each flag takes one bit and flags combine with bitwise OR; zero means none. The backing type
    /// is int, so 1 &lt;&lt; 30 is the highest bit that stays positive.
    /// </summary>
    ATTRIBUTES_NULL                  = 0,
    ATTRIBUTE_ON_NEXT_ATTACK         = 1 << 0,///< this is a spell that changes abilities on next melee attack, like a weapon enchantment, windfury totem, and talent effects.
    ATTRIBUTE_NEED_LEARNED           = 1 << 1,
    ATTRIBUTE_PASSIVE                = 1 << 2,
    ATTRIBUTE_BIND_TO_EQUIPMENT      = 1 << 3,
    ATTRIBUTE_DISABLE_IN_COMBAT      = 1 << 4,
    ATTRIBUTE_DEBUFF                 = 1 << 5,
    ATTRIBUTE_CAN_BE_SILENCED        = 1 << 6,
    ATTRIBUTE_NO_AUTO_ATTACK         = 1 << 7, ///< this spell should not trigger auto attack initiation
    ATTRIBUTE_TRIGGER_GLOBALCD_ON_FINISHED = 1 << 8,///<the spell will trigger global cool down after the spell finished
    ATTRIBUTE_CANT_AFFECT_HIGHER_LEVEL = 1 << 9, ///<description level can't larger than level
    ATTRIBUTE_TALENT_SPELL           = 1 << 10,
    ATTRIBUTE_NEED_HURT              = 1 << 11,   ///<this spell can be used when the unit's hp is not full(ex:pall lay on hands)
    ATTRIBUTE_NEED_POWER_LACK        = 1 << 12,  ///<the spell can be used when power is lack
    ATTRIBUTE_KEEP_AFTER_DEAD        = 1 << 13,  ///<the spell will not interrupt when dead(can_recycle:!auraterminate)
    ATTRIBUTE_TIME_UNLIMIT           = 1 << 14,  ///<no time limit, buff db configed duration time is zero
    ATTRIBUTE_CONTROL_UNLIMIT        = 1 << 15,  ///<when controled, spells also can be cast(rober's leisure ability)
    ATTRIBUTE_NEED_SEL_TARGET        = 1 << 16,  ///<need select target before spell begin to cast
    ATTRIBUTE_ETHEREAL_SPELL         = 1 << 17,
    ATTRIBUTE_SERVER_TRIGER          = 1 << 18,
}
public enum AuctionError:int{
    /// <summary>
    /// Success here is 1800, not 0, so a zero check does not detect a successful auction reply.
    /// </summary>
    Auction_Success=1800,
    Auction_Error,
    Auction_CantBySelf,
    Auction_NotEnoughMoney,
    Auction_CantFindItem,
    Auction_NoItem,
    Auction_CancelFiled,
    Auction_NoPlayer,
    Auction_BNFailed,
    Auction_HaveBid,
    Auction_BidFailed,
    Auction_BidMoneyTooFew,
    Auction_Item_Bind,
    Auction_Item_Locked,
    Auction_ItemStorage_NotEnough,
    Auction_ItemStorage_Split_Err,
    Auction_Money_NotEnough_Num,
    Auction_Money_Silver_NotEnough,
    Auction_Item_Count_Limit,
    Auction_CanNotSell,
    Auction_Focus_Full,
}
// Options for a pick mode for the subitems inside the AudioItem.
public enum AudioPickSubItemMode:int
{
    /// <summary>
    /// Unity serializes enum fields by numeric value, so reordering these entries changes what
    /// already-saved items select.
    /// </summary>
    Disabled,                                   // Disabled.
    Random,                                     // Picks an AudioSubItem at random.
    RandomNotSameTwice,                         // Picks an AudioSubItem at random, but never the same twice.
    Sequence,                                   // Picks AudioSubItems in order.
    SequenceWithRandomStart,                    // Picks AudioSubItems in order but starting at random index.
    AllSimultaneously,                          // Plays all AudioSubItens simultaneously.
    TwoSimultaneously,                          // Plays up to two AudioSubItems simultaneously.Picks the second one at random, but not the same as the first one.
}

// Types of subitems inside the AudioItem.
public enum AudioSubItemType:int
{
	/// <summary>
	/// Numeric values are what Unity stores, so Clip must stay 0 and Item 1.
	/// </summary>
	Clip,                                       // Must contain AudioClip. Sub item type Clip.
	Item,                                       // Must contain another AudioItem. Sub item type AudioItem.
}
internal enum BattleCommanderError:int{
    /// <summary>
    /// Success is explicitly 0; the other results count up from 1.
    /// </summary>
    BC_Success = 0,
    BC_Inner,
    BC_Team_Full,
    BC_Team_NotExist,
    BC_Player_Exist,
    BC_Player_NotExist,
    BC_Team_Group_Disable,
}
internal enum BattleCountryError:int{
    BATTLE_MONEY_NOT_ENOUGH = 2300,  
    BATTLE_APPLY_FULL,           
    BATTLE_HAS_BEGIN,            
    BATTLE_NOT_MASTER ,          
    BATTLE_HAS_MASTER,           
    BATTLE_HAS_WORSHIP,          
    BATTLE_HAS_SUBTITLE,         
}
public enum BattleGroudState : int {
    /// <summary>
    /// Explicit values 0 to 5 follow the battleground's lifecycle in order, from uninitialised to
    /// closed.
    /// </summary>
    eUnInit=0,
    eStarting = 1,
    ePreparing = 2,
    eFighting = 3,    
    eFinished = 4,
    eClosed = 5,
}
public enum BiaoJuColorType : int {
    E_BIAOJU_COLOR_BEGIN = 0,
    E_BIAOJU_COLOR_GREEN = 0,
    E_BIAOJU_COLOR_BLUE,
    E_BIAOJU_COLOR_PURLE,
    E_BIAOJU_COLOR_GOLD,
    /// <summary>
    /// COUNT is set to 4 by hand rather than following GOLD, so a new color needs it raised as
    /// well.
    /// </summary>
    E_BIAOJU_COLOR_COUNT = 4,
}
internal enum BiaoJuError:int{
    BIAOJU_ERROR_NONE=0,
    BIAOJU_ERROR_EXIST,
    BIAOJU_ERROR_CREATE,
    BIAOJU_ERROR_TIMES,
    BIAOJU_ERROR_LINE,
    BIAOJU_ERROR_ITEM,    
    BIAOJU_ERROR_PRIZE,    
    BIAOJU_ERROR_JIEBIAO,
    BIAOJU_ERROR_LEVEL,
    BIAOJU_ERROR_JIEBIAO_TIMEOUT,
    BIAOJU_ERROR_JIEBIAO_TIMES,
    BIAOJU_ERROR_REFRSH_JIEBIAO,
    BIAOJU_ERROR_CREATE_JIEBIAO,
    BIAOJU_ERROR_JIEBIAO_MAP,
    BIAOJU_ERROR_NOENOUGH_MONEY,
}
internal enum BiaoJuMgrState :int{
    E_BIAOJU_MGR_STATE_ACCEPT,
    E_BIAOJU_MGR_STATE_YUNBIAO,
    E_BIAOJU_MGR_STATE_COMMIT,
}
internal enum BiaoJuPlayerState:int{
    E_PLAYER_NONE,
    E_PLAYER_AWAY,
    E_PLAYER_COME_HERE,
}
internal enum BiaoJuState:int{
    E_BIAOJU_FREE,
    E_BIAOJU_PROTECT,
    E_BIAOJU_GOD,
    E_BIAOJU_TIMEOUT,
    E_BIAOJU_INVINCIBLE,
}
internal enum BlessError:int {
    BLESS_FULL = 2400,
    BLESS_NOT_ENOUGH,
    BLESS_TIME_OUT,
}
public enum CLIENTRESTYPE
{
	NONE,   //无需更新
	ALL     //需更新资源包
}

public struct COMBAT_SHOW_INFO {
    public byte[] value;                 //战斗中的对应属性值
    /// <summary>
    /// default(COMBAT_SHOW_INFO) has value null and style 0, which reads as damage.
    /// </summary>
    public int style;                    //是伤害 = 0，还是治疗 = 1
}
public enum CameraCtrlType:int
{
    Camera_None,
    Camera_Follow,
    Camera_Boss,
    Camera_at_pos,//在某个位置停下来
    Camera_Cinematic,
    Camera_Npc_Chat,
    Camera_Mount_Preview,
    Camera_Near,
}
internal enum CastInterruptFlags : int {
    /// <summary>
    /// Same one-bit-per-flag scheme: a spell can carry several interrupt conditions at once, each
    /// tested with AND.
    /// </summary>
    CAST_INTERRUPT_NULL = 0,
    CAST_INTERRUPT_ON_SILENCE = 1 << 0,  ///<this spell will be cancel when casting while silence.
    CAST_INTERRUPT_PUSHBACK = 1 << 1,    ///<this spell will be cancel when hurt.
    CAST_INTERRUPT_ON_STUNNED=1<<2,     ///<this spell will be cancel when stunned.
    CAST_INTERRUPT_ON_MOVEMENT=1<<3,    ///<this spell will be cancel when move.
    CAST_INTERRUPT_ON_DAMAGE_TAKEN=1<<4,///<this spell will be cancel when taken damage.
}
public enum ChannelType:int
{
	CT_LOCAL,
	CT_TEST,
    CT_ROBOT = 100,
}
public enum CharacterError : int {
    /// <summary>
    /// Success and failure share this one range, 300 to 323, so a reply must be compared with the
    /// specific member.
    /// </summary>
    CharCreateSuccess = 300,
    CharCreateFailed,
    CharDeleteSuccess,
    CharNotExist,

    CharNameAlreadyExist,
    CharNameInvalid,
    CharNameTooShort,
    CharNameTooLong,
    CharNameIllegality,
    CharNumFull,
    CharMailToSelf,
	CharMigrateGuildMaster,
	CharMigrateHasMailOrItem,
    CharMigrateRename,
    CharRenameCanot,
    CHAR_MAP_NOT_SAME,          // 安静或激活传送点与玩家所在地图不一致
    CHAR_TELEPORT_ACCEPT,       // 消耗点数传送
    CHAR_TELEPORT_LEVEL_LIMIT,  // 达到等级限制
    CHAR_TELEPORT_ITEM_LIMIT,// 物品不足
    CHAR_TELEPORT_MAP_LEVEL_LIMIT,
    CHAR_TELEPORT_INVALID,      // 无效的传送点
    CHAR_TELEPORT_VALID,        // 可以传送的传送点
    CHAR_NO_PLAYER,
    CHAR_NO_INWORLD,
}
public struct ChatMenuInfo {
    public uint npcId;
    public string str;
}

public enum ClearCDError:int {
    /// <summary>
    /// ClearCDBegin (603) and ClearErrEnd (607) mark the range; the actual replies are 604 to 606.
    /// </summary>
    ClearCDBegin = 603,
    ClearCDErrorOK,         //消除成功
    ErrClearNoEnoughMoney,  //没有足够的钱来消除CD
    ErrNotNeedClear,        //不需要消除CD时间
    ClearErrEnd,
}
public enum CombatError : int {
    CanNotAttackYouself = 1500,
    CanNotFindTarget,
    DuelRequestRefused,
    TooFarAway,
    AlreadyInDuel,
    PlayerIsBusy,
    INTERACTIVE_TOO_FAR , // 交互距离太远
    INTERACTIVE_INVALID,  // 交互状态无效
}
public enum CommandName
{
    eOK = 0,
    eCancel,
    eReceive,
    eCool,
    eLearn,
    eLevelUp,
    eBuy,
	eAck,
    /// <summary>
    /// eCount is 8, the number of commands above it.
    /// </summary>
    eCount,
    eBackTown = -1,
}
/// <summary>
/// 公共枚举定义文件， 避免A的文件中包含了B的枚举定义， 而引起交叉引用
/// </summary>
public enum CommonName : int
{
    eExp = 0,
    eHuoli,
    eArenaCurrency,
    eTitle,
    eTeam,
    eMount,
    eTalisman,
    eHairStyle,
    eCloth,
    eGang,
    eGangExp,
    eGangMoney,
    eGangContribute,
    eGangList,
    eGangCreate,
    eGangLevelUp,
    eGangTraining,
    eGangSacfifice,
    eDye,
    eTime,
    eLevel,
    eCharacter,
    eBag,
    eSpell,
    eEquip,
    eTalent,
    ePet,
    eSocial,
    eMail,
    eConfig,
    eVender,
    eShop,
    eMapDoor,
    eBabelDoor,
    eGangLevel,
    eGangName,
    eGangMaster,
    eGangNumber,
    eBabel,
    eGangCombat,
    eHuangQuest,
    eGangAll,
    eHuoliRemain,
    eArenaCurrencyGet,
    eFSell,
    eSFSell,
    eStrength,
    eFuWen,
    eOther,
    eAll,
    eWaitingDel,
    eFriend,
    eCount,
	eTalismanUpgrade,
	eGangInstance,
}
public enum CooldownTypes
{
    COOLDOWN_TYPE_SPELL=0,
    COOLDOWN_TYPE_CATEGORY,
    COOLDOWN_TYPE_GLOBAL,
    /// <summary>
    /// NUM (3) counts the cooldown kinds above it.
    /// </summary>
    COOLDOWN_TYPE_NUM,
}

public enum CoroutineType
{
    WaitingNpcChatForm = 0,
}

public enum CurrencyType
{
    /// <summary>
    /// Zero means no currency, so an unset CurrencyType never names a real one.
    /// </summary>
    eNotCurrency = 0,   //0-0玩家在做判断的时候有些地方使用到
    eSilver,            //1-1勿动  对应[货币名]
    eGold,              //2-2勿动  对应[人民币名]
    eBindGold,          //3-3勿动  对应[绑定货币名]
    eArenaCurrency,     //4-4勿动  对应[动作行为有绑定人民币消费（后期争议）故解线条处理
    eGangContribute,           //5-6勿动  对应[进入挖宝地图消耗][货币名]
    eGoldStock,         //6-7勿动  对应[人民币名／人民币名]条更改
    eNoUse,             //7-9勿动  保留
    eSpellEnergy,       //8-
    eExp,               //9-
    eGangMoney,         //10-
    eDemonScore,        //11-         
    eMasterShiSheng,    //12-师圣值
    eMasterShiDe,       //13-师德值
    eGangGold,          //14-绑定铜钱
    ePKvalue,           //15-pk值
    eDiamondItem,
    eExploit,
    kCurrencyType_Bull,
    kCurrencyType_VNcoin,
    /// <summary>
    /// Every value up to here is fixed and matched by the server; eCurrencyNum (20) counts the
    /// entries above it, so new currencies go directly above it.
    /// </summary>
    eCurrencyNum,       //20-货币种类的总数
    // DataManager.GetMoneyName names eGold the diamonds (eBindGold the bound ones).
    eDiamond = eGold,
}
public enum Custom_Creature_Property : int {
    QuestState = 16,    //怪物自定义任务状态属性
}
public enum EQUIP_TYPE : int {

	//装备宝石的数据
	RandomStone	= 1300005,
}
public enum ESortType
{
    killNum = 0,            //杀敌数
    maxkillPlayrenum = 1,   //击杀玩家数
    deadnum = 2,            //死亡数
    killArrowNum = 3,       //终结数
}
internal enum EffectTargetType : int{
        EFF_TARGET_DEFAULT = 0,
        EFF_TARGET_SELF = 1,              //对自己施放
        EFF_TARGET_SINGLE_ENEMY = 2,      //单体敌人
        EFF_TARGET_FRONT_ARC_ENEMY = 3,   //前方扇形范围敌人
        EFF_TARGET_AREA_ENEMY = 4,        //以自己为中心的圆形范围敌人
        EFF_TARGET_SINGLE_SO = 5,         //施放者宠物
        EFF_TARGET_SINGLE_FRIEND = 6,     //对目标好友施放
        EFF_TARGET_CHAIN = 7,             //对目标的友方链式传导
        EFF_TARGET_FRONT_AREA_ENEMY = 8,  //前方矩形范围敌人(该矩形中心线始终与施放中心线保持一致)
        EFF_TARGET_CHAIND_FRIEND = 9,     //对目标好友施放同时传导
        EFF_TARGET_AREA_FRIEND = 10,      //圆形范围好友
        EFF_TARGET_AREA_PARTY_MEMBER = 11,//以自己为中心的组队成员
        EFF_TARGET_NEARBY_TARGET = 12,    //身边的一个可用的目标
        EFF_TARGET_SINGLE_FRIEND_CORPSE = 13,//单体好友尸体【给死亡状态的人员附加BUFF】
        EFF_TARGET_AREA_ENEMY_OF_TARGET = 14,    //以选定目标为中心的圆形范围敌人
        EFF_TARGET_SINGLE_ITEM = 15,    //对目标奇遇点施放：奇遇施放技能
        EFF_TARGET_POSITION_ENEMY = 16, //对自己位置敌人施放
		EFF_TARGET_POSITION_FRIEND = 17,//对自己位置友人施放
		EFF_TARGET_TARGET_POSITION_AREA_ENEMY = 18,//对目标位置的圆型敌人施放
		EFF_TARGET_LINE_ENEMY = 19,//对目标反方向，范围内的敌人施放
        /// <summary>
        /// Following the explicit 19 above, this comes to 20.
        /// </summary>
        EFF_TARGET_NUM              //修改时需更新此值
}
internal enum ExpError:int {
    ExpUpgradeSuccess = 0,  //升级成功
    ExpUpgradeError,        //升级失败
    ExpUpgradeExpLimit,     //经验不够
    ExpUpgradeLevelLimit,   //超过级别限制
}
public enum FAQTYPE
{
    /// <summary>
    /// Values start at 1 and skip 28 and 29; 0 names no help page, so an unset FAQTYPE matches
    /// none.
    /// </summary>
    petCall = 1,                  //宠物总类
    petAtt = 2,                   //宠物强化
    petStar = 3,                  //宠物升星
    petSpell = 4,                 //宠物转换
    huibao	= 5,                   //汇报秘宝
    equipStrength = 6,            //装备强化
    equipStar = 7,                //装备摄星
    equipWash = 8,                //装备洗炼
    equipGem = 9,                 //宝石强化
    equipSoul = 10,               //装备吸星
    equipMake = 11,               //装备合成
    equipResolve = 12,            //装备拆解
    itemExchange = 13,            //物品兑换
    damijing = 14,                //大秘境
    expExchange = 15,             //经验兑换
    new_yinjijihuo = 16,          //隐基激活
    new_duanzaodashi = 17,        //锻造大师
    new_lieshouyinji = 18,        //猎兽印记
    new_shoumorongyu = 19,        //兽魔绒毛
    new_mijingshilian = 20,       //秘境试炼
    new_damijing = 21,            //大秘境
    new_shishimoshi = 22,         //试试魔石
    equipQualityWash = 23,		//装备优化洗炼
    Pk_rule =24,									//PK规则
    GangPk = 25,					//帮派pk
    GangBoss = 26,				//帮派boss怪
    jijing = 27,                  //寂静地带
    talou=30,						  //塔楼
    zhuang_pan=31,                 //转盘
    fbld = 32  					//副本炼丹

}
public enum FIGHT_ATTRIBUTES : int {
    ATT_HPMAX           = 0,           //最大生命                 
    ATT_PHYSICAL_ATTACK = 1,           //物理攻击力                  
    ATT_PHYSICAL_DEFENSE= 2,           //物理防御力                 
    ATT_SPELL_ATTACK    = 3,           //法术攻击力                
    ATT_SPELL_DEFENSE   = 4,           //法术防御力                 
    ATT_POWER           = 5,           //功力                     
    ATT_HIT             = 6,           //命中                     
    ATT_DODEG           = 7,           //闪避                     
    ATT_CRIT            = 8,           //暴击            
    ATT_TEN             = 9,           //韧性           
    ATT_WRECK           = 10,           //破击           
    ATT_BLOCK           = 11,           //格挡         
    ATT_KILL            = 12,           //杀气         
    ATT_PROT            = 13,           //守护         
    ATT_SUB             = 14,           //化解         
    /// <summary>
    /// ATT_COUNT (15) equals the number of attributes, ids 0 to 14.
    /// </summary>
    ATT_COUNT           = 15,           //属性总数          
}
public enum FIGHT_SPELL_ATTRIBUTES : int {
    //不是属性
    ATT_SPELL_BEGIN             = 15,           //法术开始 
}
internal enum FacingFlag : int {
    FACING_FLAG_ANY = 0,
    FACING_FLAG_FRONT = 1,
    FACING_FLAG_TARGET_BACK = 2,
}
public enum ForceDirType
{
    ToTarget = 0,               //向目标，该参数只有目标存在时有效
    Left_Right = 1,             //左右
}
public struct ForceSource
{
    public Vector3 RelativeCenter;//目标位置
    public RangeType rangeType;//范围类型
    public ForceDirType DirType;//方向类型 1：向目标  2：左右
    public float Strength;//强度
    public float Degree;//角度
    public Vector3 Radius;//半径
}
