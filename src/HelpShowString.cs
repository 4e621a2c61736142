using CSVHelper;

// Text of HelpShow rows in the chosen language. HelpShow keeps no text that the client reads, so the rows are
// only taken in.
public class HelpShowString
{
    public static void CreateFromCsvRow(CsvRow csvRow)
    {
    }

    public static string GetTableName()
    {
        return HelpShow.GetTableName();
    }
}
