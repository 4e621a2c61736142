/*
 * Loads the item_equip_wash_interval table into a static dictionary keyed by id, each row holding
 * a minrate, a maxrate and a washtype.
 */
using System.Collections.Generic;
using CSVHelper;

public class ItemEquipWashInterval
{
    public uint id;
    public uint minrate;
    public uint maxrate;
    public uint washtype;

    public static Dictionary<uint, ItemEquipWashInterval> mTemplateList = new Dictionary<uint, ItemEquipWashInterval>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemEquipWashInterval temp = new ItemEquipWashInterval();
        int colIdx = 0;
        // Reads four columns in order: id, minrate, maxrate, washtype. An empty row is skipped and
        // a cell that fails to parse stays 0.
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.minrate);
        uint.TryParse(rowData[colIdx++], out temp.maxrate);
        uint.TryParse(rowData[colIdx++], out temp.washtype);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "item_equip_wash_interval";
    }
}
