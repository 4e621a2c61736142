using CSVHelper;

// Text of RealmPrototype rows in the chosen language: each row names a RealmPrototype id and replaces its text.
public class RealmPrototypeString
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
        RealmPrototype row;
        // Rows whose id has no RealmPrototype entry are skipped.
        if (RealmPrototype.mTemplateList.TryGetValue(id, out row))
        {
            row.realmName = rowData[colIdx++];
            row.desc = rowData[colIdx++];
        }
    }

    public static string GetTableName()
    {
        return RealmPrototype.GetTableName();
    }
}
