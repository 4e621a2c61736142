/*
 * Loads "item_pet_talent" rows into a dictionary keyed by id. GetPetTalent finds the row for an
 * item id and level by scanning every entry, so the dictionary key does not speed up that lookup.
 * Each row carries five attribute ids and five values, filled at matching indices in two arrays.
 */
using System.Collections.Generic;

public class ItemPetTalent
{
	// Use this for initialization
	public ItemPetTalent ()
	{
        
	}

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] row = csvRow.ToArray();
        if (row.Length == 0)
            return;

        ItemPetTalent template = new ItemPetTalent();



        // Layout: 0 is id, 1 itemid, 2 level, 3 nextlevel, 4 to 8 attr_id and 9 to 13 attr_value.
        // Then 14 is spellid, 15 spellspeed, 16 to 19 the two consume id/count pairs and 20
        // petsfx, so a row needs 21 columns.
        int index = 0;
        uint.TryParse(row[index++], out template.id);
        uint.TryParse(row[index++], out template.itemid);
        uint.TryParse(row[index++], out template.level);
        uint.TryParse(row[index++], out template.nextlevel);

        for (int i = 0; i < 5; ++i)
        {
            uint.TryParse(row[index++], out template.attr_id[i]);
        }

        for (int i = 0; i < 5; ++i)
        {
            uint.TryParse(row[index++], out template.attr_value[i]);
        }

        uint.TryParse(row[index++], out template.spellid);
        uint.TryParse(row[index++], out template.spellspeed);
        uint.TryParse(row[index++], out template.consumeItemId1);
        uint.TryParse(row[index++], out template.consumeItemCount1);
        uint.TryParse(row[index++], out template.consumeItemId2);
        uint.TryParse(row[index++], out template.consumeItemCount2);
        template.petsfx = row[index++];
        
        // Add throws ArgumentException if an id repeats.
        ItemPetTalent.mTemplateList.Add(template.id, template);
    }
    public static string GetTableName()
    {
        return "item_pet_talent";
    }

    /// <summary>
    /// Returns the first entry met whose level and itemid both match, or null. Each call costs one
    /// pass over the whole table.
    /// </summary>
    static public ItemPetTalent GetPetTalent(uint itemid, uint lv)
    {
        foreach (KeyValuePair<uint, ItemPetTalent> kv in mTemplateList)
        {
            if (kv.Value.level == lv && kv.Value.itemid == itemid)
                return kv.Value;
        }

        return null;
    }


    public uint id;
    public uint itemid;
    public uint level;
    public uint nextlevel;
    public uint[] attr_id = new uint[5];
    //物品属性值
    public uint[] attr_value = new uint[5];
    public uint spellid;
    public uint spellspeed;
    public uint consumeItemId1;
    public uint consumeItemCount1;
    public uint consumeItemId2;
    public uint consumeItemCount2;
    public string petsfx;

    public static Dictionary<uint, ItemPetTalent> mTemplateList = new Dictionary<uint, ItemPetTalent>();
}
