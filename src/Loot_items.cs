/*
 * Loads loot_items rows into a map keyed by id. Each row names a loot group, the item it can drop
 * and a float chance.
 */
using System.Collections.Generic;
using System.Globalization;
using CSVHelper;

public class Loot_items
{
    public uint id;
    public uint groupId;
    public uint lootItemid;
    public float chance;

    public static Dictionary<uint, Loot_items> mTemplateList = new Dictionary<uint, Loot_items>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        Loot_items temp = new Loot_items();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.groupId);
        uint.TryParse(rowData[colIdx++], out temp.lootItemid);
        // Invariant culture makes "0.5" parse the same under any device locale. AllowThousands
        // also accepts "1,000.5" as 1000.5, and a failed parse leaves chance at 0.
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.chance);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "loot_items";
    }
}
