/*
 * Loads the mine_prototype table into mTemplateList, one entry per row keyed by its first column;
 * rows with no columns are skipped.
 */
using System.Collections.Generic;
using CSVHelper;

public class MinePrototype
{
    public uint id;
    public uint nameId;
    public uint mineType;

    public static Dictionary<uint, MinePrototype> mTemplateList = new Dictionary<uint, MinePrototype>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        MinePrototype temp = new MinePrototype();
        int colIdx = 0;
        // Columns are read in order: id, nameId, mineType. A column that fails to parse stays 0,
        // and a repeated id replaces the earlier row.
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.nameId);
        uint.TryParse(rowData[colIdx++], out temp.mineType);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "mine_prototype";
    }
}
