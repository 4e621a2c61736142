using CSVHelper;

// Text of RandomName rows in the chosen language: each row names a RandomName id and replaces its text.
public class RandomNameString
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
        RandomName row;
        // Rows whose id has no RandomName entry are skipped.
        if (RandomName.mTemplateList.TryGetValue(id, out row))
        {
            row.text = rowData[colIdx++];
        }
    }

    public static string GetTableName()
    {
        return RandomName.GetTableName();
    }
}
