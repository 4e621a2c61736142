using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class MapInstanceAttr : UIItemData
{
    public uint id;

    public static Dictionary<uint, MapInstanceAttr> mTemplateList = new Dictionary<uint, MapInstanceAttr>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        MapInstanceAttr temp = new MapInstanceAttr();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "map_instance_attr";
    }
}
