/*
 * Loads the item_gem_mounting table into a static dictionary keyed by id, reading only the first
 * column as that id. A repeated id keeps the last row.
 */
using System.Collections.Generic;
using CSVHelper;

public class ItemGemMounting
{
    public uint id;

    public static Dictionary<uint, ItemGemMounting> mTemplateList = new Dictionary<uint, ItemGemMounting>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemGemMounting temp = new ItemGemMounting();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "item_gem_mounting";
    }
}
