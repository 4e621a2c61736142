/*
 * Parses herocreateinfo_spelldes rows into a list of index and desIndex pairs.
 */
using System.Collections.Generic;
using CSVHelper;

public class HeroCreateInfo_spellDes
{
    public uint index;
    public uint desIndex;

    public static List<HeroCreateInfo_spellDes> mTemplateList = new List<HeroCreateInfo_spellDes>();

    /// <summary>
    /// Appends each non-empty row in file order, so repeated indexes are all kept. Unparsable cells
    /// read as 0, and a one-cell row throws.
    /// </summary>
    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        HeroCreateInfo_spellDes temp = new HeroCreateInfo_spellDes();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.index);
        uint.TryParse(rowData[colIdx++], out temp.desIndex);
        mTemplateList.Add(temp);
    }

    public static string GetTableName()
    {
        return "herocreateinfo_spelldes";
    }
}
