/*
 * Reads "item_synthetic_base" rows into a dictionary keyed by synid, with nine uint columns per
 * row in field order. ItemSyntheticMaterial rows also carry a synid value. There, many rows may
 * share one synid, while here each synid keeps only one row.
 */
using System.Collections.Generic;
using ZalleVik;


public class ItemSyntheticBase:UIItemData
{
    public static Dictionary<uint, ItemSyntheticBase> mTemplateList = new Dictionary<uint, ItemSyntheticBase>();

    public uint synid;
    public uint toequipid;
    public uint syntype;
    public uint sourceequipid;
    public uint needmoneytype;
    public uint needmoneyvalue;
    public uint successrate;
    public uint isinherit;
    public uint classlimit;

    public ItemSyntheticBase()
    {

    }

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] row = csvRow.ToArray();

        if (row.Length == 0) return;

        ItemSyntheticBase template = new ItemSyntheticBase();

        int index = 0;
        // Columns 0 to 8 map to the fields in declaration order.
        uint.TryParse(row[index++], out template.synid);
        uint.TryParse(row[index++], out template.toequipid);
        uint.TryParse(row[index++], out template.syntype);
        uint.TryParse(row[index++], out template.sourceequipid);
        uint.TryParse(row[index++], out template.needmoneytype);
        uint.TryParse(row[index++], out template.needmoneyvalue);
        uint.TryParse(row[index++], out template.successrate);
        uint.TryParse(row[index++], out template.isinherit);
        uint.TryParse(row[index++], out template.classlimit);

        // The indexer assigns, so the last row with a given synid wins.
        ItemSyntheticBase.mTemplateList[template.synid] = template;
    }

    public static string GetTableName()
    {
        return "item_synthetic_base";
    }

}   
