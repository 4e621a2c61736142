/*
 * Describes one shop good. It is either loaded as a template from the shop_item CSV table into the
 * static mTemplateList, keyed by id, or filled in place from a server packet by PacketTo. Both
 * paths read the same eleven unsigned fields in the same order, so the column order, the packet
 * order and the field list must change together.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class ShopItem : UIItemData
{
    public uint id;
    public uint shopType;
    public uint itemid;
    public uint itemNum;
    public uint currency;
    public uint sellprice;
    public uint playerLimitNum;
    public uint vipLevel;
    public uint needGanglevel;
    public uint cls;
    public uint itemDesId;

    /// <summary>
    /// Shared template store with values typed as UIItemData; a later row with the same id replaces
    /// the earlier one.
    /// </summary>
    public static Dictionary<uint, UIItemData> mTemplateList = new Dictionary<uint, UIItemData>();

    /// <summary>
    /// Needs at least eleven columns, because a shorter non-empty row throws when indexed. A cell
    /// that fails uint parsing leaves its field 0, so an empty sellprice becomes 0.
    /// </summary>
    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ShopItem temp = new ShopItem();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.shopType);
        uint.TryParse(rowData[colIdx++], out temp.itemid);
        uint.TryParse(rowData[colIdx++], out temp.itemNum);
        uint.TryParse(rowData[colIdx++], out temp.currency);
        uint.TryParse(rowData[colIdx++], out temp.sellprice);
        uint.TryParse(rowData[colIdx++], out temp.playerLimitNum);
        uint.TryParse(rowData[colIdx++], out temp.vipLevel);
        uint.TryParse(rowData[colIdx++], out temp.needGanglevel);
        uint.TryParse(rowData[colIdx++], out temp.cls);
        uint.TryParse(rowData[colIdx++], out temp.itemDesId);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "shop_item";
    }

    // The server sends goods in the same field order as the table row.
    public void PacketTo(NetPacket packet)
    {
        // Each Read consumes the next value, so these calls must stay in field order. The result
        // goes into this instance and is not added to mTemplateList.
        packet.Read(out id);
        packet.Read(out shopType);
        packet.Read(out itemid);
        packet.Read(out itemNum);
        packet.Read(out currency);
        packet.Read(out sellprice);
        packet.Read(out playerLimitNum);
        packet.Read(out vipLevel);
        packet.Read(out needGanglevel);
        packet.Read(out cls);
        packet.Read(out itemDesId);
    }

    public enum ShopType
    {
        // The numbers the callers send: ShopBlackView's refresh 1 (mystery), GangBuildShopForm 4,
        // ShopGemView 6/13/14, ShopPvpView 12/9/10, BuyForm's 6, 7, 9 and 13.
        e_shop_none = 0,
        e_shop_mystery = 1,
        e_shop_black = 2,
        // The exp exchange form asks under this name for the list that comes back as e_shop_exp_change.
        e_shop_expexchange = 5,
        /// <summary>
        /// Values are not in declaration order: gang is 4 but is declared after a 5.
        /// </summary>
        e_shop_gang = 4,
        e_shop_exp_change = 5,
        e_shop_normal = 6,
        e_shop_vip = 7,
        e_shop_demon = 9,
        e_shop_shisheng = 10,
        e_shop_arena = 12,
        e_shop_bind = 13,
        e_shop_silver = 14,
    }
}
