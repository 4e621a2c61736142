/*
 * Reads expression rows (an id, an ignored second cell and a resource path) into a dictionary
 * keyed by id; a repeated id makes Add throw ArgumentException.
 */
using UnityEngine;
using System.Collections.Generic;

class Struct_exp
{
    public static string GetTableName()
    {
        return "expression";
    }

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] s = csvRow.ToArray();

        if (s.Length == 0) return;

        Struct_exp temp = new Struct_exp();

        int i = 0;

        uint.TryParse(s[i++], out temp.id);
        // Skips the second column.
        i++;
        temp.path = s[i++];
        mTemplateList.Add(temp.id, temp);
    }

    public uint id = 0;                     //动效ID
    public string path;                     //资源路径

    public static Dictionary<uint, Struct_exp> mTemplateList = new Dictionary<uint, Struct_exp>();
};
