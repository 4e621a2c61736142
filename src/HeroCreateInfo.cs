/*
 * Parses the hero_create_info table, one HeroCreateInfo per row, into mTemplateList keyed by
 * index.
 */
using System.Collections.Generic;
using ZalleVik;

// One playable class as the create and change-class screens show it, keyed by its class bit
// (PlayerClass).
public class HeroCreateInfo : UIItemData
{
    /// <summary>
    /// Key of mTemplateList. CreateFromCsvRow stores each template under this value.
    /// </summary>
    public uint index;
    public uint nameid;
    public string name = string.Empty;
    public uint des;
    public uint damage;
    public uint distance;
    public uint survival;
    public uint body;
    public uint hair;
    public uint weapon;
    public uint defSpellId;
    public uint conditions;

    public static Dictionary<uint, HeroCreateInfo> mTemplateList = new Dictionary<uint, HeroCreateInfo>();

    /// <summary>
    /// Reads twelve cells in fixed column order. A cell that fails to parse leaves its field 0, and
    /// a row with fewer cells throws IndexOutOfRangeException. Empty rows are skipped, and a
    /// repeated index replaces the earlier template.
    /// </summary>
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] row = csvRow.ToArray();
        if (row.Length == 0)
        {
            return;
        }

        HeroCreateInfo template = new HeroCreateInfo();
        int index = 0;
        uint.TryParse(row[index++], out template.index);
        uint.TryParse(row[index++], out template.nameid);
        // The name cell is copied as written, without parsing.
        template.name = row[index++];
        uint.TryParse(row[index++], out template.des);
        uint.TryParse(row[index++], out template.damage);
        uint.TryParse(row[index++], out template.distance);
        uint.TryParse(row[index++], out template.survival);
        uint.TryParse(row[index++], out template.body);
        uint.TryParse(row[index++], out template.hair);
        uint.TryParse(row[index++], out template.weapon);
        uint.TryParse(row[index++], out template.defSpellId);
        uint.TryParse(row[index++], out template.conditions);
        mTemplateList[template.index] = template;
    }

    public static string GetTableName()
    {
        return "hero_create_info";
    }
}
