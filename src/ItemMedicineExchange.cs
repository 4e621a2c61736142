/*
 * Loads the item_medicine_exchange table into a static dictionary keyed by id, reading only its
 * first column as that id. Empty rows are skipped and repeats keep the last row.
 */
using System.Collections.Generic;
using CSVHelper;

public class ItemMedicineExchange
{
    public uint id;

    public static Dictionary<uint, ItemMedicineExchange> mTemplateList = new Dictionary<uint, ItemMedicineExchange>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemMedicineExchange temp = new ItemMedicineExchange();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "item_medicine_exchange";
    }
}
