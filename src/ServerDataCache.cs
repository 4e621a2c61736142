/*
 * A singleton, created in a static field initializer, that collects client-side caches of server
 * data. It covers the server list config, NPC dialog quests, rank lists, chat, gang, activity,
 * arena and treasure lists, and the other-player view. Clear empties only chat lists; everything
 * else stays until other code changes it.
 */
using System.Collections.Generic;

using ZalleVik;

public class ServerDataCache : UIItemData
{
    public static ServerDataCache Instance { get { return mInstance; } }

    static private ServerDataCache mInstance = new ServerDataCache();

    public ServerListConfig _serverListConfig = new ServerListConfig();

    public NpcDialogQuestList _npcDialogQuestList = new NpcDialogQuestList();

    //------------------排行榜--------
    public List<UIItemData>[] _rankListCache = new List<UIItemData>[(int)eTopType.eTopType_MaxNum];
    public List<List<Item>>[] _rankTop3Items = new List<List<Item>>[(int)eTopType.eTopType_MaxNum];

    public uint myRankConsume;
    public uint myMoneyConsume;

    public uint myRankRecharge;
    public uint myMoneyRecharge;

    public uint calcChargetotal = 0;	                    //活动的充值金额
    public uint calcAverageReward = 0;                       //平均奖励比例
    public uint _totalPlayer;            //玩家总数
    public bool bGetNewWhisperMsg;       //离线留言
    public List<int> _acceptableList = new List<int>();
    public List<UIItemData> _gangInfoList = new List<UIItemData>();
    public List<UIItemData> _gangGauntletList = new List<UIItemData>();

    public ChatCache _chatCache = new ChatCache();

    public List<UIItemData> _activityCache = new List<UIItemData>();

    public PlayerOhterCheckInfo _playerOtherCheckInfo = new PlayerOhterCheckInfo();

    public CountryBattleInfo _countryBattleInfo = new CountryBattleInfo();

    /// <summary>
    /// 3 is only the initial capacity; the list starts empty.
    /// </summary>
    public List<StatuePack> _StatuePackList = new List<StatuePack>(3);

    public ArenaInfo _ArenaInfo = new ArenaInfo();

    public List<UIItemData> one_treasureCache = new List<UIItemData>();

    public List<UIItemData> mul_treasureCache = new List<UIItemData>();

    public List<UIItemData> noticeCache = new List<UIItemData>();

    public List<ArenaSmashInfo> _ArenaSmashInfos = new List<ArenaSmashInfo>();
    //////////////////////////////////////////////////////////////////////////

    public bool isOne_treasureCache_RedPoint;

    public bool isMul_treasureCache_RedPoint;


    /// <summary>
    /// Leaves _localChatCacheWorldNotice and _manorChatCacheRecruit as they are.
    /// </summary>
    public void Clear()
    {
        _chatCache._localChatCache.Clear();
        _chatCache._localChatCacheGang.Clear();
        _chatCache._localChatCacheServer.Clear();
        _chatCache._localChatCacheServerMsg.Clear();
        _chatCache._localChatCacheTeam.Clear();
        _chatCache._localChatCacheWhipser.Clear();
        _chatCache._localChatCacheWorld.Clear();
        _chatCache._localChatCacheTeamMap.Clear();

        _chatCache._manorChatCachePublic.Clear();
        _chatCache._manorChatCacheGang.Clear();
    }
}
