/*
 * Reads one row as a uint character id followed by nine raw config strings, ten cells in all, and
 * appends the result to a private static list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 创建角色时的UI配置
/// </summary>

public class CharacterUIConfig
{
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] s = csvRow.ToArray();
        if (s.Length == 0) return;

        CharacterUIConfig proto = new CharacterUIConfig();

        int i = 0;

        uint.TryParse(s[i++], out proto.characterId);
        // The nine strings are stored unparsed, in column order.
        for (int j = 0; j < 9; ++j)
            proto.config[j] = s[i++];

        mTemplateList.Add(proto);
    }

    public static string GetTableName()
    {
        return "characteruiconfig";
    }

    public uint characterId;
    public string[] config = new string[9];

    private static List<CharacterUIConfig> mTemplateList = new List<CharacterUIConfig>();
}
