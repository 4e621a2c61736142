/*
 * Reads "item_egg_material" rows into a dictionary keyed by itemid. Column 0 is the item id,
 * columns 1 to 5 fill the five probability slots, and column 6 is subtime, so a row needs seven
 * columns.
 */
using System.Collections.Generic;

public class ItemEggMaterial
{
    public ItemEggMaterial()
    {

    }

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] row = csvRow.ToArray();
        if (row.Length == 0)
            return;

        ItemEggMaterial template = new ItemEggMaterial();

        int index = 0;
        uint.TryParse(row[index++], out template.itemid);
        uint.TryParse(row[index++], out template.probability[0]);
        uint.TryParse(row[index++], out template.probability[1]);
        uint.TryParse(row[index++], out template.probability[2]);
        uint.TryParse(row[index++], out template.probability[3]);
        uint.TryParse(row[index++], out template.probability[4]);
        uint.TryParse(row[index++], out template.subtime);
       

        // Add throws ArgumentException if an itemid repeats.
        ItemEggMaterial.mTemplateList.Add(template.itemid, template);
    }
    public static string GetTableName()
    {
        return "item_egg_material";
    }

    public uint itemid;
    public uint subtime;//减少的时间
    /// <summary>
    /// The field initializer creates the array, so CreateFromCsvRow can write into it by index.
    /// </summary>
    public uint[] probability = new uint[5];
    

    public static Dictionary<uint, ItemEggMaterial> mTemplateList = new Dictionary<uint, ItemEggMaterial>();
}
