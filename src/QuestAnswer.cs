/*
 * Loads quest answer rows into a dictionary keyed by the uint parsed from the first column of each
 * non-empty row.
 */
using System.Collections.Generic;
using CSVHelper;

public class QuestAnswer
{
    public uint id;

    public static Dictionary<uint, QuestAnswer> mTemplateList = new Dictionary<uint, QuestAnswer>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        QuestAnswer temp = new QuestAnswer();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        // Rows sharing an id overwrite each other, and a bad id cell maps to key 0.
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "quest_answer";
    }
}
