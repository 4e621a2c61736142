/*
 * Loads the gang_boss_reward table, keyed by difficulty, and unpacks each row's rank-reward cell
 * into parallel id and count arrays of seven entries.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

/// <summary>
/// 公会BOSS奖励
/// </summary>
public class GangBossReward : UIItemData
{
    public uint diff;           //难度
    public uint killNum;        //怪物总数
    public uint killReward;     //资金
    public string rankReward;   //排名奖励
    public uint[] rankRewardId = new uint[7];   //id
    public uint[] rankRewardNum = new uint[7];  //num

    /// <summary>
    /// 公会BOSS奖励数据池
    /// </summary>
    public static Dictionary<uint, GangBossReward> mTemplateList = new Dictionary<uint, GangBossReward>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        GangBossReward temp = new GangBossReward();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.diff);
        uint.TryParse(rowData[colIdx++], out temp.killNum);
        uint.TryParse(rowData[colIdx++], out temp.killReward);
        temp.rankReward = rowData[colIdx++];

        // The cell must hold exactly seven '|' segments of "id,count"; for example,
        // "501,2|502,1|..." gives rankRewardId[0]=501 and rankRewardNum[0]=2. Any other segment
        // count skips unpacking entirely. A segment without exactly one comma leaves its slot at
        // 0. rankReward keeps the raw text in every case.
        string[] paramArr = temp.rankReward.Split('|');
        if (paramArr.Length == 7)
        {
            for (int i = 0; i < 7; i++)
            {
                string[] pair = paramArr[i].Split(',');
                if (pair.Length == 2)
                {
                    uint.TryParse(pair[0], out temp.rankRewardId[i]);
                    uint.TryParse(pair[1], out temp.rankRewardNum[i]);
                }
            }
        }
        mTemplateList[temp.diff] = temp;
    }

    public static string GetTableName()
    {
        return "gang_boss_reward";
    }
}
