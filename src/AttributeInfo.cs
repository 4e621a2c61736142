/*
 * Loads rows of the attribute_info table into mTemplateList keyed by id. Each row gives an id, a
 * name and a wash cost id, and a later row with the same id replaces the earlier one.
 */
using System.Collections.Generic;
using CSVHelper;

public class AttributeInfo
{
    public uint id;
    public string name;
    public uint itemWashCostId;

    public static Dictionary<uint, AttributeInfo> mTemplateList = new Dictionary<uint, AttributeInfo>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        AttributeInfo temp = new AttributeInfo();
        int colIdx = 0;
        // A cell that fails to parse leaves its field at 0.
        uint.TryParse(rowData[colIdx++], out temp.id);
        temp.name = rowData[colIdx++];
        uint.TryParse(rowData[colIdx++], out temp.itemWashCostId);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "attribute_info";
    }
}
