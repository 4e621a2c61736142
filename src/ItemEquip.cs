/*
 * Loads equipment rows from the item_equip table into a static dictionary keyed by item id, with a
 * GetEntry lookup that returns null for unknown ids. Each row carries its part, a strengthen level
 * limit, five attribute pairs, and the split and wash fields. The nested enum names equipment
 * slots, and the constant sets a gem count.
 */
using System.Collections.Generic;
using CSVHelper;

public class ItemEquip
{
    public uint itemId;
    public uint part;
    public uint strengthenLevelLimit;
    public AttrPair[] attr = new AttrPair[5];
    public uint qualityattgroupid;
    public uint soulactivegroupid;
    public uint needSoulActiveItem;
    public uint splititemid;
    public uint splititemnummin;
    public uint splititemnummax;
    public uint splitmoneynummin;
    public uint splitmoneynummax;
    public uint qualityattwashconsumeid;
    public uint qualityattwashconsumenum;
    public uint qualityattwashconsumemoney;

    public static Dictionary<uint, ItemEquip> mTemplateList = new Dictionary<uint, ItemEquip>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemEquip temp = new ItemEquip();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.itemId);
        uint.TryParse(rowData[colIdx++], out temp.part);
        uint.TryParse(rowData[colIdx++], out temp.strengthenLevelLimit);
        // Each pair takes two adjacent columns, id then value, so the five pairs span columns 3 to
        // 12. A fresh AttrPair is made per slot because the array starts filled with nulls.
        for (int i = 0; i < temp.attr.Length; ++i)
        {
            temp.attr[i] = new AttrPair();
            uint.TryParse(rowData[colIdx++], out temp.attr[i].id);
            uint.TryParse(rowData[colIdx++], out temp.attr[i].value);
        }
        // The eleven single values follow, making 24 columns in all. Empty rows are skipped and
        // bad cells stay 0.
        uint.TryParse(rowData[colIdx++], out temp.qualityattgroupid);
        uint.TryParse(rowData[colIdx++], out temp.soulactivegroupid);
        uint.TryParse(rowData[colIdx++], out temp.needSoulActiveItem);
        uint.TryParse(rowData[colIdx++], out temp.splititemid);
        uint.TryParse(rowData[colIdx++], out temp.splititemnummin);
        uint.TryParse(rowData[colIdx++], out temp.splititemnummax);
        uint.TryParse(rowData[colIdx++], out temp.splitmoneynummin);
        uint.TryParse(rowData[colIdx++], out temp.splitmoneynummax);
        uint.TryParse(rowData[colIdx++], out temp.qualityattwashconsumeid);
        uint.TryParse(rowData[colIdx++], out temp.qualityattwashconsumenum);
        uint.TryParse(rowData[colIdx++], out temp.qualityattwashconsumemoney);
        mTemplateList[temp.itemId] = temp;
    }

    public static string GetTableName()
    {
        return "item_equip";
    }

    public const int EQUIP_MAX_GEM_COUNT = 4;

    public static ItemEquip GetEntry(uint itemId)
    {
        ItemEquip equip;
        mTemplateList.TryGetValue(itemId, out equip);
        return equip;
    }

    public class AttrPair
    {
        public uint id;
        public uint value;
    }

    /// <summary>
    /// Aliases share numbers: EP_HELMET is EP_HAT, EP_ARMOR is EP_CLOTHES and EP_BOOT is EP_SHOES,
    /// so a switch can list only one name of each pair. EP_ALL at 100 lies outside the 0 to 17 slot
    /// range.
    /// </summary>
    public enum EQUIP_PART
    {
        EP_NECKLACE = 0,
        EP_HAT = 1,
        EP_HELMET = EP_HAT,
        EP_WEAPON = 2,
        EP_CLOTHES = 3,
        EP_ARMOR = EP_CLOTHES,
        EP_RING = 4,
        EP_SHOES = 5,
        EP_BOOT = EP_SHOES,
        EP_TALISMAN = 6,
        EP_SUPPLY = 7,
        EP_FASHION = 8,
        EP_MOUNT = 9,
        EP_TALENT = 10,
        EP_HAIR = 11,
        EP_BODY = 12,
        EP_WING = 13,
        EP_FASHIONWEAPON = 14,
        EP_BADGE1 = 15,
        EP_BADGE2 = 16,
        EP_BADGE3 = 17,
        EP_ALL = 100,
    }
}
