/*
 * Loads rows of the quest_reward_ext table into a static map keyed by row id. CreateFromCsvRow
 * parses one row into a new entry and stores it, replacing any earlier entry with the same id.
 * Each row holds an id, a quest id, a required class and four item/count pairs.
 */
using System.Collections.Generic;
using CSVHelper;

public class QuestRewardExt
{
    public uint id;
    public uint questId;
    public uint requireClass;
    public uint[] reward_item = new uint[4];
    public uint[] reward_itemcount = new uint[4];

    public static Dictionary<uint, QuestRewardExt> mTemplateList = new Dictionary<uint, QuestRewardExt>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        QuestRewardExt temp = new QuestRewardExt();
        int colIdx = 0;
        // A cell that fails to parse leaves its field at 0, because TryParse writes 0 on failure.
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.questId);
        uint.TryParse(rowData[colIdx++], out temp.requireClass);
        // Columns run id, questId, requireClass, then the four item ids, then the four counts, so
        // a row needs at least eleven cells or the indexing throws.
        for (int i = 0; i < temp.reward_item.Length; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.reward_item[i]);
        }
        for (int i = 0; i < temp.reward_itemcount.Length; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.reward_itemcount[i]);
        }
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "quest_reward_ext";
    }
}
