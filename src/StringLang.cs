/*
 * Loads string_lang rows into mTemplateList by id, together with the text columns that follow.
 */
using System.Collections.Generic;
using CSVHelper;

public class StringLang
{
    public uint id;
    public string[] text = new string[1];

    public static Dictionary<uint, StringLang> mTemplateList = new Dictionary<uint, StringLang>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        StringLang temp = new StringLang();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        // The array length fixes the column count: length 1 keeps only the column after the id,
        // and cells are stored verbatim.
        for (int i = 0; i < temp.text.Length; ++i)
        {
            temp.text[i] = rowData[colIdx++];
        }
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "string_lang";
    }
}
