/*
 * Loads born_point rows of id and x, y, z into mTemplateList keyed by id. A duplicate id replaces
 * the earlier point.
 */
using System.Collections.Generic;
using System.Globalization;

// Where the hero appears on a map.
public class BornPoint
{
    public uint id;
    public float x;
    public float y;
    public float z;

    public static Dictionary<uint, BornPoint> mTemplateList = new Dictionary<uint, BornPoint>();

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        // An empty row is skipped.
        string[] row = csvRow.ToArray();
        if (row.Length == 0)
        {
            return;
        }

        BornPoint template = new BornPoint();
        int index = 0;
        uint.TryParse(row[index++], out template.id);
        // Invariant culture means "1.5" parses the same under any device locale, and
        // AllowThousands also accepts "1,200.5". A failed parse leaves 0.
        float.TryParse(row[index++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out template.x);
        float.TryParse(row[index++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out template.y);
        float.TryParse(row[index++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out template.z);
        mTemplateList[template.id] = template;
    }

    public static string GetTableName()
    {
        return "born_point";
    }
}
