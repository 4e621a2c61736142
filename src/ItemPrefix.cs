/*
 * Loads the item_prefix table into a static dictionary keyed by id, each row holding a stringid.
 * Empty rows are skipped and a repeated id keeps the last row.
 */
using System.Collections.Generic;
using CSVHelper;

public class ItemPrefix
{
    public uint id;
    public uint stringid;

    public static Dictionary<uint, ItemPrefix> mTemplateList = new Dictionary<uint, ItemPrefix>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemPrefix temp = new ItemPrefix();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.stringid);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "item_prefix";
    }
}
