/*
 * Reads "item_egg" rows into a static dictionary keyed by itemid. Each row fills three five-slot
 * arrays (probability, groupid and pMax) plus several scalar fields, in a fixed column order.
 * Field initializers create the arrays for each new instance before CreateFromCsvRow writes into
 * them.
 */
using System.Collections.Generic;

public class ItemEgg
{
    public ItemEgg()
    {

    }

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] row = csvRow.ToArray();
        if (row.Length == 0)
            return;

        ItemEgg template = new ItemEgg();

        // Column layout: 0 is itemid, 1 to 5 are probability, 6 to 10 are groupid, 11 is time, 12
        // is iconId, 13 to 17 are pMax, 18 is matcount, 19 is matitemid, 20 is isMount and 21 is
        // needEggCount. The row needs 22 columns.
        int index = 0;
        uint.TryParse(row[index++], out template.itemid);
        // An array element is a variable, so TryParse can write into it directly through out.
        uint.TryParse(row[index++], out template.probability[0]);
        uint.TryParse(row[index++], out template.probability[1]);
        uint.TryParse(row[index++], out template.probability[2]);
        uint.TryParse(row[index++], out template.probability[3]);
        uint.TryParse(row[index++], out template.probability[4]);
        uint.TryParse(row[index++], out template.groupid[0]);
        uint.TryParse(row[index++], out template.groupid[1]);
        uint.TryParse(row[index++], out template.groupid[2]);
        uint.TryParse(row[index++], out template.groupid[3]);
        uint.TryParse(row[index++], out template.groupid[4]);
        uint.TryParse(row[index++], out template.time);
        uint.TryParse(row[index++], out template.iconId);
        uint.TryParse(row[index++], out template.pMax[0]);
        uint.TryParse(row[index++], out template.pMax[1]);
        uint.TryParse(row[index++], out template.pMax[2]);
        uint.TryParse(row[index++], out template.pMax[3]);
        uint.TryParse(row[index++], out template.pMax[4]);
        uint.TryParse(row[index++], out template.matcount);
        uint.TryParse(row[index++], out template.matitemid);
        uint.TryParse(row[index++], out template.isMount);
        uint.TryParse(row[index++], out template.needEggCount);
        // Dictionary.Add throws ArgumentException on a repeated itemid, so each item may appear
        // only once in the table.
        ItemEgg.mTemplateList.Add(template.itemid, template);
    }
    public static string GetTableName()
    {
        return "item_egg";
    }

    public uint itemid;
    /// <summary>
    /// The three arrays are filled at matching indices from consecutive column blocks.
    /// </summary>
    public uint[] probability = new uint[5];
    public uint[] groupid = new uint[5];
    public uint time;
    public uint iconId;
    public uint[] pMax = new uint[5];
    public uint matcount;//附加物需要的数量
    public uint matitemid;//附加物的ID
    public uint isMount;
    public uint needEggCount;
    public static Dictionary<uint, ItemEgg> mTemplateList = new Dictionary<uint, ItemEgg>();
}
