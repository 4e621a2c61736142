/*
 * Loads achievement score rewards into an id-keyed map, one record per five-column row (id, sore,
 * item id, item count, money); records derive from UIItemData so they can be listed directly.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class AchievementReward : UIItemData
{
    public uint id;
    public uint sore;
    public uint rewardItemId;
    public uint rewardItemNum;
    public uint rewardMoney;

    public static Dictionary<uint, AchievementReward> mTemplateList = new Dictionary<uint, AchievementReward>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        AchievementReward temp = new AchievementReward();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.sore);
        uint.TryParse(rowData[colIdx++], out temp.rewardItemId);
        uint.TryParse(rowData[colIdx++], out temp.rewardItemNum);
        uint.TryParse(rowData[colIdx++], out temp.rewardMoney);
        // A cell that fails to parse leaves 0, and a repeated id replaces the earlier record.
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "achievement_reward";
    }
}
