/*
 * Loads the item_effect table into a static dictionary keyed by id, reading only the first column
 * as that id. A repeated id keeps the last row.
 */
using System.Collections.Generic;
using CSVHelper;

public class ItemEffect
{
    public uint id;

    public static Dictionary<uint, ItemEffect> mTemplateList = new Dictionary<uint, ItemEffect>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemEffect temp = new ItemEffect();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "item_effect";
    }
}
