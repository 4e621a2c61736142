/*
 * Groups auction limits, the Auction record and the numeric codes for sort fields, item categories
 * and operation failures.
 */
using ZalleVik;

public class AuctionDef
{
    /// <summary>
    /// This is a get-only property, so unlike the static fields below it cannot be reassigned at
    /// run time, and every call yields 18.
    /// </summary>
    public static uint MINE_MAX_SALE_ITEM_NUM { get { return 18; } }
    /// <summary>
    /// These are public static fields rather than constants, so any code can change them at run
    /// time.
    /// </summary>
    public static uint MAX_QH_ITEM_COUNT = 25;
    public static uint AUCTION_UPDATE_CD = 60;
    public static uint EACH_PAGE_ITEM_COUNT = 8u;
    public static float CUSTODY_FEE = 0.04f;

    public enum AUCTION_TYPE
    {
        AT_STARTTIME = 0,
        AT_ENDTIME = 1,
        AT_LEVEL_UP = 2,
        AT_LEVEL_DOWN = 3,
        AT_QUALITY = 4,
        AT_BID = 5,
        AT_BN = 6,
        AT_SELLER = 7,
        AT_TEMPOWNER = 8,
        AT_ITEM = 9,
        AT_ID = 10,
        AT_TYPE = 11,
        AT_SUBTYPE = 12,
        AT_SLOT = 13,
        AT_NUM = 14
    }

    /// <summary>
    /// This record only holds data and has no packet code of its own. The code that reads and
    /// writes it has to set each field itself.
    /// </summary>
    public class Auction : UIItemData
    {
        public uint id;
        public uint item;
        public uint number;
        public uint level;
        public uint quality;
        public uint BidPrice;
        public uint BNPrice;
        public uint seller;
        public uint startTime;
        public uint endTime;
        public uint tempOwner;
        public uint type;
        public uint subType;
        public string sellerName;
        public string tempOwnerName;
        public uint slot;


        public string itemname;
    }

    public enum AUCTION_ITEM_TYPE
    {
        AIT_EQUIP = 0,
        AIT_EQUIP_MAKE = 1,
        AIT_EQUIP_UP = 2,
        AIT_CHAR_UP = 3,
        AIT_PET_UP = 4,
        AIT_GANG = 5,
        AIT_MEDICINE = 6,
        AIT_OTHER = 7,
    };

    /// <summary>
    /// The explicit values start at zero and run without gaps, so a received number from 0 to 2
    /// maps directly onto one member.
    /// </summary>
    public enum AUCTION_OPER_FAIL_TYPE
    {
        AF_NOT_ENOUGH_MONEY = 0,
        AF_AUCTION_NOT_EXIST = 1,
        AF_NO_RESPONSE       = 2,
    };
}
