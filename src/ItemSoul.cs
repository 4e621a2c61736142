/*
 * Loads "item_soul" rows into a static dictionary keyed by column 0, reading eight uint columns in
 * field order. A repeated id overwrites the earlier row, and unparseable cells become 0.
 */
using System.Collections.Generic;
using ZalleVik;


public class ItemSoul
{
    public static Dictionary<uint, ItemSoul> mTemplateList = new Dictionary<uint, ItemSoul>();

    public uint id;
    public uint itemlevel;
    public uint quality;
    public uint fighting;
    public uint costitemid;
    public uint costitemcount;
    public uint costmoneytype;
    public uint costmoneycount;

    public ItemSoul()
    {

    }

    public static string GetTableName()
    {
        return "item_soul";
    }

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] row = csvRow.ToArray();

        if (row.Length == 0) return;

        ItemSoul template = new ItemSoul();

        int index = 0;
        // A row needs at least eight columns; a shorter row throws IndexOutOfRangeException at the
        // first missing column.
        uint.TryParse(row[index++], out template.id);
        uint.TryParse(row[index++], out template.itemlevel);
        uint.TryParse(row[index++], out template.quality);
        uint.TryParse(row[index++], out template.fighting);
        uint.TryParse(row[index++], out template.costitemid);
        uint.TryParse(row[index++], out template.costitemcount);
        uint.TryParse(row[index++], out template.costmoneytype);
        uint.TryParse(row[index++], out template.costmoneycount);

        // The indexer assigns, so the last row with a given id is the one kept.
        mTemplateList[template.id] = template;
    }
}
