/*
 * Parses five-cell animation rows (id, clip name, loop value, description and blend time) and
 * appends each to a private static list in file order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class AnimationData
{
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] s = csvRow.ToArray();
        if (s.Length == 0) return;

        AnimationData temp = new AnimationData();

        int i = 0;
        uint.TryParse(s[i++], out temp.id);
        temp.anim_name = s[i++];
        uint.TryParse(s[i++], out temp.is_loop);
        temp.des = s[i++];
        // Blend time is parsed with the invariant culture, so "0.25" reads as 0.25 on any machine;
        // a bad cell leaves 0.
        float.TryParse(s[i++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.blendTime);

        mTemplateList.Add(temp);
    }

    public static string GetTableName()
    {
        return "animationdata";
    }

    public uint id;
    public string anim_name;
    public uint is_loop;
    public string des;
    public float blendTime;

    #region Static Field
    private static List<AnimationData> mTemplateList = new List<AnimationData>();
    #endregion
}
