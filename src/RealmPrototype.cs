/*
 * Loads realm_prototype rows into a static map keyed by Id; each realm carries a begin and end
 * quest id, a name and a description. CreateFromCsvRow parses one row at a time.
 */
using System.Collections.Generic;
using CSVHelper;

public class RealmPrototype
{
    public uint Id;
    public uint beginQuestId;
    public uint endQuestId;
    public string realmName;
    public string desc;

    public static Dictionary<uint, RealmPrototype> mTemplateList = new Dictionary<uint, RealmPrototype>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        RealmPrototype temp = new RealmPrototype();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.Id);
        uint.TryParse(rowData[colIdx++], out temp.beginQuestId);
        uint.TryParse(rowData[colIdx++], out temp.endQuestId);
        // Text columns are stored as written; a row with fewer than five cells throws, and a
        // repeated Id replaces the earlier row.
        temp.realmName = rowData[colIdx++];
        temp.desc = rowData[colIdx++];
        mTemplateList[temp.Id] = temp;
    }

    public static string GetTableName()
    {
        return "realm_prototype";
    }
}
