/*
 * Reads a two-cell row, id then sub-name id, both as unsigned integers, and appends it to a
 * private static list; an empty row is skipped and repeated ids are kept.
 */
using UnityEngine;
using System.Collections.Generic;


public class CreatureSubName
{
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] s = csvRow.ToArray();
        if (s.Length == 0) return;

        CreatureSubName proto = new CreatureSubName();

        int i = 0;

        uint.TryParse(s[i++], out proto.Id);
        uint.TryParse(s[i++], out proto.SubNameID);

        mTemplateList.Add(proto);
    }

    public static string GetTableName()
    {
        return "creaturesubname";
    }

    public uint Id;
    public uint SubNameID;

    #region Static Field
    private static List<CreatureSubName> mTemplateList = new List<CreatureSubName>();
    #endregion
}
