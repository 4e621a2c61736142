/*
 * Loads resource_node_info rows, each an id and a path, into a static map keyed by id;
 * ResourcePath.GetResourceSubDir reads paths from it.
 */
using System.Collections.Generic;
using CSVHelper;

public class ResourceNodeInfo
{
    public uint id;
    public string path;

    public static Dictionary<uint, ResourceNodeInfo> mTemplateList = new Dictionary<uint, ResourceNodeInfo>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ResourceNodeInfo temp = new ResourceNodeInfo();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        // The path is stored as written; a row with only one cell throws here.
        temp.path = rowData[colIdx++];
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "resource_node_info";
    }
}
