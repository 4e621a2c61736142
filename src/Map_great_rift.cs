/*
 * Loads map_great_rift rows, each with a name id and a section id, into both a list in file order
 * and a map keyed by id. The two collections are filled together.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class Map_great_rift : UIItemData
{
    public uint id;
    public uint nameId;
    public uint sectionId;

    public static List<Map_great_rift> mTemplateList = new List<Map_great_rift>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        Map_great_rift temp = new Map_great_rift();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.nameId);
        uint.TryParse(rowData[colIdx++], out temp.sectionId);
        mTemplateList.Add(temp);
        // A duplicate id appears twice in the list, but only the last such row remains in
        // mTemplateDic.
        mTemplateDic[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "map_great_rift";
    }

    public static Dictionary<uint, Map_great_rift> mTemplateDic = new Dictionary<uint, Map_great_rift>();
}
