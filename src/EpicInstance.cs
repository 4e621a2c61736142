/*
 * Loads the epic_instance table: each row maps an instance id to its section and sub-section
 * numbers in mTemplateList.
 */
using System.Collections.Generic;
using CSVHelper;

public class EpicInstance
{
    public uint id;
    public uint sectionId;
    public uint sectionSubId;

    public static Dictionary<uint, EpicInstance> mTemplateList = new Dictionary<uint, EpicInstance>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        EpicInstance temp = new EpicInstance();
        int colIdx = 0;
        // Columns are read in a fixed order. A row with fewer than three throws, and unparsable
        // numbers become 0.
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.sectionId);
        uint.TryParse(rowData[colIdx++], out temp.sectionSubId);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "epic_instance";
    }
}
