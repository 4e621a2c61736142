/*
 * Loads world_boss rows into mTemplateList keyed by id, with the loot item ids in the columns
 * after it.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class stWorldBoss : UIItemData
{
    public uint id;
    /// <summary>
    /// The length of this array sets how many columns are read after the id: six here, so a row
    /// needs seven.
    /// </summary>
    public uint[] lootitemid = new uint[6];

    public static Dictionary<uint, stWorldBoss> mTemplateList = new Dictionary<uint, stWorldBoss>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        stWorldBoss temp = new stWorldBoss();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        for (int i = 0; i < temp.lootitemid.Length; ++i)
        {
            // Column i + 1 fills lootitemid[i], and a cell that doesn't parse becomes 0.
            uint.TryParse(rowData[colIdx++], out temp.lootitemid[i]);
        }
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "world_boss";
    }
}
