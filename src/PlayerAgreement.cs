/*
 * Loads the agreement table into a list in row order, one entry per non-empty row, keeping only
 * the first column as text; duplicate rows are all kept.
 */
using System.Collections.Generic;
using CSVHelper;

public class PlayerAgreement
{
    public string text;

    public static List<PlayerAgreement> mTemplateList = new List<PlayerAgreement>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        PlayerAgreement temp = new PlayerAgreement();
        int colIdx = 0;
        temp.text = rowData[colIdx++];
        mTemplateList.Add(temp);
    }

    public static string GetTableName()
    {
        return "player_agreement_ko";
    }
}
