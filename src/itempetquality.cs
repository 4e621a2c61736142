/*
 * Loads "item_pet_quality" rows into a dictionary keyed by quality. Each row has nine uint columns
 * followed by a text column stored in sfx.
 */
using System.Collections.Generic;

public class ItemPetQuality
{
	// Use this for initialization
	public ItemPetQuality ()
	{
        
	}

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] row = csvRow.ToArray();
        if (row.Length == 0)
            return;

        ItemPetQuality template = new ItemPetQuality();
        
        

        // Column order differs from some sibling tables here: moneycount is column 7 and moneytype
        // is column 8. Ten columns are needed.
        int index = 0;
        uint.TryParse(row[index++], out template.quality);
        uint.TryParse(row[index++], out template.nextquality);
        uint.TryParse(row[index++], out template.coefficient);
        uint.TryParse(row[index++], out template.randcoefficient);
       uint.TryParse(row[index++], out template.tilicoefficient);
       uint.TryParse(row[index++], out template.itemid);
       uint.TryParse(row[index++], out template.itemcount);
       uint.TryParse(row[index++], out template.moneycount);
       uint.TryParse(row[index++], out template.moneytype);
       // Column 9 is stored as raw text.
       template.sfx = row[index++];
        
        // Add throws ArgumentException if a quality value repeats.
        ItemPetQuality.mTemplateList.Add(template.quality, template);
    }
    public static string GetTableName()
    {
        return "item_pet_quality";
    }

    public uint quality;
    public uint nextquality;
    public uint coefficient;
    public uint randcoefficient;
    public uint tilicoefficient;
    public uint itemid;
    public uint itemcount;
    public uint moneycount;
    public uint moneytype;
    public string sfx;

    public static Dictionary<uint, ItemPetQuality> mTemplateList = new Dictionary<uint, ItemPetQuality>();
}
