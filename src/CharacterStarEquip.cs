/*
 * Loads the "character_star" table into a static dictionary keyed by the id in column 0, with one
 * object per row. CreateFromCsvRow is called once for each row and copies columns into the public
 * uint fields in a fixed order, skipping two gaps. A later row with the same id replaces the
 * earlier one. GetTableName returns the table name as a plain string.
 */
using System.Collections.Generic;
using ZalleVik;


public class CharacterStarEquip
{
    /// <summary>
    /// Filled only by CreateFromCsvRow and keyed by id.
    /// </summary>
    public static Dictionary<uint, CharacterStarEquip> mTemplateList = new Dictionary<uint, CharacterStarEquip>();

    public uint id;
    public uint nameid;
    public uint costitemid;
    public uint costitemcount;
    public uint costmoneytype;
    public uint costmoneycount;
    public uint washitemcount;
    public uint washmoney;
    public uint maxStrengthLv;
    public uint minpercent;
    public uint maxpercent;
    public uint needpercent;
    public uint demonscore;
    public uint fighting;
    public uint lvlimit;
    public uint attrtype1;
    public uint attrvalue1;
    public uint attrtype2;
    public uint attrvalue2;

    public CharacterStarEquip()
    {

    }

    public static string GetTableName()
    {
        return "character_star";
    }

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] row = csvRow.ToArray();

        // An empty row adds no entry, so blank lines are ignored.
        if (row.Length == 0) return;

        CharacterStarEquip template = new CharacterStarEquip();

        // Columns are read by position, and a cell that fails uint parsing leaves its field at 0,
        // since TryParse writes 0 on failure.
        int index = 0;
        uint.TryParse(row[index++], out template.id);
        // Column 1 is skipped, so nameid comes from column 2.
        index++;
        uint.TryParse(row[index++], out template.nameid);
        uint.TryParse(row[index++], out template.costitemid);
        uint.TryParse(row[index++], out template.costitemcount);
        uint.TryParse(row[index++], out template.costmoneytype);
        uint.TryParse(row[index++], out template.costmoneycount);
        uint.TryParse(row[index++], out template.washitemcount);
        uint.TryParse(row[index++], out template.washmoney);
        uint.TryParse(row[index++], out template.maxStrengthLv);
        uint.TryParse(row[index++], out template.minpercent);
        uint.TryParse(row[index++], out template.maxpercent);
        uint.TryParse(row[index++], out template.needpercent);
        uint.TryParse(row[index++], out template.demonscore);
        uint.TryParse(row[index++], out template.fighting);
        // Skips columns 15 to 20 after fighting, so lvlimit comes from column 21 and attrvalue2
        // from column 25. A row needs at least 26 columns, or the indexing throws
        // IndexOutOfRangeException.
        index += 6;
        uint.TryParse(row[index++], out template.lvlimit);
        uint.TryParse(row[index++], out template.attrtype1);
        uint.TryParse(row[index++], out template.attrvalue1);
        uint.TryParse(row[index++], out template.attrtype2);
        uint.TryParse(row[index++], out template.attrvalue2);


        // The indexer assigns rather than adds, so a duplicate id overwrites the entry instead of
        // throwing.
        mTemplateList[template.id] = template;
    }
}   
