/*
 * Loads string_popo rows into mTemplateList under a signed int id, with five chat strings taken
 * verbatim from the next columns.
 */
using System.Collections.Generic;
using CSVHelper;

public class StringPopo
{
    public int id;
    public string chat1;
    public string chat2;
    public string chat3;
    public string chat4;
    public string chat5;

    public static Dictionary<int, StringPopo> mTemplateList = new Dictionary<int, StringPopo>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        StringPopo temp = new StringPopo();
        int colIdx = 0;
        // A row needs six columns. A bad id parses as 0, a repeated id keeps the later row, and
        // empty chat cells stay empty strings.
        int.TryParse(rowData[colIdx++], out temp.id);
        temp.chat1 = rowData[colIdx++];
        temp.chat2 = rowData[colIdx++];
        temp.chat3 = rowData[colIdx++];
        temp.chat4 = rowData[colIdx++];
        temp.chat5 = rowData[colIdx++];
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "string_popo";
    }
}
