/*
 * Loads auction_info rows into mTemplateList keyed by the first column, id; an id that doesn't
 * parse is stored as 0, and a repeated id replaces the earlier row.
 */
using System.Collections.Generic;
using CSVHelper;

public class auction_info
{
    public uint id;

    public static Dictionary<uint, auction_info> mTemplateList = new Dictionary<uint, auction_info>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        auction_info temp = new auction_info();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "auction_info";
    }
}
