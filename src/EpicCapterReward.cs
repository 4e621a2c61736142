/*
 * Loads the epic_capter_reward table, keeping one entry per id from each row's first column in
 * mTemplateList.
 */
using System.Collections.Generic;
using CSVHelper;

public class EpicCapterReward
{
    public uint id;

    public static Dictionary<uint, EpicCapterReward> mTemplateList = new Dictionary<uint, EpicCapterReward>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        EpicCapterReward temp = new EpicCapterReward();
        int colIdx = 0;
        // A bad id becomes 0, and a later row with the same id replaces the earlier one.
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "epic_capter_reward";
    }
}
