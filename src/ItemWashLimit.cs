/*
 * Reads "item_wash_limit" rows into a dictionary keyed by itemid, storing the next five columns in
 * limit[0] through limit[4]. A repeated itemid overwrites the earlier row.
 */
using System.Collections.Generic;
using ZalleVik;


public class ItemWashLimit
{
    public static Dictionary<uint, ItemWashLimit> mTemplateList = new Dictionary<uint, ItemWashLimit>();

    public uint itemid;
    public uint[] limit = new uint[5];

    public ItemWashLimit()
    {

    }

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] row = csvRow.ToArray();

        if (row.Length == 0) return;

        ItemWashLimit template = new ItemWashLimit();

        int index = 0;
        uint.TryParse(row[index++], out template.itemid);
        // Reads columns 1 to 5, so the row needs six columns in total.
        for (int i = 0; i < 5; ++i)
        {
            uint.TryParse(row[index++], out template.limit[i]);
        }

        mTemplateList[template.itemid] = template;
    }

    public static string GetTableName()
    {
        return "item_wash_limit";
    }

}   
