/*
 * Loads per-creature shout settings: for each of four events (born, combat, dead and special)
 * there are five shout ids and five type codes. A row has 41 cells: the creature id, then all four
 * id groups, then all four type groups in the same event order. Each parsed row is appended to a
 * private static list.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreatureShout
{
    /// <summary>
    /// COUNT is 3, the number of shout kinds named before it.
    /// </summary>
    private enum ShoutType
    {
        SPEAK = 0,
        YELL = 1,       // 大声
        EMOTE = 2,      // emote行为
        COUNT = 3
    }

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] s = csvRow.ToArray();
        if (s.Length == 0) return;

        CreatureShout proto = new CreatureShout();

        int i = 0;

        uint.TryParse(s[i++], out proto.creatureID);
        for (int j = 0; j < 5; ++j)
        {
            uint.TryParse(s[i++], out proto.born[j]);
        }
        for (int j = 0; j < 5; ++j)
        {
            uint.TryParse(s[i++], out proto.combat[j]);
        }
        for (int j = 0; j < 5; ++j)
        {
            uint.TryParse(s[i++], out proto.dead[j]);
        }
        for (int j = 0; j < 5; ++j)
        {
            uint.TryParse(s[i++], out proto.special[j]);
        }
        for (int j = 0; j < 5; ++j)
        {
            // Type codes use int.TryParse, so negative values are accepted, while the id groups
            // reject them and store 0.
            int.TryParse(s[i++], out proto.bornType[j]);
        }
        for (int j = 0; j < 5; ++j)
        {
            int.TryParse(s[i++], out proto.combatType[j]);
        }
        for (int j = 0; j < 5; ++j)
        {
            int.TryParse(s[i++], out proto.deadType[j]);
        }
        for (int j = 0; j < 5; ++j)
        {
            int.TryParse(s[i++], out proto.specialType[j]);
        }

        mTemplateList.Add(proto);
    }

    public static string GetTableName()
    {
        return "creatureshout";
    }

    public uint creatureID;
    public uint[] born = new uint[5];
    public uint[] combat = new uint[5];
    public uint[] dead = new uint[5];
    public uint[] special = new uint[5];

    private int[] bornType = new int[5];
    private int[] combatType = new int[5];
    private int[] deadType = new int[5];
    private int[] specialType = new int[5];

    #region Static Field
    private static List<CreatureShout> mTemplateList = new List<CreatureShout>();
    #endregion
}
