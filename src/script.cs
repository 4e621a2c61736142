/*
 * Reads two-cell rows, an id and a script file path kept as raw text, and appends each to a
 * private static list; empty rows are skipped and repeated ids are kept.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 地图上所有的脚本
/// </summary>

public class Script
{
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] s = csvRow.ToArray();
        if (s.Length == 0) return;

        Script temp = new Script();

        int i = 0;
        uint.TryParse(s[i++], out temp.id);        
        temp.scriptFile = s[i++];
        
        mTemplateList.Add(temp);
    }

    public static string GetTableName()
    {
        return "script";
    }

    public uint id;         
    public string scriptFile;

    #region Static Field
    private static List<Script> mTemplateList = new List<Script>();
    #endregion
}
