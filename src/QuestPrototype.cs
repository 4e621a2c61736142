/*
 * Builds quest definitions from CSV rows into a dictionary keyed by quest id. Each row is parsed
 * in a fixed column order into level, class, chain, NPC, condition and reward fields, with reward
 * items and their counts in two parallel four-slot arrays. Lookups go through the static
 * mTemplateList.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class QuestPrototype : UIItemData
{
    public uint Id;
    public uint questType;
    public uint required_min_level;
    public uint required_class;
    public uint previous_quest_id;
    public uint next_quest_id;
    public uint questGiverId;
    public uint questFinishedId;
    public uint nav_npcId;
    public uint needClickNpc;
    public uint condition_type;
    public uint condition_id;
    public uint condition_num;
    public uint condition_ext;
    public uint condition_ext2;
    public uint condition_ext3;
    public int condition_ext4;
    public uint srcitem;
    public uint limittime;
    public int gangid;
    public uint special_flags;
    public uint reward_money;
    public uint reward_exp;
    public uint reward_spell_e;
    public uint reward_quest;
    /// <summary>
    /// Slot i pairs reward_item[i] with reward_itemcount[i]. Both arrays have a fixed length of 4,
    /// which sets how many columns the loader reads for them.
    /// </summary>
    public uint[] reward_item = new uint[4];
    public uint[] reward_itemcount = new uint[4];

    public static Dictionary<uint, QuestPrototype> mTemplateList = new Dictionary<uint, QuestPrototype>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        QuestPrototype temp = new QuestPrototype();
        // Columns run 25 scalars, then four item ids at columns 25 to 28, then their counts at 29
        // to 32 (counting from 0), so a row needs 33 cells. A shorter row throws at the first
        // missing index, and an unparsable cell leaves its field 0.
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.Id);
        uint.TryParse(rowData[colIdx++], out temp.questType);
        uint.TryParse(rowData[colIdx++], out temp.required_min_level);
        uint.TryParse(rowData[colIdx++], out temp.required_class);
        uint.TryParse(rowData[colIdx++], out temp.previous_quest_id);
        uint.TryParse(rowData[colIdx++], out temp.next_quest_id);
        uint.TryParse(rowData[colIdx++], out temp.questGiverId);
        uint.TryParse(rowData[colIdx++], out temp.questFinishedId);
        uint.TryParse(rowData[colIdx++], out temp.nav_npcId);
        uint.TryParse(rowData[colIdx++], out temp.needClickNpc);
        uint.TryParse(rowData[colIdx++], out temp.condition_type);
        uint.TryParse(rowData[colIdx++], out temp.condition_id);
        uint.TryParse(rowData[colIdx++], out temp.condition_num);
        uint.TryParse(rowData[colIdx++], out temp.condition_ext);
        uint.TryParse(rowData[colIdx++], out temp.condition_ext2);
        uint.TryParse(rowData[colIdx++], out temp.condition_ext3);
        // condition_ext4 and gangid are signed, so negative values in these columns parse.
        int.TryParse(rowData[colIdx++], out temp.condition_ext4);
        uint.TryParse(rowData[colIdx++], out temp.srcitem);
        uint.TryParse(rowData[colIdx++], out temp.limittime);
        int.TryParse(rowData[colIdx++], out temp.gangid);
        uint.TryParse(rowData[colIdx++], out temp.special_flags);
        uint.TryParse(rowData[colIdx++], out temp.reward_money);
        uint.TryParse(rowData[colIdx++], out temp.reward_exp);
        uint.TryParse(rowData[colIdx++], out temp.reward_spell_e);
        uint.TryParse(rowData[colIdx++], out temp.reward_quest);
        for (int i = 0; i < temp.reward_item.Length; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.reward_item[i]);
        }
        for (int i = 0; i < temp.reward_itemcount.Length; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.reward_itemcount[i]);
        }
        // A later row with the same Id replaces the earlier one.
        mTemplateList[temp.Id] = temp;
    }

    public static string GetTableName()
    {
        return "quest_prototype";
    }

    // Set by HelpPoint when a help point names this quest.
    public HelpPoint pHelpPoint;

    /// <summary>
    /// Values start at 1, so 0 is not a member.
    /// </summary>
    public enum ACCEPT_QUEST_ERROR
    {
        TOO_MUCH_LEVEL_QUEST = 1,
        TOO_MUCH_SHARE_STUD_QUEST = 2,
    }
}
