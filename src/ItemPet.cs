/*
 * Reads the "item_pet" table into a dictionary keyed by itemid. CreateFromCsvRow moves one running
 * column index across 47 columns and fills uint fields, three raw string fields, a four-slot
 * probability array and two float fields. The two floats are parsed with the invariant culture,
 * divided by 100, and given defaults when the cell is zero or fails to parse. The column order
 * inside CreateFromCsvRow is the only link between table and fields, so inserting a read shifts
 * every later column.
 */
using System.Collections.Generic;
using System.Globalization;

public class ItemPet
{
	// Use this for initialization
	public ItemPet ()
	{
        
	}

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] row = csvRow.ToArray();
        if (row.Length == 0)
            return;
        ItemPet template = new ItemPet();
        // Layout: columns 0 to 5 are scalars, 6 to 9 are probability, and 10 to 23 are the min/max
        // pairs for seven attributes. Columns 24 to 44 run groupid through petquality, 45 is scale
        // and 46 is height, so the row needs 47 columns.
        int index = 0;
        uint.TryParse(row[index++], out template.itemid);
        uint.TryParse(row[index++], out template.quality);
        uint.TryParse(row[index++], out template.maxquality);
        uint.TryParse(row[index++], out template.attr_id);
        uint.TryParse(row[index++], out template.attr_min);
        uint.TryParse(row[index++], out template.attr_max);
        //概率
        for (int iIndex = 0; iIndex < 4; ++iIndex)
            uint.TryParse(row[index++], out template.probability[iIndex]);
        uint.TryParse(row[index++], out template.min_attr1);
        uint.TryParse(row[index++], out template.max_attr1);
        uint.TryParse(row[index++], out template.min_attr2);
        uint.TryParse(row[index++], out template.max_attr2);
        uint.TryParse(row[index++], out template.min_attr3);
        uint.TryParse(row[index++], out template.max_attr3);
        uint.TryParse(row[index++], out template.min_attr4);
        uint.TryParse(row[index++], out template.max_attr4);
        uint.TryParse(row[index++], out template.min_attr5);
        uint.TryParse(row[index++], out template.max_attr5);
        uint.TryParse(row[index++], out template.min_attr6);
        uint.TryParse(row[index++], out template.max_attr6);
        uint.TryParse(row[index++], out template.min_attr7);
        uint.TryParse(row[index++], out template.max_attr7);

        uint.TryParse(row[index++], out template.groupid);
        // String columns are stored as is, without trimming, while the neighbouring uint columns
        // go through TryParse.
        template.attr_des = row[index++];
        uint.TryParse(row[index++], out template.ismount);
        uint.TryParse(row[index++], out template.speed);
        uint.TryParse(row[index++], out template.spellid);
        uint.TryParse(row[index++], out template.addhp);
        template.idleanim = row[index++];
        template.runanim = row[index++];
        uint.TryParse(row[index++], out template.tili);
        uint.TryParse(row[index++], out template.costitemid);
        uint.TryParse(row[index++], out template.costitemcount);
        uint.TryParse(row[index++], out template.costmoneytype);
        uint.TryParse(row[index++], out template.costmoneycount);
        uint.TryParse(row[index++], out template.needquality);
        uint.TryParse(row[index++], out template.needlevel);
        uint.TryParse(row[index++], out template.itemeggId);
        uint.TryParse(row[index++], out template.mountresId);
        uint.TryParse(row[index++], out template.minspellCount);
        uint.TryParse(row[index++], out template.maxspellCount);
        uint.TryParse(row[index++], out template.pass_spellGroup);
        uint.TryParse(row[index++], out template.petquality);
        // These locals hold the raw cell values so they can be checked against zero before being
        // scaled into the fields.
        float petScale = 0;
        float petHeight = 0;
        // The invariant culture makes "1.5" parse the same way under any system locale, and
        // AllowThousands also accepts "1,000". On failure TryParse yields 0, which takes the
        // default branch below.
        float.TryParse(row[index++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out petScale);
        float.TryParse(row[index++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out petHeight);
        // Scale is stored as a fraction of 100: a cell of 150 gives 1.5. An empty, zero or
        // unparseable cell gives 1.0, so the fallback is unit size rather than zero.
        if (petScale != 0f)
            template.petScale = petScale / 100f;
        else
            template.petScale = 1.0f;
        // Height is also divided by 100, so 50 gives 0.5, but a zero or missing value stays 0
        // rather than 1.
        if (petHeight != 0f)
            template.petHeight = petHeight / 100f;
        else
            template.petHeight = 0f;

        // Add throws ArgumentException if an itemid repeats.
        ItemPet.mTemplateList.Add(template.itemid, template);
    }
    public static string GetTableName()
    {
        return "item_pet";
    }
    public uint itemid;
    public uint quality;
    public uint maxquality;
    public uint attr_id;
    public uint attr_min;
    public uint attr_max;
    /// <summary>
    /// Four slots, filled from columns 6 to 9.
    /// </summary>
    public uint[] probability = new uint[4];
    public uint min_attr1;
    public uint max_attr1;
    public uint min_attr2;
    public uint max_attr2;
    public uint min_attr3;
    public uint max_attr3;
    public uint min_attr4;
    public uint max_attr4;
    public uint min_attr5;
    public uint max_attr5;
    public uint min_attr6;
    public uint max_attr6;
    public uint min_attr7;
    public uint max_attr7;

    public uint groupid;
    public string attr_des;
    public uint ismount;
    public uint speed;
    public uint spellid;
    public uint addhp;
    public string idleanim;
    public string runanim;
    public uint tili;
    public uint costitemid;
    public uint costitemcount;
    public uint costmoneytype;
    public uint costmoneycount;
    public uint needquality;
    public uint needlevel;
    public uint itemeggId;
    public uint mountresId;
    public uint minspellCount;
    public uint maxspellCount;
    public uint pass_spellGroup;
    public uint petquality;
    /// <summary>
    /// Holds the scaled result from CreateFromCsvRow, not the raw cell value.
    /// </summary>
    public float petScale;
    public float petHeight;

    public static Dictionary<uint, ItemPet> mTemplateList = new Dictionary<uint, ItemPet>();
}
