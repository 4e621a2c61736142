/*
 * Loads area trigger object positions, an id and x, y, z coordinates per row, into an id-keyed
 * map; a repeated id keeps the last row.
 */
using System.Collections.Generic;
using System.Globalization;
using CSVHelper;

public class AreaTriggerObjectPrototype
{
    public uint id;
    public float x;
    public float y;
    public float z;

    public static Dictionary<uint, AreaTriggerObjectPrototype> mTemplateList = new Dictionary<uint, AreaTriggerObjectPrototype>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        AreaTriggerObjectPrototype temp = new AreaTriggerObjectPrototype();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        // The invariant culture makes "1.5" parse the same under any device locale. AllowThousands
        // also accepts "1,234.5" as 1234.5, and a failed parse leaves 0.
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.x);
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.y);
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.z);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "areatrigger_object_prototype";
    }
}
