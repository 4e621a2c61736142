/*
 * Loads "item_pet_spell" rows into a dictionary keyed by id. Rows mix uint columns with four text
 * columns (des, icon, name and icon1) that are stored unparsed. The read order in CreateFromCsvRow
 * defines the column mapping.
 */
using System.Collections.Generic;

public class ItemPetSpell
{
	// Use this for initialization
	public ItemPetSpell ()
	{
        
	}

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] row = csvRow.ToArray();
        if (row.Length == 0)
            return;

        ItemPetSpell template = new ItemPetSpell();



        // Layout: 0 is id, 1 next_id, 2 pet_id, 3 spell_id, 4 needlevel, 5 needquality, 6 itemid,
        // 7 itemcount, 8 moneycount, 9 moneytype and 10 des. Then 11 is level, 12 releaseitemid,
        // 13 releaseitemcount, 14 icon, 15 name and 16 icon1, so a row needs 17 columns.
        int index = 0;
        uint.TryParse(row[index++], out template.id);
        uint.TryParse(row[index++], out template.next_id);
        uint.TryParse(row[index++], out template.pet_id);
        uint.TryParse(row[index++], out template.spell_id);
        uint.TryParse(row[index++], out template.needlevel);
        uint.TryParse(row[index++], out template.needquality);
        uint.TryParse(row[index++], out template.itemid);
        uint.TryParse(row[index++], out template.itemcount);
        uint.TryParse(row[index++], out template.moneycount);
        uint.TryParse(row[index++], out template.moneytype);
        // The text column sits between uint columns, so shifting any column misaligns both kinds.
        template.des = row[index++];
        uint.TryParse(row[index++], out template.level);
        uint.TryParse(row[index++], out template.releaseitemid);
        uint.TryParse(row[index++], out template.releaseitemcount);
        template.icon = row[index++];
        template.name = row[index++];
        template.icon1 = row[index++];

        // Add throws ArgumentException if an id repeats.
        ItemPetSpell.mTemplateList.Add(template.id, template);
    }
    public static string GetTableName()
    {
        return "item_pet_spell";
    }

    public uint id;
    public uint next_id;
    public uint pet_id;
    public uint spell_id;
    public uint needlevel;
    public uint needquality;
    public uint itemid;
    public uint itemcount;
    public uint moneycount;
    public uint moneytype;
    public string des;
    public uint level;
    public uint releaseitemid;
    public uint releaseitemcount;
    public string icon;
    public string name;
    public string icon1;

    public static Dictionary<uint, ItemPetSpell> mTemplateList = new Dictionary<uint, ItemPetSpell>();
}
