/*
 * Loads the item_blueprint_book table into a static dictionary keyed by item id, each row holding
 * one use number.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class ItemBlueprintBook : UIItemData
{
    public uint itemid;
    public uint use;

    public static Dictionary<uint, ItemBlueprintBook> mTemplateList = new Dictionary<uint, ItemBlueprintBook>();

    /// <summary>
    /// Reads itemid then use. An empty row is skipped, a bad cell stays 0 and a repeated item id
    /// keeps the last row.
    /// </summary>
    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemBlueprintBook temp = new ItemBlueprintBook();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.itemid);
        uint.TryParse(rowData[colIdx++], out temp.use);
        mTemplateList[temp.itemid] = temp;
    }

    public static string GetTableName()
    {
        return "item_blueprint_book";
    }
}
