/*
 * Loads "item_synthetic_material" rows keyed by their own id in column 0, not by synid, so any
 * number of rows may hold the same synid. Collecting every row for one synid means scanning the
 * dictionary values.
 */
using System.Collections.Generic;
using ZalleVik;


public class ItemSyntheticMaterial:UIItemData
{
    public static Dictionary<uint, ItemSyntheticMaterial> mTemplateList = new Dictionary<uint, ItemSyntheticMaterial>();

    public uint id;
    public uint synid;
    public uint itemid;
    public uint itemnum;
	/// <summary>
	/// Inside CreateFromCsvRow a bare index means the local column counter, so this field is
	/// reached only as template.index.
	/// </summary>
	public uint index;

    public ItemSyntheticMaterial()
    {

    }

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] row = csvRow.ToArray();

        if (row.Length == 0) return;

        ItemSyntheticMaterial template = new ItemSyntheticMaterial();

        int index = 0;
        uint.TryParse(row[index++], out template.id);
        uint.TryParse(row[index++], out template.synid);
        uint.TryParse(row[index++], out template.itemid);
        uint.TryParse(row[index++], out template.itemnum);
		// Column 4 goes into the field, which makes five columns the minimum row length.
		uint.TryParse(row[index++], out template.index);

        // A repeated id overwrites the earlier row.
        ItemSyntheticMaterial.mTemplateList[template.id] = template;
    }

    public static string GetTableName()
    {
        return "item_synthetic_material";
    }

}   
