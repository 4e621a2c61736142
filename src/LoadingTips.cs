/*
 * Loads loading_tips rows, each mapping an id to a tips id, into a static map. A repeated id keeps
 * the last row, and a cell that fails to parse becomes 0.
 */
using System.Collections.Generic;
using CSVHelper;

public class LoadingTips
{
    public uint id;
    public uint tipsid;

    public static Dictionary<uint, LoadingTips> mTemplateList = new Dictionary<uint, LoadingTips>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        LoadingTips temp = new LoadingTips();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.tipsid);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "loading_tips";
    }
}
