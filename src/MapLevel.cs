/*
 * Loads map_level rows into a map keyed by id. Each row ties an id to a main level id, a level
 * name and the minimum level required.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class MapLevel : UIItemData
{
    public uint id;
    public uint mainlevelid;
    public string maplevelname;
    public uint minrequiredlevel;

    public static Dictionary<uint, MapLevel> mTemplateList = new Dictionary<uint, MapLevel>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        MapLevel temp = new MapLevel();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.mainlevelid);
        // The name is stored as raw text between numeric columns, so the column order must be: id,
        // main level, name, minimum level.
        temp.maplevelname = rowData[colIdx++];
        uint.TryParse(rowData[colIdx++], out temp.minrequiredlevel);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "map_level";
    }
}
