/*
 * Loads remark_score_def rows into a static map keyed by id, one CreateFromCsvRow call per row;
 * rows with the same id keep the last one.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

// Table row keyed by its id; the code reads no other column.
public class RemarkScoreDef : UIItemData
{
    public uint id;

    public static Dictionary<uint, RemarkScoreDef> mTemplateList = new Dictionary<uint, RemarkScoreDef>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        RemarkScoreDef temp = new RemarkScoreDef();
        int colIdx = 0;
        // An id that fails to parse becomes 0, so every such row lands on key 0.
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "remark_score_def";
    }
}
