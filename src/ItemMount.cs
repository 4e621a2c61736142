/*
 * Loads the first column of the item_mount table as item ids into a static dictionary. GetEntry
 * returns the row for an id, or null when none was loaded.
 */
using System.Collections.Generic;
using CSVHelper;

public class ItemMount
{
    public uint itemId;

    public static Dictionary<uint, ItemMount> mTemplateList = new Dictionary<uint, ItemMount>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemMount temp = new ItemMount();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.itemId);
        mTemplateList[temp.itemId] = temp;
    }

    public static string GetTableName()
    {
        return "item_mount";
    }

    public static ItemMount GetEntry(uint itemId)
    {
        ItemMount mount;
        mTemplateList.TryGetValue(itemId, out mount);
        return mount;
    }
}
