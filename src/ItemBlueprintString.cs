using CSVHelper;

// Text of ItemBlueprint rows in the chosen language: each row names a ItemBlueprint id and replaces its text.
public class ItemBlueprintString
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
        ItemBlueprint row;
        // Rows whose id has no ItemBlueprint entry are skipped.
        if (ItemBlueprint.mTemplateList.TryGetValue(id, out row))
        {
            row.name = rowData[colIdx++];
        }
    }

    public static string GetTableName()
    {
        return ItemBlueprint.GetTableName();
    }
}
