/*
 * Maps script ids to script file names from the scriptsclient table, one entry per two-cell row,
 * in a public dictionary keyed by id.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClientScriptsDef
{
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] s = csvRow.ToArray();
        if (s.Length == 0) return;

        ClientScriptsDef proto = new ClientScriptsDef();

        int i = 0;

        uint.TryParse(s[i++], out proto.m_nScriptId);
        proto.m_strScriptFileName = s[i++];
        
        // The indexer replaces any earlier entry, so with a repeated id the last row read wins.
        mTemplateList[proto.m_nScriptId] = proto;
    }

    public static string GetTableName()
    {
        return "scriptsclient";
    }

    public uint m_nScriptId;
    public string m_strScriptFileName;

    public static Dictionary<uint, ClientScriptsDef> mTemplateList = new Dictionary<uint, ClientScriptsDef>();
}
