using CSVHelper;

// Text of HelpShow rows in the chosen language: each row names a HelpShow id and replaces its name.
public class HelpShowString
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
        HelpShow row;
        // Rows whose id has no HelpShow entry are skipped.
        if (HelpShow.mTemplateList.TryGetValue(id, out row))
        {
            row.name = rowData[colIdx++];
        }
    }

    public static string GetTableName()
    {
        return HelpShow.GetTableName();
    }
}
