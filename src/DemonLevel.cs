/*
 * Loads the demon_level table. Each row gives an id, a name text id, the score needed, and one
 * attribute id with its value. Rows are kept in mTemplateList by id and can serve as grid item
 * data.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class DemonLevel : UIItemData
{
    public uint id;
    public uint nameid;
    public uint needscore;
    public uint attrid;
    public uint attrvalue;

    public static Dictionary<uint, DemonLevel> mTemplateList = new Dictionary<uint, DemonLevel>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        // A row with fewer than five columns throws. Non-numeric fields become 0, and a repeated
        // id overwrites the earlier row.
        DemonLevel temp = new DemonLevel();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.nameid);
        uint.TryParse(rowData[colIdx++], out temp.needscore);
        uint.TryParse(rowData[colIdx++], out temp.attrid);
        uint.TryParse(rowData[colIdx++], out temp.attrvalue);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "demon_level";
    }
}
