/*
 * Loads the quest_star table into a static map from id to a time value, one CreateFromCsvRow call
 * per row; a later row with the same id replaces the earlier one.
 */
using System.Collections.Generic;
using CSVHelper;

public class QuestStar
{
    public uint id;
    public uint time;

    public static Dictionary<uint, QuestStar> mTemplateList = new Dictionary<uint, QuestStar>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        QuestStar temp = new QuestStar();
        int colIdx = 0;
        // Unparsable cells become 0; an empty row is skipped above, but a one-cell row throws on
        // the second read.
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.time);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "quest_star";
    }
}
