/*
 * Loads the item_prototype table into a static dictionary keyed by item id, and files medicines
 * and blood tonics into two more dictionaries as each row arrives. GetEntry returns the row for an
 * id, or null. The nested enums give names to page filters, item classes and subclasses,
 * qualities, bind states and equipment positions.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class ItemPrototype : UIItemData
{
    public uint itemId;
    public uint nameId;
    public uint type;
    public uint subType;
    public uint quality;
    public uint level;
    public uint levelLimit;
    public uint heroTypeLimit;
    public uint iconId;
    public uint iconGrayId;
    public uint appearance;
    public uint baseDesc;
    public uint useDesc;
    /// <summary>
    /// Raw text, not parsed; ItemGuideView splits it on '|' into ItemGuide ids.
    /// </summary>
    public string getDesc;
    public uint spellId;
    public uint usable;
    public uint canmutiluse;
    public uint sale;
    public uint sellPrice;
    public uint minAuctionPrice;
    public uint miscvalue;
    public uint duration;
    public uint feedExp;
    public uint makeGuidId;

    public static Dictionary<uint, ItemPrototype> mTemplateList = new Dictionary<uint, ItemPrototype>();

    /// <summary>
    /// Reads 24 columns in field order, with the fourteenth, getDesc, kept as text. Other cells
    /// that fail to parse stay 0, and a repeated item id replaces the earlier row.
    /// </summary>
    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemPrototype temp = new ItemPrototype();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.itemId);
        uint.TryParse(rowData[colIdx++], out temp.nameId);
        uint.TryParse(rowData[colIdx++], out temp.type);
        uint.TryParse(rowData[colIdx++], out temp.subType);
        uint.TryParse(rowData[colIdx++], out temp.quality);
        uint.TryParse(rowData[colIdx++], out temp.level);
        uint.TryParse(rowData[colIdx++], out temp.levelLimit);
        uint.TryParse(rowData[colIdx++], out temp.heroTypeLimit);
        uint.TryParse(rowData[colIdx++], out temp.iconId);
        uint.TryParse(rowData[colIdx++], out temp.iconGrayId);
        uint.TryParse(rowData[colIdx++], out temp.appearance);
        uint.TryParse(rowData[colIdx++], out temp.baseDesc);
        uint.TryParse(rowData[colIdx++], out temp.useDesc);
        temp.getDesc = rowData[colIdx++];
        uint.TryParse(rowData[colIdx++], out temp.spellId);
        uint.TryParse(rowData[colIdx++], out temp.usable);
        uint.TryParse(rowData[colIdx++], out temp.canmutiluse);
        uint.TryParse(rowData[colIdx++], out temp.sale);
        uint.TryParse(rowData[colIdx++], out temp.sellPrice);
        uint.TryParse(rowData[colIdx++], out temp.minAuctionPrice);
        uint.TryParse(rowData[colIdx++], out temp.miscvalue);
        uint.TryParse(rowData[colIdx++], out temp.duration);
        uint.TryParse(rowData[colIdx++], out temp.feedExp);
        uint.TryParse(rowData[colIdx++], out temp.makeGuidId);
        mTemplateList[temp.itemId] = temp;
        // Medicines (type 14) and blood tonics (type 11, subType 7) also get their own pools.
        if (temp.type == 14)
        {
            mTemplateMedicineDic[temp.itemId] = temp;
        }
        else if (temp.type == 11 && temp.subType == 7)
        {
            mTemplateBloodDic[temp.itemId] = temp;
        }
    }

    public static string GetTableName()
    {
        return "item_prototype";
    }

    /// <summary>
    /// These pools are filled only inside CreateFromCsvRow. Static field initializers all run
    /// before the first static method call, so they exist even though they are declared below it.
    /// </summary>
    public static Dictionary<uint, ItemPrototype> mTemplateMedicineDic = new Dictionary<uint, ItemPrototype>();
    public static Dictionary<uint, ItemPrototype> mTemplateBloodDic = new Dictionary<uint, ItemPrototype>();

    /// <summary>
    /// TryGetValue leaves proto null when the id is missing, so callers get null rather than an
    /// exception.
    /// </summary>
    public static ItemPrototype GetEntry(uint itemId)
    {
        ItemPrototype proto;
        mTemplateList.TryGetValue(itemId, out proto);
        return proto;
    }

    public enum PageClass
    {
        e_PageAll = 0,
        e_PageEquip = 1,
        e_PageItem = 2,
        e_PageOther = 3,
    }

    // The item type numbers the code tests: 11 equipment (EquipSoulUnLockForm), 13 materials (gems 13/3,
    // blueprints 13/4, gang donations), 19 fashion (between 18 and 21 in Item.GetItemType), 30 the pocket
    // studio with the egg and soul subtypes 99 and 100 (PetHatchBagView). The code gives no number for
    // the other three, so they keep their own.
    public enum _CLASS
    {
        C_EQUIP = 11,
        C_FASHION = 19,
        C_MATERIAL = 13,
        C_CALLGEM = 4,
        C_MAKEMATERIAL = 5,
        C_SPECIALMAKEMATERIAL = 6,
        C_POCKETSTUDIO = 30,
    }

    /// <summary>
    /// SC_BADGE1 and SC_WING both equal 10, so a switch cannot list both. No subtype in this enum
    /// uses 13.
    /// </summary>
    public enum _SUB_CLASS
    {
        SC_NECKLACE = 0,
        SC_HAT = 1,
        SC_WEAPON = 2,
        SC_CLOTHES = 3,
        SC_RING = 4,
        SC_SHOE = 5,
        SC_SUPPLY_ITEM = 6,
        SC_FASHION_HAIR = 7,
        SC_FASHION_BODY = 8,
        SC_FASHION_HEADWEAR = 9,
        SC_BADGE1 = 10,
        SC_BADGE2 = 11,
        SC_BADGE3 = 12,
        // A wing is subtype 10, as GameTipItem (ItemDef.ITEM_SUBTYPE.WING), GachaAwardItemSlot and
        // EquipStrengthForm read it; it is worn in equipment slot 13.
        SC_WING = 10,
        SC_MOUNT = 14,
        SC_STONE = 15,
        SC_DYE = 16,
        SC_QICAI = 17,
        SC_EGG_MATERIAL = 18,
        SC_FEATHER = 19,
        SC_BLUEPRINT_GEM = 20,
        SC_GANG_DONATE_ITEM_STONE = 21,
        SC_GANG_DONATE_ITEM_TIMBER = 22,
        SC_GANG_DONATE_ITEM_BRICK = 23,
        SC_GANG_DONATE_ITEM_IRON = 24,
        SC_GANG_DONATE_ITEM_DINAS = 25,
        SC_JICHUXINGMOOU = 26,
        SC_MOOUFANGSHENGMA = 27,
        SC_MOOUSOUSUOZHE = 28,
        SC_SHIXIANGGUI = 29,
        SC_SHIXIANGBIANFU = 30,
        SC_SANTOUQUAN = 31,
        SC_YEZHU = 32,
        SC_NIMO = 33,
        SC_KAAO = 34,
        SC_LUTE = 35,
        SC_MAMI = 36,
        SC_LUOAI = 37,
        SC_LUOEN = 38,
        SC_LUOLUN = 39,
        SC_LUOWEN = 40,
        SC_LUOYE = 41,
        SC_JUSHI = 42,
        SC_MEIZEER = 43,
        SC_OUTINUSI = 44,
        SC_DAODANGUI = 45,
        SC_DIXIMOLONG = 46,
        SC_DIXIXIELONG = 47,
        SC_XIELONGKUANGREZHE = 48,
        SC_XIELONGNVWANG = 49,
        SC_LIELONGBUDAOSHI = 50,
        SC_LIELONGSONGZHOUSHI = 51,
        SC_LIELONGYOUXIA = 52,
        SC_KAIJIADUJIAOXIAN = 53,
        SC_LINGHUNSHOUGEZHE = 54,
        SC_MOHUASHIJIU = 55,
        SC_MOHUAZHIZHU = 56,
        SC_YINJINGKUANGXIZHE = 57,
        SC_YINJINGYOULIEZHE = 58,
        SC_YOUMEIYOUMUZHE = 59,
        SC_ZIPAOJISI = 60,
        SC_GANGDIJINGCHUISHOU = 61,
        SC_GANGDIJINGFASHI = 62,
        SC_GANGDIJINGSHASHOU = 63,
    }

    /// <summary>
    /// Values run 0 to 8 in the listed order, with IQ_UNDEF at 0 and IQ_GRAY last at 8.
    /// </summary>
    public enum ITEM_QUALITY
    {
        IQ_UNDEF = 0,
        IQ_WHITE = 1,
        IQ_GREEN = 2,
        IQ_BLUE = 3,
        IQ_PURPLE = 4,
        IQ_LORANGE = 5,
        IQ_MORANGE = 6,
        IQ_HORANGE = 7,
        IQ_GRAY = 8,
    }

    /// <summary>
    /// These numbers differ from _CLASS: fashion is 2 here but C_FASHION is 19, while IT_BADGE_GEM
    /// shares 30 with C_POCKETSTUDIO.
    /// </summary>
    public enum ITEM_TYPE
    {
        IT_FASHION_EQUIP = 2,
        IT_BADGE_GEM = 30,
    }

    /// <summary>
    /// Bind states run 0 to 4, and IBT_NONE at 0 is the value a new variable of this type holds.
    /// </summary>
    public enum ITEM_BIND_TYPE
    {
        IBT_NONE = 0,
        IBT_PICKUP = 1,
        IBT_EQUIP = 2,
        IBT_BOUND = 3,
        IBT_NONEATALL = 4,
    }

    /// <summary>
    /// Six positions numbered 0 to 5. Rings and bracelets each take two, as RING1 and RING2 and as
    /// BRACELET1 and BRACELET2.
    /// </summary>
    public enum EQUIP_TYPE
    {
        HEAD = 0,
        SHIELD = 1,
        RING1 = 2,
        RING2 = 3,
        BRACELET1 = 4,
        BRACELET2 = 5,
    }
}
