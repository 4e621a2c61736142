/*
 * Loads vendors and their sale entries from two tables into private static lists, one entry per
 * row in file order. A sale entry points at a vendor by venderId and names the item sold, plus the
 * item and count needed to buy it; nothing here checks that the vendor exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreatureVender
{
    /// <summary>
    /// Expects four cells: id, vendor name id, raw vendor name and buy currency id.
    /// </summary>
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] s = csvRow.ToArray();
        if (s.Length == 0) return;

        CreatureVender proto = new CreatureVender();

        int i = 0;

        uint.TryParse(s[i++], out proto.id);
        uint.TryParse(s[i++], out proto.venderNameId);
        proto.strVenderName = s[i++];        
        uint.TryParse(s[i++], out proto.buyCurrencyId);

        mTemplateList.Add(proto);
    }

    public static string GetTableName()
    {
        return "creaturevender";
    }

    public uint id;
    public uint venderNameId;
    public string strVenderName;
    public uint buyCurrencyId;

    #region Static Field
    private static List<CreatureVender> mTemplateList = new List<CreatureVender>();
    #endregion
}

public class CreatureVenderItem
{
    /// <summary>
    /// Expects five unsigned integer cells; a cell that fails to parse leaves its field at 0 rather
    /// than rejecting the row.
    /// </summary>
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] s = csvRow.ToArray();
        if (s.Length == 0) return;

        CreatureVenderItem proto = new CreatureVenderItem();

        int i = 0;

        uint.TryParse(s[i++], out proto.id);
        uint.TryParse(s[i++], out proto.venderId);
        uint.TryParse(s[i++], out proto.sellItemId);
        uint.TryParse(s[i++], out proto.needItemId);
        uint.TryParse(s[i++], out proto.needNum);

        mTemplateList.Add(proto);
    }

    public static string GetTableName()
    {
        return "creaturevenderitem";
    }

    public uint id;
    public uint venderId;
    public uint sellItemId;
    public uint needItemId;
    public uint needNum;

    #region Static Field
    private static List<CreatureVenderItem> mTemplateList = new List<CreatureVenderItem>();
    #endregion
}
