/*
 * Loads the equip_strengthen_activate table keyed by level; each row holds four attribute ids,
 * four attribute values and five ratios.
 */
using System.Collections.Generic;
using CSVHelper;

public class EquipStrengthenActivate
{
    public int level;
    public uint[] attid = new uint[4];
    public uint[] attvalue = new uint[4];
    public uint[] ratio = new uint[5];

    public static Dictionary<int, EquipStrengthenActivate> mTemplateList = new Dictionary<int, EquipStrengthenActivate>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        EquipStrengthenActivate temp = new EquipStrengthenActivate();
        // Reads 14 columns in order: level at 0, attribute ids at 1 to 4, values at 5 to 8 and
        // ratios at 9 to 13. A shorter row throws, and a repeated level overwrites the earlier
        // row.
        int colIdx = 0;
        int.TryParse(rowData[colIdx++], out temp.level);
        for (int i = 0; i < temp.attid.Length; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.attid[i]);
        }
        for (int i = 0; i < temp.attvalue.Length; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.attvalue[i]);
        }
        for (int i = 0; i < temp.ratio.Length; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.ratio[i]);
        }
        mTemplateList[temp.level] = temp;
    }

    public static string GetTableName()
    {
        return "equip_strengthen_activate";
    }
}
