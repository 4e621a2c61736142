/*
 * Loads the item_formula table into a static list, each row naming a formula id, a type, an item
 * with its count, a probability and a generate count.
 */
using System.Collections.Generic;
using CSVHelper;

public class ItemFormula
{
    public uint id;
    public uint formulaId;
    public uint type;
    public uint itemId;
    public uint itemNum;
    public uint probability;
    public uint generateNum;

    public static List<ItemFormula> mTemplateList = new List<ItemFormula>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemFormula temp = new ItemFormula();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.formulaId);
        uint.TryParse(rowData[colIdx++], out temp.type);
        uint.TryParse(rowData[colIdx++], out temp.itemId);
        uint.TryParse(rowData[colIdx++], out temp.itemNum);
        uint.TryParse(rowData[colIdx++], out temp.probability);
        uint.TryParse(rowData[colIdx++], out temp.generateNum);
        // Appended, not keyed, so rows keep file order and repeated ids all stay. Finding the rows
        // of one formulaId means scanning the list.
        mTemplateList.Add(temp);
    }

    public static string GetTableName()
    {
        return "item_formula";
    }
}
