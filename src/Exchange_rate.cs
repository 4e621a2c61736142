/*
 * Loads the exchange_rate table into a list in file order. Each row describes a source item and
 * money cost, a target item and money amount, and a success rate. GetItem finds the exchange for a
 * target money type.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class Exchange_rate : UIItemData
{
    public uint id;
    public uint srcitemid;
    public uint srcitemcount;
    public uint srcmoneytype;
    public uint srcmoneycount;
    public uint targetitemid;
    public uint targetmoneytype;
    public uint targetmoneyCount;
    public uint sucrate;

    /// <summary>
    /// A list rather than a dictionary, so rows with duplicate ids all stay and file order decides
    /// lookups.
    /// </summary>
    public static List<Exchange_rate> mTemplateList = new List<Exchange_rate>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        Exchange_rate temp = new Exchange_rate();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.srcitemid);
        uint.TryParse(rowData[colIdx++], out temp.srcitemcount);
        uint.TryParse(rowData[colIdx++], out temp.srcmoneytype);
        uint.TryParse(rowData[colIdx++], out temp.srcmoneycount);
        uint.TryParse(rowData[colIdx++], out temp.targetitemid);
        uint.TryParse(rowData[colIdx++], out temp.targetmoneytype);
        uint.TryParse(rowData[colIdx++], out temp.targetmoneyCount);
        uint.TryParse(rowData[colIdx++], out temp.sucrate);
        // Rows are only appended, so loading the table twice keeps both copies.
        mTemplateList.Add(temp);
    }

    public static string GetTableName()
    {
        return "exchange_rate";
    }

    // The exchange that yields the given money type.
    public static Exchange_rate GetItem(uint moneyType)
    {
        // Linear scan: the first row in file order whose target money type matches wins, and null
        // means none.
        for (int i = 0; i < mTemplateList.Count; ++i)
        {
            if (mTemplateList[i].targetmoneytype == moneyType)
            {
                return mTemplateList[i];
            }
        }
        return null;
    }
}
