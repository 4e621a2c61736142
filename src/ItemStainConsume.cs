/*
 * Maps item ids to a consume value from the "item_stain_consume" table. CreateFromCsvRow reads two
 * columns per row. GetEntry looks an id up and returns null when it is absent.
 */
using System.Collections.Generic;
using ZalleVik;


public class ItemStainConsume:UIItemData
{
    public static Dictionary<uint, ItemStainConsume> mTemplateList = new Dictionary<uint, ItemStainConsume>();

    public uint itemId = 0;
    public uint consume;

    public ItemStainConsume()
    {

    }

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] row = csvRow.ToArray();

        if (row.Length == 0) return;

        ItemStainConsume template = new ItemStainConsume();

        int index = 0;
        uint.TryParse(row[index++], out template.itemId);

        uint.TryParse(row[index++], out template.consume);

        // Add throws ArgumentException if an itemId repeats.
        ItemStainConsume.mTemplateList.Add(template.itemId, template);
    }

    public static string GetTableName()
    {
        return "item_stain_consume";
    }

    public static ItemStainConsume GetEntry(uint itemId)
    {
        // ContainsKey runs before the indexer, so an unknown id returns null instead of throwing
        // KeyNotFoundException.
        if(mTemplateList.ContainsKey(itemId))
        {
            return mTemplateList[itemId];
        }
        
        return null;
    }


}   
