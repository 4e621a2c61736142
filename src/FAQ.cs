/*
 * Appends each row of the "faq" table to a static list. Nothing is keyed, so file order and any
 * repeated ids are kept.
 */
using System.Collections.Generic;
using ZalleVik;


public class FAQ : UIItemData
{
    public uint id;
    public uint formtype;
    public uint type;
    public string typename;
    public string name;
    public string content;
    public static List<FAQ> mTemplateList = new List<FAQ>();

    public FAQ()
    { }
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] line = csvRow.ToArray();
        if (line.Length > 0)
        {
            FAQ template = new FAQ();
            int pIndex = 0;

            uint.TryParse(line[pIndex++], out template.id);
            uint.TryParse(line[pIndex++], out template.formtype);
            uint.TryParse(line[pIndex++], out template.type);
            template.typename = line[pIndex++];
            // The fifth column is skipped and never stored. A row needs at least seven columns, or
            // the reads past the end throw.
            pIndex++;
            template.name = line[pIndex++];
            template.content = line[pIndex++];

            mTemplateList.Add(template);
        }
    }

    public static string GetTableName()
    {
        return "faq";
    }
}
