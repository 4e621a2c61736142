/*
 * Loads struct_language key/value rows into mTemplateList, keyed by the raw first-column string,
 * and looks text up by key.
 */
using System.Collections.Generic;
using CSVHelper;

public class Struct_Language
{
    public string key;
    public string value;

    public static Dictionary<string, Struct_Language> mTemplateList = new Dictionary<string, Struct_Language>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        Struct_Language temp = new Struct_Language();
        int colIdx = 0;
        // The key is used exactly as read, so keys that differ in case or spacing are separate
        // entries; a repeated key keeps the last value.
        temp.key = rowData[colIdx++];
        temp.value = rowData[colIdx++];
        mTemplateList[temp.key] = temp;
    }

    public static string GetTableName()
    {
        return "struct_language";
    }

    // The text for the key, or the key itself when the table has no row for it.
    public static string getKeyValue(string key)
    {
        Struct_Language item;
        // The null check is needed because Dictionary.TryGetValue throws on a null key.
        if (key != null && mTemplateList.TryGetValue(key, out item))
        {
            return item.value;
        }
        return key;
    }
}
