/*
 * Loads the item_blueprint_gem table into a static dictionary keyed by its own id, each row naming
 * an item id, a type and a quality.
 */
using System.Collections.Generic;
using CSVHelper;

public class ItemBlueprintGem
{
    public uint id;
    public uint itemid;
    public uint type;
    public uint quality;

    public static Dictionary<uint, ItemBlueprintGem> mTemplateList = new Dictionary<uint, ItemBlueprintGem>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemBlueprintGem temp = new ItemBlueprintGem();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.itemid);
        uint.TryParse(rowData[colIdx++], out temp.type);
        uint.TryParse(rowData[colIdx++], out temp.quality);
        // Keyed by id, not itemid, so several rows may point at the same item; a repeated id keeps
        // the last row.
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "item_blueprint_gem";
    }
}
