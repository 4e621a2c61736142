/*
 * Loads the item_strength_config table. Each CSV row becomes one ItemStrengthConfig, whose ten
 * unsigned columns are read in a fixed order, and the result is stored in the static map under its
 * level.
 */
using System.Collections.Generic;
using CSVHelper;

public class ItemStrengthConfig
{
    public uint level;
    public uint needSliver;
    public uint needItemId;
    public uint needItemCount;
    public uint growthRate;
    public uint needTime;
    public uint inheriteNeedNum;
    public uint returnSliver;
    public uint returnItemId;
    public uint returnItemCount;

    /// <summary>
    /// Keyed by level, not by an id column. A later row with the same level replaces the earlier
    /// one.
    /// </summary>
    public static Dictionary<uint, ItemStrengthConfig> mTemplateList = new Dictionary<uint, ItemStrengthConfig>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemStrengthConfig temp = new ItemStrengthConfig();
        // Columns are read in declaration order. A non-empty row with fewer than ten cells throws
        // IndexOutOfRangeException. A cell that fails to parse, such as "-1" or a blank, leaves
        // its field at 0.
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.level);
        uint.TryParse(rowData[colIdx++], out temp.needSliver);
        uint.TryParse(rowData[colIdx++], out temp.needItemId);
        uint.TryParse(rowData[colIdx++], out temp.needItemCount);
        uint.TryParse(rowData[colIdx++], out temp.growthRate);
        uint.TryParse(rowData[colIdx++], out temp.needTime);
        uint.TryParse(rowData[colIdx++], out temp.inheriteNeedNum);
        uint.TryParse(rowData[colIdx++], out temp.returnSliver);
        uint.TryParse(rowData[colIdx++], out temp.returnItemId);
        uint.TryParse(rowData[colIdx++], out temp.returnItemCount);
        mTemplateList[temp.level] = temp;
    }

    public static string GetTableName()
    {
        return "item_strength_config";
    }
}
