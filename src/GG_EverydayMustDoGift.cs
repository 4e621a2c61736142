/*
 * Loads the gg_everydaymustdogift table into GG_EverydayMustDoGift records keyed by doGiftid,
 * reading seven numeric cells in order, and derives MaxPoint from the loaded records.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

/// <summary>
/// 每日任务宝箱数据
/// </summary>
public class GG_EverydayMustDoGift:UIItemData
{
    public uint doGiftid;
    public uint needpoint;
    public uint itemid;
    public uint itemcount;
    public uint money;
    public uint moneytype;
    public uint funcId;

    /// <summary>
    /// 每日任务宝箱池
    /// </summary>
    public static Dictionary<uint, GG_EverydayMustDoGift> mTemplateList = new Dictionary<uint, GG_EverydayMustDoGift>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        GG_EverydayMustDoGift temp = new GG_EverydayMustDoGift();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.doGiftid);
        uint.TryParse(rowData[colIdx++], out temp.needpoint);
        uint.TryParse(rowData[colIdx++], out temp.itemid);
        uint.TryParse(rowData[colIdx++], out temp.itemcount);
        uint.TryParse(rowData[colIdx++], out temp.money);
        uint.TryParse(rowData[colIdx++], out temp.moneytype);
        uint.TryParse(rowData[colIdx++], out temp.funcId);

        // A repeated doGiftid replaces the earlier row.
        mTemplateList[temp.doGiftid] = temp;
    }

    public static string GetTableName()
    {
        return "gg_everydaymustdogift";
    }

    /// <summary>
    /// 达到最大掐分
    /// </summary>
    public static uint MaxPoint
    {
        // Collects the entries whose funcId is 0, in the dictionary's enumeration order, and
        // returns the needpoint of the last one collected. This is the largest needpoint only if
        // those rows are met in rising needpoint order. An empty table, or one where every funcId
        // is nonzero, gives 0.
        get
        {
            List<GG_EverydayMustDoGift> list = new List<GG_EverydayMustDoGift>();
            foreach (var item in mTemplateList)
            {
                if (item.Value.funcId!=0)
                {
                    continue;
                }
                list.Add(item.Value);
            }
            if (list.Count>0)
            {
                return list[list.Count - 1].needpoint;
            }
            return 0;
        }
    }
}
