using CSVHelper;

// Text of AttributeInfo rows in the chosen language: each row names a AttributeInfo id and replaces its text.
public class AttributeString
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
        AttributeInfo row;
        // Rows whose id has no AttributeInfo entry are skipped.
        if (AttributeInfo.mTemplateList.TryGetValue(id, out row))
        {
            row.name = rowData[colIdx++];
        }
    }

    public static string GetTableName()
    {
        return AttributeInfo.GetTableName();
    }
}
