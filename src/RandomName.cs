using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

// Name part row for random character names: its kind and text (RandomNameString replaces the text per language).
public class RandomName : UIItemData
{
    public uint id;
    public uint type;
    public string text;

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
        uint.TryParse(rowData[colIdx++], out temp.type);
        temp.text = rowData[colIdx++];
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "random_name";
    }
}
