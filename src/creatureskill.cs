/*
 * Reads four-cell rows (an entry id, a creature id, a raw name and a skill id) and appends each to
 * a private static list, so one creature id may appear in several rows.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 生物召唤的技能
/// </summary>

public class CreatureSkill
{
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] s = csvRow.ToArray();
        if (s.Length == 0) return;

        CreatureSkill temp = new CreatureSkill();

        int i = 0;
        uint.TryParse(s[i++], out temp.Id);
        uint.TryParse(s[i++], out temp.creatureID);
        // The name is stored as raw text.
        temp.name = s[i++];
        uint.TryParse(s[i++], out temp.skillID);

        mTemplateList.Add(temp);
    }

    public static string GetTableName()
    {
        return "creatureskill";
    }

    public uint Id;
    public uint creatureID;
    public string name;
    public uint skillID;

    #region Static Field
    private static List<CreatureSkill> mTemplateList = new List<CreatureSkill>();
    #endregion
}
