/*
 * Loads wing upgrade records from CSV rows into a static dictionary keyed by id. Each record has
 * seven feather item slots and seven matching counts.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

// 表Wing_Prototype对应数据结构
public class WingPrototype : UIItemData
{
    /// <summary>
    /// Sets the length of both feather arrays and how many columns each feather block reads.
    /// </summary>
    public const uint WING_FEATHER_COUNT_ALL = 7;

    public uint id;
    public uint nextid;
    public uint name;
    public uint requireClass;
    public uint requireCultivateRealm;
    public uint consumemoneytype;
    public uint consumemoneycount;
    public uint comsumeitemid;
    public uint comsumeitemcount;
    public uint shield;
    public uint recoverspeed;
    /// <summary>
    /// Declared before the feather arrays but read after them in the columns.
    /// </summary>
    public uint appearance;
    public uint initwing;
    public uint level;
    public uint[] featheritemid = new uint[WING_FEATHER_COUNT_ALL];
    public uint[] feathercount = new uint[WING_FEATHER_COUNT_ALL];

    /// <summary>
    /// Reads 11 scalar columns, then all 7 feather item ids, then all 7 counts as separate blocks
    /// rather than id/count pairs, then appearance, initwing and level, 28 columns in all.
    /// featheritemid[i] therefore pairs with feathercount[i] only by matching index.
    /// </summary>
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] arrStr = csvRow.ToArray();
        if (arrStr.Length == 0) return;

        WingPrototype info = new WingPrototype();
        int index = 0;
        uint.TryParse(arrStr[index++], out info.id);
        uint.TryParse(arrStr[index++], out info.nextid);
        uint.TryParse(arrStr[index++], out info.name);
        uint.TryParse(arrStr[index++], out info.requireClass);
        uint.TryParse(arrStr[index++], out info.requireCultivateRealm);
        uint.TryParse(arrStr[index++], out info.consumemoneytype);
        uint.TryParse(arrStr[index++], out info.consumemoneycount);
        uint.TryParse(arrStr[index++], out info.comsumeitemid);
        uint.TryParse(arrStr[index++], out info.comsumeitemcount);
        uint.TryParse(arrStr[index++], out info.shield);
        uint.TryParse(arrStr[index++], out info.recoverspeed);
        for (int i = 0; i < WingPrototype.WING_FEATHER_COUNT_ALL; i++)
        {
            uint.TryParse(arrStr[index++], out info.featheritemid[i]);
        }
        for (int i = 0; i < WingPrototype.WING_FEATHER_COUNT_ALL; i++)
        {
            uint.TryParse(arrStr[index++], out info.feathercount[i]);
        }
        uint.TryParse(arrStr[index++], out info.appearance);
        uint.TryParse(arrStr[index++], out info.initwing);
        uint.TryParse(arrStr[index++], out info.level);

        // A later row with the same id replaces the earlier one.
        WingPrototype.mTemplateList[info.id] = info;
    }

    public static string GetTableName(){return "wing_prototype";}

    public static Dictionary<uint, WingPrototype> mTemplateList = new Dictionary<uint, WingPrototype>();
}
