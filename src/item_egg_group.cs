/*
 * Keeps "item_egg_group" rows in a list in load order rather than a dictionary, so repeated ids
 * and many rows per group are all kept. GetEggGroup returns the first row in that order whose
 * group matches.
 */
using System.Collections.Generic;

public class Item_egg_group
{
	// Use this for initialization
	public Item_egg_group ()
	{
        
	}

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] row = csvRow.ToArray();
        if (row.Length == 0) return;
        Item_egg_group template = new Item_egg_group();

        int index = 0;
        // The six columns map to the fields in declaration order.
        uint.TryParse(row[index++], out template.id);
        uint.TryParse(row[index++], out template.group);
        uint.TryParse(row[index++], out template.mountId);
        uint.TryParse(row[index++], out template.chance);
        uint.TryParse(row[index++], out template.type);
        uint.TryParse(row[index++], out template.spellId);

        // List.Add only appends and never rejects a duplicate.
        Item_egg_group.mTemplateList.Add(template);
    }
    public static string GetTableName()
    {
        return "item_egg_group";
    }

    public uint id;
    public uint group;
    public uint mountId;
    public uint chance;
    public uint type;
    public uint spellId;

    /// <summary>
    /// Returns only the first match, or null. For example, if rows with ids 10 and 11 both have
    /// group 3 and load in that order, a query for 3 returns the row with id 10.
    /// </summary>
    public static Item_egg_group GetEggGroup(uint groupId)
    {
        foreach(Item_egg_group item_egg_group in mTemplateList)
        {
            if(item_egg_group.group == groupId)
            {
                return item_egg_group;
            }
        }

        return null;
    }

    public static List<Item_egg_group> mTemplateList = new List<Item_egg_group>();
}
