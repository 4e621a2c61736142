/*
 * Loads the reward_item_energy table into RewardItemEnergy records keyed by id, with eight numeric
 * cells per row: four scalars, then two item ids, then their two counts.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

/// <summary>
/// 体力领取的礼物
/// </summary>
public class RewardItemEnergy : UIItemData
{
    public uint id;              //id
    public uint reachenergy;     //达到的体力数
    public uint rewardmoney;     //金币
    public uint rewardexp;       //经验
    public uint[] rewarditemid = new uint[2];   //物品id
    public uint[] rewarditemcount = new uint[2];//物品数量

    /// <summary>
    /// 礼物数据池
    /// </summary>
    public static Dictionary<uint, RewardItemEnergy> mTemplateList = new Dictionary<uint, RewardItemEnergy>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        RewardItemEnergy temp = new RewardItemEnergy();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.reachenergy);
        uint.TryParse(rowData[colIdx++], out temp.rewardmoney);
        uint.TryParse(rowData[colIdx++], out temp.rewardexp);
        uint tempId;
        uint tempCount;
        // The loop bound comes from the array length, so the number of columns read follows the
        // size of rewarditemid; cells 4 and 5 are the ids.
        for (int i = 0; i < temp.rewarditemid.Length; i++)
        {
            // uint.TryParse sets tempId to 0 when a cell fails, so a failed cell stores 0 rather
            // than the previous slot's value.
            uint.TryParse(rowData[colIdx++], out tempId);
            temp.rewarditemid[i] = tempId;
        }
        for (int i = 0; i < temp.rewarditemcount.Length; i++)
        {
            uint.TryParse(rowData[colIdx++], out tempCount);
            temp.rewarditemcount[i] = tempCount;
        }
        // A repeated id replaces the earlier record.
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "reward_item_energy";
    }
}
