/*
 * Loads map_effect_event rows into a static map keyed by the first column, which is the only
 * column read. A repeated id keeps the last row, and an id that fails to parse becomes 0.
 */
using System.Collections.Generic;
using CSVHelper;

public class MapEffectEvent
{
    public uint id;

    public static Dictionary<uint, MapEffectEvent> mTemplateList = new Dictionary<uint, MapEffectEvent>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        MapEffectEvent temp = new MapEffectEvent();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "map_effect_event";
    }
}
