/*
 * Loads map_vip rows, each with a map id, a numeric name id and a level range, into a list kept in
 * file order.
 */
using System.Collections.Generic;
using CSVHelper;

public class MapVIP
{
    public uint id;
    public uint mapid;
    public uint mapname;
    public uint minlevel;
    public uint maxlevel;

    public static List<MapVIP> mTemplateList = new List<MapVIP>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        MapVIP temp = new MapVIP();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.mapid);
        // mapname is parsed as a number, not as text.
        uint.TryParse(rowData[colIdx++], out temp.mapname);
        uint.TryParse(rowData[colIdx++], out temp.minlevel);
        uint.TryParse(rowData[colIdx++], out temp.maxlevel);
        // Rows are appended, so repeated ids are all kept.
        mTemplateList.Add(temp);
    }

    public static string GetTableName()
    {
        return "map_vip";
    }
}
