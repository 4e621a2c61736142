/*
 * Builds a dictionary of paragon info rows at table load, keyed by the uint parsed from each row's
 * first column.
 */
using System.Collections.Generic;
using CSVHelper;

public class Player_paragon_info
{
    public uint id;

    public static Dictionary<uint, Player_paragon_info> mTemplateList = new Dictionary<uint, Player_paragon_info>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        Player_paragon_info temp = new Player_paragon_info();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        // Duplicate ids keep the last row, and a non-numeric id is stored under 0.
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "player_paragon_info";
    }
}
