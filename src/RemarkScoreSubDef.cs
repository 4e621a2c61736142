/*
 * Loads remark_score_sub_def rows into a static map keyed by id, one CreateFromCsvRow call per
 * row; rows with the same id keep the last one.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

// Table row keyed by its id; the code reads no other column.
public class RemarkScoreSubDef : UIItemData
{
    public uint id;

    public static Dictionary<uint, RemarkScoreSubDef> mTemplateList = new Dictionary<uint, RemarkScoreSubDef>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        RemarkScoreSubDef temp = new RemarkScoreSubDef();
        int colIdx = 0;
        // An id that fails to parse becomes 0, so every such row lands on key 0.
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "remark_score_sub_def";
    }
}
