/*
 * Reads a two-cell row into an id and an unparsed name string and appends it to a private static
 * list in file order.
 */
using UnityEngine;
using System.Collections.Generic;

public class Creature_Displayinfo_Shortcut
{
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] s = csvRow.ToArray();
        if (s.Length == 0) return;

        Creature_Displayinfo_Shortcut proto = new Creature_Displayinfo_Shortcut();

        int i = 0;

        uint.TryParse(s[i++], out proto.Id);
        // The name is kept as the raw cell text, so surrounding spaces carry through unchanged.
        proto.strName = s[i++];

        mTemplateList.Add(proto);
    }

    public static string GetTableName()
    {
        return "creature_displayinfo_shortcut ";
    }

    public uint Id;
    public string strName;

    #region Static Field
    private static List<Creature_Displayinfo_Shortcut> mTemplateList = new List<Creature_Displayinfo_Shortcut>();
    #endregion
}
