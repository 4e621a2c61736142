/*
 * Loads the item_auction_ex table into a static dictionary keyed by id, each row giving a catalog
 * and a subcatalog number.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class ItemAuctionEx : UIItemData
{
    public uint id;
    public uint catalog;
    public uint subcatalog;

    public static Dictionary<uint, ItemAuctionEx> mTemplateList = new Dictionary<uint, ItemAuctionEx>();

    /// <summary>
    /// Reads id, catalog and subcatalog in that order. Empty rows are skipped, bad cells become 0
    /// and a repeated id replaces the earlier row.
    /// </summary>
    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemAuctionEx temp = new ItemAuctionEx();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.catalog);
        uint.TryParse(rowData[colIdx++], out temp.subcatalog);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "item_auction_ex";
    }
}
