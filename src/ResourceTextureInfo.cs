/*
 * Loads resource_texture_info rows, each an id and a path, into a static map keyed by id; a
 * repeated id replaces the earlier row.
 */
using System.Collections.Generic;
using CSVHelper;

public class ResourceTextureInfo
{
    public uint id;
    public string path;

    public static Dictionary<uint, ResourceTextureInfo> mTemplateList = new Dictionary<uint, ResourceTextureInfo>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ResourceTextureInfo temp = new ResourceTextureInfo();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        // The path is stored as written; a row with only one cell throws here.
        temp.path = rowData[colIdx++];
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "resource_texture_info";
    }
}
