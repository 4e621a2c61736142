/*
 * Loads the item_gem_slot_active table into a static dictionary keyed by id, each row holding the
 * needStarLv value for that id. Empty rows are skipped and a repeated id keeps the last row.
 */
using System.Collections.Generic;
using CSVHelper;

public class ItemGemSlotActive
{
    public uint id;
    public uint needStarLv;

    public static Dictionary<uint, ItemGemSlotActive> mTemplateList = new Dictionary<uint, ItemGemSlotActive>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemGemSlotActive temp = new ItemGemSlotActive();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.needStarLv);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "item_gem_slot_active";
    }
}
