/*
 * Loads the spell_extra CSV table into mTemplateList keyed by the first column's id. Only the id
 * is kept, an unparsable id becomes 0, and duplicate ids keep the last row.
 */
using System.Collections.Generic;
using CSVHelper;

public class SpellExtra
{
    public uint id;

    public static Dictionary<uint, SpellExtra> mTemplateList = new Dictionary<uint, SpellExtra>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        SpellExtra temp = new SpellExtra();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "spell_extra";
    }
}
