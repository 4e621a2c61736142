/*
 * Loads vip_service rows, each tying a VIP level and a service type to two data values. Every row
 * is stored twice: by id in mTemplateList, and by level and then service type in mVipServiceDic.
 * Both dictionaries are static and are filled only by CreateFromCsvRow, so lookups by level find
 * nothing until the table has been read.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class VipService : UIItemData
{
    public uint id;
    public uint viplevel;
    public uint servicetype;
    public uint data0;
    public uint data1;

    public static Dictionary<uint, VipService> mTemplateList = new Dictionary<uint, VipService>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        VipService temp = new VipService();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.viplevel);
        uint.TryParse(rowData[colIdx++], out temp.servicetype);
        uint.TryParse(rowData[colIdx++], out temp.data0);
        uint.TryParse(rowData[colIdx++], out temp.data1);
        // A repeated id overwrites the entry in mTemplateList, but the old row stays in
        // mVipServiceDic unless a row with the same level and type replaces it.
        mTemplateList[temp.id] = temp;
        // Also pooled by VIP level, then by service type.
        Dictionary<uint, VipService> services;
        if (!mVipServiceDic.TryGetValue(temp.viplevel, out services))
        {
            services = new Dictionary<uint, VipService>();
            mVipServiceDic[temp.viplevel] = services;
        }
        // Within one level, a later row with the same service type replaces the earlier one.
        services[temp.servicetype] = temp;
    }

    public static string GetTableName()
    {
        return "vip_service";
    }

    /// <summary>
    /// An inner dictionary exists only for levels that have at least one row, so a lookup for any
    /// other level finds nothing.
    /// </summary>
    public static Dictionary<uint, Dictionary<uint, VipService>> mVipServiceDic = new Dictionary<uint, Dictionary<uint, VipService>>();

    /// <summary>
    /// servicetype is kept as a raw uint, so a value outside this list still loads.
    /// </summary>
    public enum VIPSERVICETYPE
    {
        VIPSERVICETYPE_BUY_MALL_GOLD = 1,
        VIPSERVICETYPE_BUY_MALL_ITEM = 2,
        VIPSERVICETYPE_FREE_RUNE_STONE = 3,
        VIPSERVICETYPE_QUEST_RING_BUY_TIMES = 4,
        VIPSERVICETYPE_GANG_QUEST_BUY_TIMES = 5,
        VIPSERVICETYPE_MUL_INS_BUY_ENTER_TIMES = 6,
        VIPSERVICETYPE_BLOOD_BUY_ENTER_TIMES = 7,
        VIPSERVICETYPE_RIFT_INS_BUY_ENTER_TIMES = 8,
        VIPSERVICETYPE_RIFT_TRIAL_BUY_TIMES = 9,
        VIPSERVICETYPE_MINE_REFRESH_BUY_ENTER_TIMES = 10,
        VIPSERVICETYPE_BIAOJU_BUY_ENTER_TIMES = 11,
        VIPSERVICETYPE_EPIC_BUY_ENTER_TIMES = 12,
        VIPSERVICETYPE_ASYNCARENA_BUY_ENTER_TIMES = 13,
        VIPSERVICETYPE_TEAM_CALL_GANG_MEMBER = 14,
    }
}
