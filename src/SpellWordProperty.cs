/*
 * Fills mTemplateList from the spell_word_property table, storing only each row's first-column id.
 * Empty rows are skipped, unparsable ids become 0, and a repeated id overwrites the earlier entry.
 */
using System.Collections.Generic;
using CSVHelper;

public class SpellWordProperty
{
    public uint id;

    public static Dictionary<uint, SpellWordProperty> mTemplateList = new Dictionary<uint, SpellWordProperty>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        SpellWordProperty temp = new SpellWordProperty();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "spell_word_property";
    }
}
