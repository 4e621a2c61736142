/*
 * Reads five-cell faction relation rows (an index, two faction ids, a relation value and a note)
 * into a private static list in file order.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 阵营的互相关系
/// note:为0时才是亲善，保留这个字段用于别的用处吧
/// </summary>

public class stFactionRelation
{
    public ushort index;
    public ushort faction1;
    public ushort faction2;
    public ushort relation;

    public string note;

    public static string GetTableName()
    {
        return "xxx";
    }

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] s = csvRow.ToArray();
        if (s.Length == 0) return;

        stFactionRelation temp = new stFactionRelation();

        int i = 0;

        // The four numbers are ushort, so a value above 65535 or below 0 fails to parse and is
        // stored as 0.
        ushort.TryParse(s[i++], out temp.index);
        ushort.TryParse(s[i++], out temp.faction1);
        ushort.TryParse(s[i++], out temp.faction2);
        ushort.TryParse(s[i++], out temp.relation);
        temp.note = s[i++];

        mTemplateList.Add(temp);
    }

    private static List<stFactionRelation> mTemplateList = new List<stFactionRelation>();
}
