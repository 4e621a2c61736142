/*
 * Loads map_area_name rows into a static map keyed by id. A row with no cells is skipped, and a
 * later row with the same id replaces the earlier one.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

// Table row keyed by its id; the code reads no other column.
public class MapAreaName : UIItemData
{
    public uint id;

    public static Dictionary<uint, MapAreaName> mTemplateList = new Dictionary<uint, MapAreaName>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        MapAreaName temp = new MapAreaName();
        int colIdx = 0;
        // An id that fails to parse becomes 0.
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "map_area_name";
    }
}
