/*
 * Loads the gang_dine_config donation table into GangDineConfig records keyed by modelId;
 * CreateFromCsvRow reads five numeric cells per row.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

/// <summary>
/// 捐赠类型表
/// </summary>

public class GangDineConfig : UIItemData
{
    public uint modelId;//ID
    public uint needMoney;//捐赠所需金钱
    public uint rewardGangMoney;//捐赠后给公会提供的资金
    public uint rewardContribute;//捐赠后给玩家提供的贡献度
    public uint needMoneyType;//所需金钱类型

    /// <summary>
    /// currcount, realmaxcount, totalTimes and residueTimes are not read from the table;
    /// CreateFromCsvRow leaves them at 0.
    /// </summary>
    public uint currcount;//当前数量
    public uint realmaxcount;//实际可捐赠次数
    public byte totalTimes; //总可捐次数
    public uint residueTimes; //剩余可捐次数

    /// <summary>
    /// 公会捐赠数据池
    /// </summary>
    public static Dictionary<uint, GangDineConfig> mTemplateList = new Dictionary<uint, GangDineConfig>();

    /// <summary>
    /// Skips rows with no cells; a cell that fails uint.TryParse leaves its field at 0.
    /// </summary>
    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        GangDineConfig temp = new GangDineConfig();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.modelId);
        uint.TryParse(rowData[colIdx++], out temp.needMoney);
        uint.TryParse(rowData[colIdx++], out temp.rewardGangMoney);
        uint.TryParse(rowData[colIdx++], out temp.rewardContribute);
        uint.TryParse(rowData[colIdx++], out temp.needMoneyType);

        // A repeated modelId replaces the earlier record.
        mTemplateList[temp.modelId] = temp;
    }

    public static string GetTableName()
    {
        return "gang_dine_config";
    }

}
