/*
 * Loads biaoju_level rows into mTemplateList keyed by id, taking exp and maxacceptlevel from the
 * next two cells. An empty row is skipped and a duplicate id overwrites the earlier row.
 */
using System.Collections.Generic;
using CSVHelper;

public class BiaoJuLevel
{
    public uint id;
    public uint exp;
    public uint maxacceptlevel;

    public static Dictionary<uint, BiaoJuLevel> mTemplateList = new Dictionary<uint, BiaoJuLevel>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        BiaoJuLevel temp = new BiaoJuLevel();
        int colIdx = 0;
        // A failed parse gives 0, so a row with an unreadable id is stored under key 0.
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.exp);
        uint.TryParse(rowData[colIdx++], out temp.maxacceptlevel);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "biaoju_level";
    }
}
