/*
 * Loads jehad_map rows, each linking an id to a map id and a sub type, into a list kept in file
 * order. Rows are appended, so duplicate ids are all kept, and lookups must scan the list.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class JehadMap : UIItemData
{
    public uint id;
    public uint mapId;
    public uint subType;

    public static List<JehadMap> mTemplateList = new List<JehadMap>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        JehadMap temp = new JehadMap();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.mapId);
        uint.TryParse(rowData[colIdx++], out temp.subType);
        mTemplateList.Add(temp);
    }

    public static string GetTableName()
    {
        return "jehad_map";
    }
}
