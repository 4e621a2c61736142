/*
 * Loads item_equip_upgrade_quality rows into a static map keyed by the id in the first column.
 * Other columns are not read, and a later duplicate id replaces the earlier row.
 */
using System.Collections.Generic;
using CSVHelper;

public class Item_equip_upgrade_quality
{
    public uint id;

    public static Dictionary<uint, Item_equip_upgrade_quality> mTemplateList = new Dictionary<uint, Item_equip_upgrade_quality>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        Item_equip_upgrade_quality temp = new Item_equip_upgrade_quality();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "item_equip_upgrade_quality";
    }
}
