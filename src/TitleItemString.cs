using CSVHelper;

// Text of TitleItem rows in the chosen language: each row names a TitleItem id and replaces its text.
public class TitleItemString
{
    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        int colIdx = 0;
        uint id;
        uint.TryParse(rowData[colIdx++], out id);
        TitleItem row;
        // Rows whose id has no TitleItem entry are skipped.
        if (TitleItem.mTemplateDict.TryGetValue(id, out row))
        {
            row.designationname = rowData[colIdx++];
        }
    }

    public static string GetTableName()
    {
        return TitleItem.GetTableName();
    }
}
