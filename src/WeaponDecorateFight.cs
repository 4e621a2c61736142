/*
 * Loads weapon_decorate_fight rows into a static list, so rows keep their table order and rows
 * with the same id are all kept. Each row holds a weapon id, an sfx value and three parallel
 * five-slot attribute arrays.
 */
using System.Collections.Generic;
using CSVHelper;

public class WeaponDecorateFight
{
    public uint id;
    public uint weaponid;
    public uint sfx;
    public uint[] atrtype = new uint[5];
    public uint[] atrValue = new uint[5];
    public uint[] atrPercent = new uint[5];

    public static List<WeaponDecorateFight> mTemplateList = new List<WeaponDecorateFight>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        WeaponDecorateFight temp = new WeaponDecorateFight();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.weaponid);
        uint.TryParse(rowData[colIdx++], out temp.sfx);
        // The arrays are stored in blocks: five types, then five values, then five percents. Slot
        // i of each array is therefore in columns 3+i, 8+i and 13+i, and a full row has 18
        // columns.
        for (int i = 0; i < temp.atrtype.Length; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.atrtype[i]);
        }
        for (int i = 0; i < temp.atrValue.Length; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.atrValue[i]);
        }
        for (int i = 0; i < temp.atrPercent.Length; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.atrPercent[i]);
        }
        mTemplateList.Add(temp);
    }

    public static string GetTableName()
    {
        return "weapon_decorate_fight";
    }
}
