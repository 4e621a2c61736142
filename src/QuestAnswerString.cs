using CSVHelper;

// Text of QuestAnswer rows in the chosen language. QuestAnswer keeps no text that the client reads, so the rows are
// only taken in.
public class QuestAnswerString
{
    public static void CreateFromCsvRow(CsvRow csvRow)
    {
    }

    public static string GetTableName()
    {
        return QuestAnswer.GetTableName();
    }
}
