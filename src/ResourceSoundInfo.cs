/*
 * Loads resource_sound_info rows into a static map keyed by id. Each row holds a type (see
 * SOUND_TYPE), a map id, a path and an x, y, z position, parsed in that column order by
 * CreateFromCsvRow.
 */
using System.Collections.Generic;
using System.Globalization;
using CSVHelper;

public class ResourceSoundInfo
{
    public uint id;
    public uint type;
    public uint mapId;
    public string path;
    public float x;
    public float y;
    public float z;

    public static Dictionary<uint, ResourceSoundInfo> mTemplateList = new Dictionary<uint, ResourceSoundInfo>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ResourceSoundInfo temp = new ResourceSoundInfo();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.type);
        uint.TryParse(rowData[colIdx++], out temp.mapId);
        temp.path = rowData[colIdx++];
        // Floats use the invariant culture so "1.5" parses the same under every device locale;
        // thousands separators are allowed, and an unparsable cell gives 0.
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.x);
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.y);
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.z);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "resource_sound_info";
    }

    public enum SOUND_TYPE
    {
        /// <summary>
        /// Values to compare with the type column.
        /// </summary>
        SOUND_TYPE_BG = 1,
        SOUND_TYPE_ENVIRONMENT = 2,
    }
}
