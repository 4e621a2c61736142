/*
 * Holds the "item_attr_active" table, with each row stored under its id. GetItemActiveAttr finds
 * an entry by group and attribute type by scanning every entry. CAL_TYPE gives names to the three
 * calType codes listed in that field's comment.
 */
using System.Collections.Generic;
using ZalleVik;


public class ItemActiveAttr
{
    public enum CAL_TYPE
    {
        TYPE_ADD    = 0,
        TYPE_MUL    = 1,
        TYPE_SPELL  = 2,
    };
    public static Dictionary<uint, ItemActiveAttr> mTemplateList = new Dictionary<uint, ItemActiveAttr>();

    public uint id;
    public uint groupId;
    public uint chance;
    public uint attrtype;
    public uint calType; //计算方式 0:add 1:mul 2:spell
    public uint minvalue;
    public uint maxvalue;

    public ItemActiveAttr()
    {

    }

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] row = csvRow.ToArray();

        if (row.Length == 0) return;

        ItemActiveAttr template = new ItemActiveAttr();

        int index = 0;
        // Columns 0 to 6 map to the fields in declaration order, so the row needs seven columns.
        uint.TryParse(row[index++], out template.id);
        uint.TryParse(row[index++], out template.groupId);
        uint.TryParse(row[index++], out template.chance);
        uint.TryParse(row[index++], out template.attrtype);
        uint.TryParse(row[index++], out template.calType);
        uint.TryParse(row[index++], out template.minvalue);
        uint.TryParse(row[index++], out template.maxvalue);
        
		// A repeated id replaces the earlier row.
		mTemplateList[template.id] = template;
    }

    public static string GetTableName()
    {
        return "item_attr_active";
    }

    /// <summary>
    /// Walks the whole dictionary and returns the first entry whose groupId and attrtype both
    /// match, or null when none does. If several entries match, the one returned depends on the
    /// dictionary's enumeration order.
    /// </summary>
    public static ItemActiveAttr GetItemActiveAttr(uint groupId, uint Attrtype)
    {
        foreach (KeyValuePair<uint, ItemActiveAttr> kv in mTemplateList)
        {
            if (kv.Value.groupId == groupId && kv.Value.attrtype == Attrtype)
                return kv.Value;
        }

        return null;
    }

}   
