using CSVHelper;

// Text of TutorialPrototype rows in the chosen language: each row names a TutorialPrototype id and replaces its text.
public class TutorialString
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
        TutorialPrototype row;
        // Rows whose id has no TutorialPrototype entry are skipped.
        if (TutorialPrototype.mTemplateList.TryGetValue(id, out row))
        {
            row.des = rowData[colIdx++];
        }
    }

    public static string GetTableName()
    {
        return TutorialPrototype.GetTableName();
    }
}
