/*
 * Loads item_talisman_upgrade rows. Only the first column is read, as the id, and one instance per
 * id is kept in a static map. A row with no cells is skipped.
 */
using System.Collections.Generic;
using CSVHelper;

public class ItemTalismanUpgrade
{
    public uint id;

    public static Dictionary<uint, ItemTalismanUpgrade> mTemplateList = new Dictionary<uint, ItemTalismanUpgrade>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemTalismanUpgrade temp = new ItemTalismanUpgrade();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "item_talisman_upgrade";
    }
}
