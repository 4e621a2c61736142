using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class ItemBoxDef : UIItemData
{
    public uint id;

    public static Dictionary<uint, ItemBoxDef> mTemplateList = new Dictionary<uint, ItemBoxDef>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemBoxDef temp = new ItemBoxDef();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "item_box_def";
    }
}
