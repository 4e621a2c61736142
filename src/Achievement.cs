/*
 * Loads the achievement table row by row into a shared id-keyed map, and each record also serves
 * as a list entry for the UI, carrying the player's progress and its condition record.
 * CreateFromCsvRow is called once per row and reads the columns in a fixed order. The condition
 * record is found lazily through conditionid in AchievementProto's table.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class Achievement : UIItemData
{
    public uint id;
    public uint conditionid;
    public uint conditionnum;
    public int limitDay;
    public uint descid;
    public string color;
    public uint score;
    public int rewardattrid;
    public uint rewardattnum;
    public uint rewardtitleid;
    public uint rewardcurrenyNum;

    public static Dictionary<uint, Achievement> mTemplateList = new Dictionary<uint, Achievement>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        // Columns follow the field order, eleven in all. A cell that fails to parse leaves its
        // field at 0, and color is stored as raw text.
        Achievement temp = new Achievement();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.conditionid);
        uint.TryParse(rowData[colIdx++], out temp.conditionnum);
        int.TryParse(rowData[colIdx++], out temp.limitDay);
        uint.TryParse(rowData[colIdx++], out temp.descid);
        temp.color = rowData[colIdx++];
        uint.TryParse(rowData[colIdx++], out temp.score);
        int.TryParse(rowData[colIdx++], out temp.rewardattrid);
        uint.TryParse(rowData[colIdx++], out temp.rewardattnum);
        uint.TryParse(rowData[colIdx++], out temp.rewardtitleid);
        uint.TryParse(rowData[colIdx++], out temp.rewardcurrenyNum);
        // A later row with the same id replaces the earlier one.
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "achievement";
    }

    // Filled by the achievement form from the player's progress.
    public AchievementData _data;
    public AchievementData.FinishedState state;

    // The condition this achievement counts; the tip reads it before the form has run.
    private AchievementProto m_proto;
    public AchievementProto _proto
    {
        // The lookup runs again on each get while the result is still null, so a condition loaded
        // later is still found; a value assigned through the setter is kept instead.
        get
        {
            if (m_proto == null)
            {
                AchievementProto.mTemplateList.TryGetValue(conditionid, out m_proto);
            }
            return m_proto;
        }
        set { m_proto = value; }
    }
}
