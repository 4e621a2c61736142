/*
 * Loads the activity_charge_rank table, keeping only the id column of each row in an id-keyed map;
 * blank rows are skipped, an unparsable id becomes 0, and a repeated id keeps the last row.
 */
using System.Collections.Generic;
using CSVHelper;

public class ActivityChargeRank
{
    public uint id;

    public static Dictionary<uint, ActivityChargeRank> mTemplateList = new Dictionary<uint, ActivityChargeRank>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ActivityChargeRank temp = new ActivityChargeRank();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "activity_charge_rank";
    }
}
