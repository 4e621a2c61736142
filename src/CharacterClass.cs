/*
 * Parses one character class row into a CharacterClass and appends it to a private static list in
 * file order. A row needs ten cells: id, power type, flags, three talent skillset refs, two name
 * ids and two names, one per gender.
 */
using UnityEngine;
using System.Collections.Generic;


public class CharacterClass
{
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] s = csvRow.ToArray();
        if (s.Length == 0) return;

        CharacterClass proto = new CharacterClass();

        int i = 0;

        // A cell that is not a valid uint leaves its field at 0, yet i still advances, so later
        // columns stay aligned.
        uint.TryParse(s[i++], out proto.Id);
        uint.TryParse(s[i++], out proto.power_type);
        uint.TryParse(s[i++], out proto.flags);

        for (int j = 0; j < TALENT_COUNT; ++j)
        {
            uint.TryParse(s[i++], out proto.refTalentSkillset[j]);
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
        return "characterclass";
    }

    #region field

    public const byte GENDER_COUNT = 2;
    public const byte TALENT_COUNT = 3;

    public uint Id;
    public uint power_type;
    public uint flags;
    public uint[] refTalentSkillset = new uint[TALENT_COUNT];
    public uint[] refStrNameID = new uint[GENDER_COUNT];
    public string[] strName = new string[GENDER_COUNT];

    #endregion 

    #region Static Field
    private static List<CharacterClass> mTemplateList = new List<CharacterClass>();
    #endregion    
}
