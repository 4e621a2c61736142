using System.Collections.Generic;
using CSVHelper;

public class HelpShow
{
    public uint id;

    public static Dictionary<uint, HelpShow> mTemplateList = new Dictionary<uint, HelpShow>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        HelpShow temp = new HelpShow();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "help_show";
    }

    public enum HELP_FORM_TYPE
    {
        HELP_STRENGTH = 1,
        HELP_FUNCTION = 2,
    }
}
