/*
 * Loads "item_star_active" rows into a dictionary keyed by the id in column 0, reading nine uint
 * columns in field order. Fields such as itemid and groupId are stored but not indexed, so finding
 * entries by them means scanning the dictionary values.
 */
using System.Collections.Generic;
using ZalleVik;


public class ItemStarActive
{
    public static Dictionary<uint, ItemStarActive> mTemplateList = new Dictionary<uint, ItemStarActive>();

    public uint id;
    public uint itemid;
    public uint starlevel;
    public uint groupId;
    public uint needstrengthlevel;
    public uint needmapid;
    public uint needQuality;
    public uint needItemCount;
    public uint needItemCountWash;

    public ItemStarActive()
    {

    }

    public static string GetTableName()
    {
        return "item_star_active";
    }

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] row = csvRow.ToArray();

        if (row.Length == 0) return;

        ItemStarActive template = new ItemStarActive();

        int index = 0;
        // A row needs nine columns, and unparseable cells become 0.
        uint.TryParse(row[index++], out template.id);
        uint.TryParse(row[index++], out template.itemid);
        uint.TryParse(row[index++], out template.starlevel);
        uint.TryParse(row[index++], out template.groupId);
        uint.TryParse(row[index++], out template.needstrengthlevel);
        uint.TryParse(row[index++], out template.needmapid);
        uint.TryParse(row[index++], out template.needQuality);
        uint.TryParse(row[index++], out template.needItemCount);
        uint.TryParse(row[index++], out template.needItemCountWash);
        
		// A repeated id replaces the earlier row.
		mTemplateList[template.id] = template;
    }
}   
