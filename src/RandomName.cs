using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class RandomName : UIItemData
{
    public uint id;

    public static Dictionary<uint, RandomName> mTemplateList = new Dictionary<uint, RandomName>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        RandomName temp = new RandomName();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "random_name";
    }
}
