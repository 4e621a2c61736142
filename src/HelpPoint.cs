/*
 * Loads help points (map, position, facing, type, target map and quest) into a static dictionary
 * keyed by id, and links each one to its quest.
 */
using System.Collections.Generic;
using System.Globalization;
using CSVHelper;

public class HelpPoint
{
    public uint id;
    public uint mapid;
    public float x;
    public float y;
    public float z;
    public float o;
    public uint helpType;
    public uint targetMapid;
    public uint questId;

    public static Dictionary<uint, HelpPoint> mTemplateList = new Dictionary<uint, HelpPoint>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        HelpPoint temp = new HelpPoint();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.mapid);
        // Coordinates are parsed with the invariant culture, so '.' is the decimal point whatever
        // the device locale. Thousands separators are accepted, so "1,234.5" reads as 1234.5.
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.x);
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.y);
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.z);
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.o);
        uint.TryParse(rowData[colIdx++], out temp.helpType);
        uint.TryParse(rowData[colIdx++], out temp.targetMapid);
        uint.TryParse(rowData[colIdx++], out temp.questId);
        mTemplateList[temp.id] = temp;
        // A help point that names a quest becomes that quest's help point.
        QuestPrototype quest;
        // This link needs the quest table to be loaded first; otherwise the quest is not found and
        // no link is made. A later help point for the same quest replaces the link.
        if (temp.questId != 0 && QuestPrototype.mTemplateList.TryGetValue(temp.questId, out quest))
        {
            quest.pHelpPoint = temp;
        }
    }

    public static string GetTableName()
    {
        return "help_point";
    }
}
