/*
 * Loads item_pet_book rows into mTemplateList keyed by id, reading five unsigned columns in the
 * order id, nameId, icon, maxQuality, isMount.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class item_pet_book : UIItemData
{
    public uint id;
    public uint nameId;
    public uint icon;
    public uint maxQuality;
    public uint isMount;

    public static Dictionary<uint, item_pet_book> mTemplateList = new Dictionary<uint, item_pet_book>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        item_pet_book temp = new item_pet_book();
        int colIdx = 0;
        // Each row must have all five columns. A cell that doesn't parse is stored as 0, and a
        // repeated id replaces the earlier entry.
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.nameId);
        uint.TryParse(rowData[colIdx++], out temp.icon);
        uint.TryParse(rowData[colIdx++], out temp.maxQuality);
        uint.TryParse(rowData[colIdx++], out temp.isMount);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "item_pet_book";
    }
}
