/*
 * Loads rows of the instance_reward table into a static dictionary keyed by id, each holding
 * experience, silver and five loot item ids with five counts.
 */
using System.Collections.Generic;
using CSVHelper;

public class InstanceReward
{
    public uint id;
    public uint exp;
    public uint silver;
    public uint[] lootitemid = new uint[5];
    public uint[] lootitemcount = new uint[5];

    public static Dictionary<uint, InstanceReward> mTemplateList = new Dictionary<uint, InstanceReward>();

    /// <summary>
    /// Reads 13 columns in order: id, exp, silver, five item ids, then five counts. An empty row is
    /// skipped, a cell that fails to parse stays 0, and a later row with the same id replaces the
    /// earlier one.
    /// </summary>
    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        InstanceReward temp = new InstanceReward();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.exp);
        uint.TryParse(rowData[colIdx++], out temp.silver);
        for (int i = 0; i < temp.lootitemid.Length; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.lootitemid[i]);
        }
        for (int i = 0; i < temp.lootitemcount.Length; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.lootitemcount[i]);
        }
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "instance_reward";
    }
}
