/*
 * Loads arena rank rewards into a list in file order, each with a score threshold, up to four item
 * rewards, money and experience. A list rather than a map keeps every row, including repeated ids,
 * so finding one means scanning. Records derive from UIItemData so a form can list them.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class ArenaReward : UIItemData
{
    public uint id;
    public uint type;
    public uint needScore;
    public uint[] itemid = new uint[4];
    public uint[] itemcount = new uint[4];
    public uint moneytype;
    public uint money;
    public uint exp;

    public static List<ArenaReward> mTemplateList = new List<ArenaReward>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ArenaReward temp = new ArenaReward();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.type);
        uint.TryParse(rowData[colIdx++], out temp.needScore);
        // Reads all four item ids, then all four counts, for fourteen columns per row. The loop
        // bounds come from the array lengths, so resizing the arrays shifts every later column.
        for (int i = 0; i < temp.itemid.Length; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.itemid[i]);
        }
        for (int i = 0; i < temp.itemcount.Length; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.itemcount[i]);
        }
        uint.TryParse(rowData[colIdx++], out temp.moneytype);
        uint.TryParse(rowData[colIdx++], out temp.money);
        uint.TryParse(rowData[colIdx++], out temp.exp);
        mTemplateList.Add(temp);
    }

    public static string GetTableName()
    {
        return "arena_reward";
    }

    // Score range text of a rank row; set by the form that lists it.
    public string needScoreStr;
}
