/*
 * Loads the item_equip_upgrade table into a static dictionary keyed by id, reading only its first
 * column as that id. Later rows with the same id win.
 */
using System.Collections.Generic;
using CSVHelper;

public class ItemEquipUpgrade
{
    public uint id;

    public static Dictionary<uint, ItemEquipUpgrade> mTemplateList = new Dictionary<uint, ItemEquipUpgrade>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemEquipUpgrade temp = new ItemEquipUpgrade();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "item_equip_upgrade";
    }
}
