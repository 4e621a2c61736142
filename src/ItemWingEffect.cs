/*
 * Loads item_wing_effect rows into a map keyed by id. Each row holds two effect strings, sfx and
 * nosfx, taken from the CSV cells.
 */
using System.Collections.Generic;
using CSVHelper;

public class ItemWingEffect
{
    public uint id;
    public string sfx;
    public string nosfx;

    public static Dictionary<uint, ItemWingEffect> mTemplateList = new Dictionary<uint, ItemWingEffect>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemWingEffect temp = new ItemWingEffect();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        // Both text cells are stored as they are, with no parsing. A repeated id keeps only the
        // last row.
        temp.sfx = rowData[colIdx++];
        temp.nosfx = rowData[colIdx++];
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "item_wing_effect";
    }
}
