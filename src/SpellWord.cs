/*
 * Reads spell_word rows into mTemplateList, keeping just the id from column one. A bad id parses
 * as 0, and a repeated id keeps the last row.
 */
using System.Collections.Generic;
using CSVHelper;

public class SpellWord
{
    public uint id;

    public static Dictionary<uint, SpellWord> mTemplateList = new Dictionary<uint, SpellWord>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        SpellWord temp = new SpellWord();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "spell_word";
    }
}
