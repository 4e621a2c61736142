/*
 * Loads the item_gem table into a static dictionary keyed by item id, each row giving an attribute
 * id and value, a calType and an equip part.
 */
using System.Collections.Generic;
using CSVHelper;

public class ItemGem
{
    public uint itemId;
    public uint attrid;
    public uint attrivalue;
    public int calType;
    public uint equippart;

    public static Dictionary<uint, ItemGem> mTemplateList = new Dictionary<uint, ItemGem>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemGem temp = new ItemGem();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.itemId);
        uint.TryParse(rowData[colIdx++], out temp.attrid);
        uint.TryParse(rowData[colIdx++], out temp.attrivalue);
        // calType is the one signed column. It is parsed with int.TryParse, so negative values
        // survive; other cells fall to 0 when they fail to parse.
        int.TryParse(rowData[colIdx++], out temp.calType);
        uint.TryParse(rowData[colIdx++], out temp.equippart);
        mTemplateList[temp.itemId] = temp;
    }

    public static string GetTableName()
    {
        return "item_gem";
    }
}
