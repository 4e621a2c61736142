/*
 * Loads the game calendar table, where each row is an id, a week and a detail id, into a static
 * dictionary keyed by id.
 */
using System.Collections.Generic;
using CSVHelper;

public class Game_calendar
{
    public uint id;
    public uint week;
    public uint detailId;

    public static Dictionary<uint, Game_calendar> mTemplateList = new Dictionary<uint, Game_calendar>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        Game_calendar temp = new Game_calendar();
        int colIdx = 0;
        // Columns are read in order. A cell that does not parse gives 0, and a repeated id
        // replaces the earlier row.
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.week);
        uint.TryParse(rowData[colIdx++], out temp.detailId);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "game_calendar";
    }
}
