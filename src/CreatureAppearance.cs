/*
 * Parses one creature appearance row of seven unsigned integer cells (an id, three string ids, a
 * flags value, a display info id and a filter id) and appends it to a private static list in file
 * order.
 */
using UnityEngine;
using System.Collections.Generic;


public class CreatureAppearance
{
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] s = csvRow.ToArray();
        if (s.Length == 0) return;

        CreatureAppearance proto = new CreatureAppearance();

        int i = 0;

        // A cell that is not a valid uint leaves its field at 0 but still consumes a column,
        // keeping the rest aligned.
        uint.TryParse(s[i++], out proto.Id);
        uint.TryParse(s[i++], out proto.NameStrID);
        uint.TryParse(s[i++], out proto.SubNameStrID);
        uint.TryParse(s[i++], out proto.InfoStrID);
        uint.TryParse(s[i++], out proto.Flags1);
        uint.TryParse(s[i++], out proto.CreaturedDisplayInfoID);
        uint.TryParse(s[i++], out proto.creatrueFilterID);

        mTemplateList.Add(proto);
    }

    public static string GetTableName()
    {
        return "creatureappearance";
    }

    public uint Id;
    public uint NameStrID;
    public uint SubNameStrID;
    public uint InfoStrID;
    public uint Flags1;
    public uint CreaturedDisplayInfoID;
    public uint creatrueFilterID;

    #region Static Field
    private static List<CreatureAppearance> mTemplateList = new List<CreatureAppearance>();
    #endregion
}
