/*
 * Reads quest picture rows into a dictionary keyed by the first column parsed as a uint, skipping
 * empty rows.
 */
using System.Collections.Generic;
using CSVHelper;

public class QuestFillPicture
{
    public uint id;

    public static Dictionary<uint, QuestFillPicture> mTemplateList = new Dictionary<uint, QuestFillPicture>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        QuestFillPicture temp = new QuestFillPicture();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        // The last row with a given id wins, and a failed parse stores the row under 0.
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "quest_fill_picture";
    }
}
