using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class VipBenefitDef : UIItemData
{
    public uint id;

    public static Dictionary<uint, VipBenefitDef> mTemplateList = new Dictionary<uint, VipBenefitDef>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        VipBenefitDef temp = new VipBenefitDef();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "vip_benefit_def";
    }
}
