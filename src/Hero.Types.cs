/*
 * Declares the nested constants and data holders that Hero keeps for itself: field indexes for
 * reading selfValueMaskObject, benefit entries, gang quest status, daily counts and the
 * asynchronous arena state with its fight records.
 */
using System.Collections.Generic;
using ZalleVik;

public partial class Hero
{
    /// <summary>
    /// Sets the length of the m_gg_data, m_gg_finish and m_gg_giftGet arrays, and ClearAll walks
    /// that many slots in each.
    /// </summary>
    public const int GG_TYPE_COUNT = 1;

    // Indexes into selfValueMaskObject that the hero reads for itself.
    public const uint MONEY_FIELD_BASE = 200;

    /// <summary>
    /// VITALITY is read as a plain number. PK_FLAG and ADVENTURE_CAPTER hold bits that HasFightFlag
    /// and CalculateAdventureCapter test one at a time.
    /// </summary>
    public enum SelfField
    {
        ADVENTURE_CAPTER = 1,
        VITALITY = 120,
        PK_FLAG = 121,
    }

    /// <summary>
    /// UpdatePlayerBenefit recomputes CanGet for level and online entries until hadGet is set. The
    /// availability checks count an entry only when CanGet is true and hadGet is false.
    /// </summary>
    public class benefitinfo : UIItemData
    {
        public uint Id;
        public uint type;
        public uint condition;
        public uint need_class;
        public bool CanGet;
        public bool hadGet;
        public uint itemboxid;
        public uint currencyType;
        public uint number;
        public UIItemData pItem;

        public uint id
        {
            get { return Id; }
        }

        public int boxId
        {
            get { return (int)itemboxid; }
        }
    }

    public class GangQuestStatue
    {
        public ushort questid;
        public byte state;
        public byte star;
    }

    public class DailyQuest
    {
        public uint vipType;
        public uint curTimes;
        public uint maxTimes;
    }

    public class AsyncSmash
    {
        public class FightRecord : UIItemData
        {
            public string playerName = string.Empty;
            public uint playerCls;
            public uint playerContWin;
            public bool isWin;
            public bool positive;
            public uint targetOldRank;
            public uint selfOldRank;
            public uint maxRank;
            public string str = string.Empty;
        }

        public ulong arenaenemyid;
        public string arenaenemyname = string.Empty;
        public uint arenaenemyclass;
        public uint arenaenemycontiwinnum;
        public uint arenaenemyfight;
        public string arenaenemygangName = string.Empty;
        public uint arenaenemygangSprite;

        public uint asyncscore;
        public uint hasjoincount;
        public uint joinlimit;
        public uint contiwincount;
        public uint wincount;
        public uint rewardcount;
        public uint maxrecord;
        public uint arenasmashscore;
        public uint arenasmashKillNum;
        public uint rewardFlag;
        public List<UIItemData> fightRecords = new List<UIItemData>();
    }
}
