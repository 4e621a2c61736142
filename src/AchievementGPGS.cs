/*
 * Reads only the id column of each achievement_gpgs row into an id-keyed map; blank rows are
 * skipped, an unparsable id becomes 0, and a repeated id keeps the last row.
 */
using System.Collections.Generic;
using CSVHelper;

public class AchievementGPGS
{
    public uint id;

    public static Dictionary<uint, AchievementGPGS> mTemplateList = new Dictionary<uint, AchievementGPGS>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        AchievementGPGS temp = new AchievementGPGS();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "achievement_gpgs";
    }
}
