/*
 * Loads vip_benefit rows, each pairing an id with a needrmb amount, into a static dictionary keyed
 * by id.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

// VIP level row keyed by the level: the recharge total that reaches it.
public class VipBenefitDef : UIItemData
{
    public uint id;
    public uint needrmb;

    public static Dictionary<uint, VipBenefitDef> mTemplateList = new Dictionary<uint, VipBenefitDef>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        // Only a wholly empty row is skipped.
        if (rowData.Length == 0)
        {
            return;
        }

        VipBenefitDef temp = new VipBenefitDef();
        int colIdx = 0;
        // A cell that fails to parse leaves its field at 0, and a repeated id replaces the earlier
        // row.
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.needrmb);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "vip_benefit";
    }

    // The highest level in the table.
    public static uint GetMaxVipLevel()
    {
        // An empty table gives 0.
        uint max = 0;
        foreach (uint level in mTemplateList.Keys)
        {
            if (level > max)
            {
                max = level;
            }
        }
        return max;
    }
}
