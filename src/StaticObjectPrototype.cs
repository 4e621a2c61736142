/*
 * Loads static_object_prototype rows into mTemplateList by id, each with its map id and a raw
 * staticType number; STATIC_OBJ_TYPE names the values 0 and 1.
 */
using System.Collections.Generic;
using CSVHelper;

public class StaticObjectPrototype
{
    public uint id;
    public uint mapId;
    public uint staticType;

    public static Dictionary<uint, StaticObjectPrototype> mTemplateList = new Dictionary<uint, StaticObjectPrototype>();

    /// <summary>
    /// Needs three columns. Unparsable cells become 0, so a bad staticType reads as 0, and a
    /// repeated id replaces the earlier row.
    /// </summary>
    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        StaticObjectPrototype temp = new StaticObjectPrototype();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.mapId);
        uint.TryParse(rowData[colIdx++], out temp.staticType);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "static_object_prototype";
    }

    public enum STATIC_OBJ_TYPE
    {
        STATIC_OBJ_NORMAL = 0,
        STATIC_OBJ_TRIGGER = 1,
    }
}
