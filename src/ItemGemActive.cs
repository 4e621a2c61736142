/*
 * Loads "item_gem_active" rows, each with five uint columns, into a static dictionary keyed by the
 * item id in column 0. A repeated id replaces the earlier entry, and unparseable cells become 0.
 */
using System.Collections.Generic;
using ZalleVik;


public class ItemGemActive
{
    public static Dictionary<uint, ItemGemActive> mTemplateList = new Dictionary<uint, ItemGemActive>();

    public uint itemid;
    public uint defaultslot;
    public uint needmoneyslot;
    public uint needmoneytype;
    public uint needmoneynum;

    public ItemGemActive()
    {

    }

    public static string GetTableName()
    {
        return "item_gem_active";
    }

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] row = csvRow.ToArray();

        if (row.Length == 0) return;

        ItemGemActive template = new ItemGemActive();

        int index = 0;
        // Columns 0 to 4 map to the fields in declaration order, and a row with fewer than five
        // columns throws.
        uint.TryParse(row[index++], out template.itemid);
        uint.TryParse(row[index++], out template.defaultslot);
        uint.TryParse(row[index++], out template.needmoneyslot);
        uint.TryParse(row[index++], out template.needmoneytype);
        uint.TryParse(row[index++], out template.needmoneynum);

        mTemplateList[template.itemid] = template;
    }
}   
