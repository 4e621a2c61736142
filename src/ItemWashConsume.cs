/*
 * Loads item_wash_consume rows, which give the item cost and money cost of each wash, into a map
 * keyed by id. It also defines the wash tiers, whose values are those ids.
 */
using System.Collections.Generic;
using CSVHelper;

public class ItemWashConsume
{
    public uint id;
    public uint costitemid;
    public uint costitemcount;
    public uint costmoneytype;
    public uint costmoneycount;

    /// <summary>
    /// Filled by CreateFromCsvRow. To find a tier's cost, cast its eWASHTYPE value to uint; for
    /// example, WASTTYPE_HIGH gives key 2.
    /// </summary>
    public static Dictionary<uint, ItemWashConsume> mTemplateList = new Dictionary<uint, ItemWashConsume>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemWashConsume temp = new ItemWashConsume();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.costitemid);
        uint.TryParse(rowData[colIdx++], out temp.costitemcount);
        uint.TryParse(rowData[colIdx++], out temp.costmoneytype);
        uint.TryParse(rowData[colIdx++], out temp.costmoneycount);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "item_wash_consume";
    }

    // Wash tiers; each is the key of its cost row.
    public enum eWASHTYPE
    {
        WASTTYPE_NORMAL = 1,
        WASTTYPE_HIGH = 2,
        WASTTYPE_VIP = 3,
        /// <summary>
        /// MAXNUM has the same value as VIP, the highest of the three tiers 1 to 3.
        /// </summary>
        WASTTYPE_MAXNUM = 3,
    }
}
