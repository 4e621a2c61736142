/*
 * Loads loot_relation rows, which link a victim id and a loot type to a loot group. They are kept
 * in file order in a list, so one victim can have several rows.
 */
using System.Collections.Generic;
using CSVHelper;

public class Loot_relation
{
    public uint id;
    public uint victimId;
    public uint lootType;
    public uint groupId;

    public static List<Loot_relation> mTemplateList = new List<Loot_relation>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        Loot_relation temp = new Loot_relation();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.victimId);
        uint.TryParse(rowData[colIdx++], out temp.lootType);
        uint.TryParse(rowData[colIdx++], out temp.groupId);
        // Rows are always appended and never replaced.
        mTemplateList.Add(temp);
    }

    public static string GetTableName()
    {
        return "loot_relation";
    }

    /// <summary>
    /// Values for the lootType column; 1 is creature loot.
    /// </summary>
    public enum LOOT_TYPE
    {
        CreatureLoot = 1,
    }
}
