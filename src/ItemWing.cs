/*
 * Loads item_wing rows into a list in file order. There is one row per wing item and strengthen
 * level, each with an icon and seven attribute id/value pairs. GetWing searches that list by item
 * id and level.
 */
using System.Collections.Generic;
using CSVHelper;

public class ItemWing
{
    public uint id;
    public uint itemId;
    public uint level;
    public string icon;
    /// <summary>
    /// Both arrays hold ITEM_WING_ATT_COUNT entries, and their lengths drive the parse loops, so a
    /// row needs 4 + 7 + 7 = 18 columns.
    /// </summary>
    public uint[] attid = new uint[7];
    public uint[] attvalue = new uint[7];

    public static List<ItemWing> mTemplateList = new List<ItemWing>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemWing temp = new ItemWing();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.itemId);
        uint.TryParse(rowData[colIdx++], out temp.level);
        temp.icon = rowData[colIdx++];
        // All seven ids are read before all seven values, so attid[i] pairs with attvalue[i] by
        // index only.
        for (int i = 0; i < temp.attid.Length; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.attid[i]);
        }
        for (int i = 0; i < temp.attvalue.Length; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.attvalue[i]);
        }
        mTemplateList.Add(temp);
    }

    public static string GetTableName()
    {
        return "item_wing";
    }

    public const uint ITEM_WING_ATT_COUNT = 7;
    // Strengthen levels where the wing turns purple, orange and red.
    public const uint PURPLE_LEVEL = 10;
    public const uint ORIENGE_LEVEL = 20;
    public const uint RED_LEVEL = 30;

    /// <summary>
    /// A linear scan that returns the first row whose item id and level both match, or null if none
    /// does. With duplicate rows, the earliest one wins.
    /// </summary>
    public static ItemWing GetWing(uint itemId, uint level)
    {
        for (int i = 0; i < mTemplateList.Count; ++i)
        {
            if (mTemplateList[i].itemId == itemId && mTemplateList[i].level == level)
            {
                return mTemplateList[i];
            }
        }
        return null;
    }
}
