/*
 * Loads string_quest rows into mTemplateList by id. strName and strAccept are kept as raw strings,
 * followed by accpetChatId, finishedChatId and unfinishedChatId as numbers.
 */
using System.Collections.Generic;
using CSVHelper;

public class StringQuest
{
    public uint id;
    public string strName;
    public string strAccept;
    public uint accpetChatId;
    public uint finishedChatId;
    public uint unfinishedChatId;

    public static Dictionary<uint, StringQuest> mTemplateList = new Dictionary<uint, StringQuest>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        StringQuest temp = new StringQuest();
        int colIdx = 0;
        // Six columns in this fixed order are required; unparsable numbers become 0, and a
        // repeated id replaces the earlier row.
        uint.TryParse(rowData[colIdx++], out temp.id);
        temp.strName = rowData[colIdx++];
        temp.strAccept = rowData[colIdx++];
        uint.TryParse(rowData[colIdx++], out temp.accpetChatId);
        uint.TryParse(rowData[colIdx++], out temp.finishedChatId);
        uint.TryParse(rowData[colIdx++], out temp.unfinishedChatId);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "string_quest";
    }
}
