using CSVHelper;

// Text of MapLevel rows in the chosen language: each row names a MapLevel id and replaces its text.
public class MapLevelString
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
        MapLevel row;
        // Rows whose id has no MapLevel entry are skipped.
        if (MapLevel.mTemplateList.TryGetValue(id, out row))
        {
            row.maplevelname = rowData[colIdx++];
        }
    }

    public static string GetTableName()
    {
        return MapLevel.GetTableName();
    }
}
