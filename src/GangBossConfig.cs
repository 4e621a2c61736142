/*
 * Loads the gang_boss_config table into GangBossConfig records keyed by difficulty, reading five
 * numeric cells per row in order.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

/// <summary>
/// 公会BOSS难度
/// </summary>
public class GangBossConfig : UIItemData
{
    public uint diff;           //难度
    public uint scriptId;       //SCRIPT_TABLE的Id
    public uint bossNum;        //怪物总数
    public uint needMoney;      //挑战需要花费的资金
    public uint bossId;         //公会BOSS怪物id

    /// <summary>
    /// 公会BOSS难度数据池
    /// </summary>
    public static Dictionary<uint, GangBossConfig> mTemplateList = new Dictionary<uint, GangBossConfig>();

    /// <summary>
    /// Skips empty rows. An unparsable cell leaves its field at 0, and a row with fewer than five
    /// cells throws before the record is stored.
    /// </summary>
    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        GangBossConfig temp = new GangBossConfig();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.diff);
        uint.TryParse(rowData[colIdx++], out temp.scriptId);
        uint.TryParse(rowData[colIdx++], out temp.bossNum);
        uint.TryParse(rowData[colIdx++], out temp.needMoney);
        uint.TryParse(rowData[colIdx++], out temp.bossId);
        // Keyed by diff, so two rows with the same difficulty leave only the later one.
        mTemplateList[temp.diff] = temp;
    }

    public static string GetTableName()
    {
        return "gang_boss_config";
    }
}
