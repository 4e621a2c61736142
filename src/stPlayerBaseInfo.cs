/*
 * Loads player_base_info rows into mTemplateList keyed by level, the first column, with PowerTop
 * read as a signed second column.
 */
using System.Collections.Generic;
using CSVHelper;

public class stPlayerBaseInfo
{
    public uint level;
    public int PowerTop;

    public static Dictionary<uint, stPlayerBaseInfo> mTemplateList = new Dictionary<uint, stPlayerBaseInfo>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        stPlayerBaseInfo temp = new stPlayerBaseInfo();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.level);
        int.TryParse(rowData[colIdx++], out temp.PowerTop);
        // Keyed by level, so a repeated level keeps the last row, and a cell that doesn't parse
        // becomes 0.
        mTemplateList[temp.level] = temp;
    }

    public static string GetTableName()
    {
        return "player_base_info";
    }
}
