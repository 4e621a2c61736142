/*
 * Loads teleport rows from the teleport_prototype table into a static dictionary keyed by id. Each
 * CSV row maps by column order to an id, a name id, a map id, an x, y, z position, a target map id
 * and an active flag.
 */
using System.Collections.Generic;
using System.Globalization;
using CSVHelper;

public class TeleportPrototype
{
    public uint id;
    public uint nameId;
    public uint mapId;
    public float x;
    public float y;
    public float z;
    public uint target_mapid;
    public uint isactive;

    /// <summary>
    /// Filled only by CreateFromCsvRow; a later row with the same id replaces the earlier one.
    /// </summary>
    public static Dictionary<uint, TeleportPrototype> mTemplateList = new Dictionary<uint, TeleportPrototype>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        TeleportPrototype temp = new TeleportPrototype();
        // Columns are read strictly in order, so a row with fewer than eight fields throws
        // IndexOutOfRangeException.
        int colIdx = 0;
        // TryParse leaves 0 in any field whose text does not parse.
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.nameId);
        uint.TryParse(rowData[colIdx++], out temp.mapId);
        // The invariant culture keeps the dot as the decimal separator on any device locale, and
        // thousands separators are accepted as well.
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.x);
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.y);
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.z);
        uint.TryParse(rowData[colIdx++], out temp.target_mapid);
        uint.TryParse(rowData[colIdx++], out temp.isactive);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "teleport_prototype";
    }
}
