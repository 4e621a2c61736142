/*
 * Loads reward_task_prize rows into a static map keyed by id; only the id column is read, and a
 * repeated id replaces the earlier row.
 */
using System.Collections.Generic;
using CSVHelper;

public class RewardTaskPrize
{
    public uint id;

    public static Dictionary<uint, RewardTaskPrize> mTemplateList = new Dictionary<uint, RewardTaskPrize>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        RewardTaskPrize temp = new RewardTaskPrize();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "reward_task_prize";
    }
}
