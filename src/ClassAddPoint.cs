/*
 * Loads the class_add_point table: each non-empty CSV row becomes a ClassAddPoint, kept in
 * mTemplateList under its first column.
 */
using System.Collections.Generic;
using CSVHelper;

public class ClassAddPoint
{
    public uint id;

    public static Dictionary<uint, ClassAddPoint> mTemplateList = new Dictionary<uint, ClassAddPoint>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ClassAddPoint temp = new ClassAddPoint();
        int colIdx = 0;
        // An unparsable id becomes 0, and a repeated id replaces the earlier row.
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "class_add_point";
    }
}
