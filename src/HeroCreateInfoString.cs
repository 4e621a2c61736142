using CSVHelper;

// Text of HeroCreateInfo rows in the chosen language: each row names a HeroCreateInfo id and replaces its text.
public class HeroCreateInfoString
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
        HeroCreateInfo row;
        // Rows whose id has no HeroCreateInfo entry are skipped.
        if (HeroCreateInfo.mTemplateList.TryGetValue(id, out row))
        {
            row.name = rowData[colIdx++];
        }
    }

    public static string GetTableName()
    {
        return HeroCreateInfo.GetTableName();
    }
}
