/*
 * Loads item_talisman_upgrade_quality rows into a static map keyed by the first column. Any
 * further columns are ignored, and a repeated id keeps the last row read.
 */
using System.Collections.Generic;
using CSVHelper;

public class ItemTalismanUpgradeQuality
{
    public uint id;

    public static Dictionary<uint, ItemTalismanUpgradeQuality> mTemplateList = new Dictionary<uint, ItemTalismanUpgradeQuality>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemTalismanUpgradeQuality temp = new ItemTalismanUpgradeQuality();
        int colIdx = 0;
        // An id that fails to parse becomes 0, so all such rows share key 0.
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "item_talisman_upgrade_quality";
    }
}
