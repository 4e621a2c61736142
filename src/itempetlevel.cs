/*
 * Loads "item_pet_level" rows into a dictionary keyed by level, with one row per level. Each row
 * holds needexp, coefficient, five feed_exp values, five sale values and maxexp.
 */
using System.Collections.Generic;

public class ItemPetLevel
{
	// Use this for initialization
	public ItemPetLevel ()
	{
        
	}

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] row = csvRow.ToArray();
        if (row.Length == 0)
            return;

        ItemPetLevel template = new ItemPetLevel();



        // Layout: 0 is level, 1 is needexp, 2 is coefficient, 3 to 7 are feed_exp, 8 to 12 are
        // sale and 13 is maxexp, so a row needs 14 columns.
        int index = 0;
        uint.TryParse(row[index++], out template.level);
        uint.TryParse(row[index++], out template.needexp);
        uint.TryParse(row[index++], out template.coefficient);
        //增加经验的饲料数量
        for (int i = 0; i < 5; ++i)
        {
            uint.TryParse(row[index++], out template.feed_exp[i]);
        }
        for (int i = 0; i < 5; ++i)
        {
            uint.TryParse(row[index++], out template.sale[i]);
        }
        uint.TryParse(row[index++], out template.maxexp);
        
        // Add throws ArgumentException if a level repeats.
        ItemPetLevel.mTemplateList.Add(template.level, template);
    }
    public static string GetTableName()
    {
        return "item_pet_level";
    }

    public uint level;
    public uint needexp;
    public uint coefficient;
    public uint[] feed_exp = new uint[5];
    public uint[] sale = new uint[5];
    public uint maxexp;

    public static Dictionary<uint, ItemPetLevel> mTemplateList = new Dictionary<uint, ItemPetLevel>();
}
