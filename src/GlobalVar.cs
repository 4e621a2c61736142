/*
 * Reads the global_var table's two columns into a static dictionary keyed by id, so a setting is
 * read as mTemplateList[id].value.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

// Global setting row: a value keyed by its id.
public class GlobalVar : UIItemData
{
    public uint id;
    public uint value;

    public static Dictionary<uint, GlobalVar> mTemplateList = new Dictionary<uint, GlobalVar>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        GlobalVar temp = new GlobalVar();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        // A value that does not parse reads as 0.
        uint.TryParse(rowData[colIdx++], out temp.value);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "global_var";
    }
}
