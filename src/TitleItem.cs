/*
 * Title templates from the title_item table, kept in a static dictionary by id. Because the class
 * is a UIItemData, the entries serve directly as grid items.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class TitleItem : UIItemData
{
    public uint id;
    public string designationname;
    public uint destype;
    public uint appearance;
    public uint textrgb;
    public uint needscore;

    public static Dictionary<uint, TitleItem> mTemplateDict = new Dictionary<uint, TitleItem>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        TitleItem temp = new TitleItem();
        int colIdx = 0;
        // Unparsable numbers become 0, a row with fewer than six fields throws, and a repeated id
        // keeps the last row.
        uint.TryParse(rowData[colIdx++], out temp.id);
        temp.designationname = rowData[colIdx++];
        uint.TryParse(rowData[colIdx++], out temp.destype);
        uint.TryParse(rowData[colIdx++], out temp.appearance);
        uint.TryParse(rowData[colIdx++], out temp.textrgb);
        uint.TryParse(rowData[colIdx++], out temp.needscore);
        mTemplateDict[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "title_item";
    }
}
