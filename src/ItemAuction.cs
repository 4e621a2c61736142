/*
 * Loads the item_auction table into a static dictionary keyed by item id, each row giving
 * minPricePCT and maxPricePCT. The rows are UIItemData, so they can feed item grids.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class ItemAuction : UIItemData
{
    public uint itemid;
    public uint minPricePCT;
    public uint maxPricePCT;

    public static Dictionary<uint, ItemAuction> mTemplateList = new Dictionary<uint, ItemAuction>();

    /// <summary>
    /// Reads three columns; unparsable cells stay 0 and a repeated item id keeps the last row.
    /// </summary>
    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemAuction temp = new ItemAuction();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.itemid);
        uint.TryParse(rowData[colIdx++], out temp.minPricePCT);
        uint.TryParse(rowData[colIdx++], out temp.maxPricePCT);
        mTemplateList[temp.itemid] = temp;
    }

    public static string GetTableName()
    {
        return "item_auction";
    }
}
