/*
 * Loads map_scene_bound rows into a map keyed by id. Each row is one axis-aligned box, given as
 * minimum and maximum x, y and z.
 */
using System.Collections.Generic;
using System.Globalization;
using CSVHelper;

public class MapSceneBound
{
    public uint id;
    public float minX;
    public float minY;
    public float minZ;
    public float maxX;
    public float maxY;
    public float maxZ;

    public static Dictionary<uint, MapSceneBound> mTemplateList = new Dictionary<uint, MapSceneBound>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        MapSceneBound temp = new MapSceneBound();
        int colIdx = 0;
        // The columns must be the id, then the three minimums, then the three maximums: seven in
        // all.
        uint.TryParse(rowData[colIdx++], out temp.id);
        // Every float uses invariant culture, so "12.5" reads the same under any device locale. A
        // cell that fails to parse leaves that coordinate at 0.
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.minX);
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.minY);
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.minZ);
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.maxX);
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.maxY);
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.maxZ);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "map_scene_bound";
    }
}
