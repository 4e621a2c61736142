/*
 * Loads weapon_decorate rows into a static dictionary keyed by id. Cells are read by position, so
 * the column order of the table must match the order of the parse calls below. Every numeric cell
 * that fails to parse leaves its field at 0.
 */
using System.Collections.Generic;
using CSVHelper;

public class WeaponDecorate
{
    public uint id;
    public uint nameId;
    public uint desId;
    public string iconName;
    public uint weaponColor;
    public uint resource;
    public uint roleClass;
    public uint needItemid;
    public uint needItemNum1;
    public uint needItemNum2;
    public uint needItemNum3;
    public uint unlockNeedType;
    public uint sfx1Need;
    public uint sfx2Need;

    public static Dictionary<uint, WeaponDecorate> mTemplateList = new Dictionary<uint, WeaponDecorate>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        // Only a wholly empty row is skipped.
        if (rowData.Length == 0)
        {
            return;
        }

        WeaponDecorate temp = new WeaponDecorate();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.nameId);
        uint.TryParse(rowData[colIdx++], out temp.desId);
        // The icon name is the only column kept as raw text; every other cell is parsed as a uint.
        temp.iconName = rowData[colIdx++];
        uint.TryParse(rowData[colIdx++], out temp.weaponColor);
        uint.TryParse(rowData[colIdx++], out temp.resource);
        uint.TryParse(rowData[colIdx++], out temp.roleClass);
        uint.TryParse(rowData[colIdx++], out temp.needItemid);
        uint.TryParse(rowData[colIdx++], out temp.needItemNum1);
        uint.TryParse(rowData[colIdx++], out temp.needItemNum2);
        uint.TryParse(rowData[colIdx++], out temp.needItemNum3);
        uint.TryParse(rowData[colIdx++], out temp.unlockNeedType);
        uint.TryParse(rowData[colIdx++], out temp.sfx1Need);
        uint.TryParse(rowData[colIdx++], out temp.sfx2Need);
        // A repeated id replaces the earlier row.
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "weapon_decorate";
    }
}
