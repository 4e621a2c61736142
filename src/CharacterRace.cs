/*
 * Turns one character race row into a CharacterRace and appends it to a private static list,
 * keeping duplicates and file order. Cells run id, flags, faction id, two display info refs, two
 * name ids and two names, nine in all; a shorter row throws IndexOutOfRangeException.
 */
using UnityEngine;
using System.Collections.Generic;


public class CharacterRace
{
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] s = csvRow.ToArray();
        if (s.Length == 0) return;

        CharacterRace proto = new CharacterRace();

        int i = 0;

        uint.TryParse(s[i++], out proto.Id);
        uint.TryParse(s[i++], out proto.flags);
        uint.TryParse(s[i++], out proto.faction_id);

        // Each per-gender group fills indices 0 and 1 before the next group starts, so all three
        // groups share the same gender order.
        for (int j = 0; j < GENDER_COUNT; ++j)
        {
            uint.TryParse(s[i++], out proto.ref_displayinfo[j]);
        }

        for (int j = 0; j < GENDER_COUNT; ++j)
        {
            uint.TryParse(s[i++], out proto.refStrNameID[j]);
        }

        for (int j = 0; j < GENDER_COUNT; ++j)
        {
            proto.strName[j] = s[i++];
        }

        mTemplateList.Add(proto);
    }

    public static string GetTableName()
    {
        return "characterrace";
    }


    public const byte GENDER_COUNT = 2;
    public const byte TALENT_COUNT = 3;

    public uint Id;
    public uint flags;
    public uint faction_id;
    public uint[] ref_displayinfo = new uint[GENDER_COUNT];
    public uint[] refStrNameID = new uint[GENDER_COUNT];
    public string[] strName = new string[GENDER_COUNT];

    #region Static Field
    private static List<CharacterRace> mTemplateList = new List<CharacterRace>();
    #endregion
}
