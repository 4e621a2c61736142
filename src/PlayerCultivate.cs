/*
 * Loads two tables: cultivation steps, each with item and money costs and six values, and realms
 * that span a range of step ids. Both loaders store rows in public dictionaries through the
 * indexer, so a repeated id overwrites the earlier row instead of throwing.
 */
using UnityEngine;
using System.Collections.Generic;


public class PlayerCultivate
{

    public static string GetTableName()
    {
        return "playercultivate";
    }

    /// <summary>
    /// Expects 15 cells: id, four cost fields, six cultivation values, then class, realm flag,
    /// required level and gang equipment count.
    /// </summary>
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] s = csvRow.ToArray();
        if (s.Length == 0) return;

        PlayerCultivate play = new PlayerCultivate();
        int i = 0;

        uint.TryParse(s[i++], out play.id);
        uint.TryParse(s[i++], out play.costitemid);
        uint.TryParse(s[i++], out play.costitemcount);
        uint.TryParse(s[i++], out play.costmoneytype);
        uint.TryParse(s[i++], out play.costmoneycount);
        for (uint j = 0; j < 6; j++)
        {
            uint.TryParse(s[i++], out play.culvalue[j]);
        }
        

        uint.TryParse(s[i++], out play.playerclass);
        // isrealm is a byte, so a value above 255 fails to parse and becomes 0.
        byte.TryParse(s[i++], out play.isrealm);
        uint.TryParse(s[i++], out play.needLevel);
        uint.TryParse(s[i++], out play.gangequipcount);
        
        mTemplateList[play.id] = play;
    }

    public static Dictionary<uint, PlayerCultivate> mTemplateList = new Dictionary<uint, PlayerCultivate>();
    public uint id;
    public uint costitemid;
    public uint costitemcount;
    public uint costmoneytype;
    public uint costmoneycount;
    public uint playerclass;
    public byte isrealm;
    public uint needLevel;
    public uint gangequipcount; // 帮派装备消耗数量

    public uint[] culvalue = new uint[6]; // 3个字段 * 2种类型
}

public class PlayerCultivateRealm
{
    /// <summary>
    /// Each value is a distinct bit, so flags combine: 5 means RUNE and STRONGE.
    /// </summary>
    public enum Open_Flag
    {
        RUNE = 1,
        STAMP = 2,
        STRONGE = 4,
        TRIAL = 8,
        FEATHER = 16
    }

    public static string GetTableName()
    {
        return "playercultivaterealm";
    }

    /// <summary>
    /// Expects six cells: id, a raw name string, name id, first and last cultivation ids, and the
    /// open-function value.
    /// </summary>
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] s = csvRow.ToArray();
        if (s.Length == 0) return;

        PlayerCultivateRealm play = new PlayerCultivateRealm();
        int i = 0;
        uint.TryParse(s[i++], out play.id);
        play.name = s[i++];
        uint.TryParse(s[i++], out play.nameid);
        uint.TryParse(s[i++], out play.begincultivateid);
        uint.TryParse(s[i++], out play.endcultivateid);
        uint.TryParse(s[i++], out play.openFunction);
        

        mTemplateList[play.id] = play;
    }

    public static Dictionary<uint, PlayerCultivateRealm> mTemplateList = new Dictionary<uint, PlayerCultivateRealm>();

    public uint id;
    public string name;
    public uint nameid;
    public uint begincultivateid;
    public uint endcultivateid;
    public uint openFunction;

}
