/*
 * Loads the function unlock limit table into a static dictionary keyed by id, keeping only that
 * single column of each row.
 */
using System.Collections.Generic;
using CSVHelper;

public class FunctionUnlockLimit
{
    public uint id;

    public static Dictionary<uint, FunctionUnlockLimit> mTemplateList = new Dictionary<uint, FunctionUnlockLimit>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        FunctionUnlockLimit temp = new FunctionUnlockLimit();
        int colIdx = 0;
        // A cell that fails to parse leaves id at 0, and a repeated id replaces the earlier row.
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "function_unlock_limit";
    }
}
