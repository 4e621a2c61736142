/*
 * Loads rows of the "theroadofniubicontent" table into mTemplateList, keyed by id. Each row holds
 * a title, content text and a button name with its id and a type.
 */
using System.Collections.Generic;
using ZalleVik;

public class Theroadofniubicontent : UIItemData
{
    public uint id;
    public string title;
    public string content;
    public string btnName;
    public uint btnId;
    public uint type;
    public static Dictionary<uint, Theroadofniubicontent> mTemplateList = new Dictionary<uint, Theroadofniubicontent>();

    public Theroadofniubicontent()
    { }
    /// <summary>
    /// A row needs six columns, or the reads past the end throw. Text columns are stored as read,
    /// numeric columns fall back to 0 when they fail to parse, and a repeated id replaces the
    /// earlier row.
    /// </summary>
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] line = csvRow.ToArray();
        if (line.Length > 0)
        {
            Theroadofniubicontent template = new Theroadofniubicontent();
            int pIndex = 0;

            uint.TryParse(line[pIndex++], out template.id);
            template.title = line[pIndex++];
            template.content = line[pIndex++];
            template.btnName = line[pIndex++];
            uint.TryParse(line[pIndex++], out template.btnId);
            uint.TryParse(line[pIndex++], out template.type);

            mTemplateList[template.id] = template;

        }
    }

    public static string GetTableName()
    {
        return "theroadofniubicontent";
    }
}
