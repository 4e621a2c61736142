/*
 * Loads risk_prototype rows into a static map keyed by id. Each row gives beginquest, endquest,
 * descid and demonscore as unsigned numbers, read in that order by CreateFromCsvRow.
 */
using System.Collections.Generic;
using CSVHelper;

public class RiskPrototype
{
    public uint id;
    public uint beginquest;
    public uint endquest;
    public uint descid;
    public uint demonscore;

    public static Dictionary<uint, RiskPrototype> mTemplateList = new Dictionary<uint, RiskPrototype>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        RiskPrototype temp = new RiskPrototype();
        int colIdx = 0;
        // Unparsable cells become 0; a row with fewer than five cells throws, and a repeated id
        // replaces the earlier row.
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.beginquest);
        uint.TryParse(rowData[colIdx++], out temp.endquest);
        uint.TryParse(rowData[colIdx++], out temp.descid);
        uint.TryParse(rowData[colIdx++], out temp.demonscore);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "risk_prototype";
    }
}
