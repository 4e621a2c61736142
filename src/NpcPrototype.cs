/*
 * Loads the npc_prototype table into mTemplateList, one NpcPrototype per row keyed by id, and
 * defines the bit flags held in NpcType and SubNpcType. Rows are read column by column in a fixed
 * order, so the table's layout must match the field order used here.
 */
using System.Collections.Generic;
using System.Globalization;
using CSVHelper;

public class NpcPrototype
{
    public uint id;
    public string Name;
    public uint NameId;
    public uint NpcType;
    public uint SubNpcType;
    public uint Faction;
    public uint ModelID;
    public uint funcNameId;
    public uint isActive;
    public uint mapId;
    public float x;
    public float y;
    public float z;
    public string sound;
    public uint Chat_menu;
    public string funGuide;
    public uint npcColor;

    public static Dictionary<uint, NpcPrototype> mTemplateList = new Dictionary<uint, NpcPrototype>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            // A row with no columns is skipped; any other row needs all 17 columns, or indexing
            // past its end throws.
            return;
        }

        NpcPrototype temp = new NpcPrototype();
        int colIdx = 0;
        // A number that fails to parse leaves its field at 0.
        uint.TryParse(rowData[colIdx++], out temp.id);
        temp.Name = rowData[colIdx++];
        uint.TryParse(rowData[colIdx++], out temp.NameId);
        uint.TryParse(rowData[colIdx++], out temp.NpcType);
        uint.TryParse(rowData[colIdx++], out temp.SubNpcType);
        uint.TryParse(rowData[colIdx++], out temp.Faction);
        uint.TryParse(rowData[colIdx++], out temp.ModelID);
        uint.TryParse(rowData[colIdx++], out temp.funcNameId);
        uint.TryParse(rowData[colIdx++], out temp.isActive);
        uint.TryParse(rowData[colIdx++], out temp.mapId);
        // The invariant culture makes a dot the decimal mark on every machine, so 12.5 parses as
        // twelve and a half; thousands separators are also accepted.
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.x);
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.y);
        float.TryParse(rowData[colIdx++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out temp.z);
        // Text columns are stored as the row gives them.
        temp.sound = rowData[colIdx++];
        uint.TryParse(rowData[colIdx++], out temp.Chat_menu);
        temp.funGuide = rowData[colIdx++];
        uint.TryParse(rowData[colIdx++], out temp.npcColor);
        // A repeated id replaces the earlier row.
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "npc_prototype";
    }

    // Bit flags of NpcType.
    public enum NPCFlags
    {
        /// <summary>
        /// Each flag is a single bit, so one NPC can carry several: NpcType 5 is VENDER (1) plus
        /// GANG (4), and masking 5 with 4 gives a non-zero result for GANG.
        /// </summary>
        UNIT_NPC_FLAG_NONE = 0,
        UNIT_NPC_FLAG_VENDER = 1 << 0,
        UNIT_NPC_FLAG_ARENA = 1 << 1,
        UNIT_NPC_FLAG_GANG = 1 << 2,
        UNIT_NPC_FLAG_GANG_BUILD = 1 << 3,
        UNIT_NPC_FLAG_GANG_ACTIVITY = 1 << 4,
        UNIT_NPC_FLAG_ACTIVITY = 1 << 5,
        UNIT_NPC_FLAG_BIAOJU_QUESTER = 1 << 6,
        UNIT_NPC_FLAG_BIAOJU_RECIVER = 1 << 7,
        UNIT_NPC_FLAG_BIAOCHE_INS = 1 << 8,
        UNIT_NPC_FLAG_BIG_MIJING = 1 << 9,
        UNIT_NPC_FLAG_BIG_SMASH = 1 << 10,
        UNIT_NPC_FLAG_CATCH = 1 << 11,
        UNIT_NPC_FLAG_HOMETREE = 1 << 12,
        UNIT_NPC_FLAG_MANOR_SIGN = 1 << 13,
        UNIT_NPC_FLAG_MOZHU = 1 << 14,
        UNIT_NPC_FLAG_NINE_TOWER = 1 << 15,
        UNIT_NPC_FLAG_ONE_DRAGON = 1 << 16,
        UNIT_NPC_FLAG_STUENDT = 1 << 17,
        UNIT_NPC_FLAG_TALENT = 1 << 18,
        UNIT_NPC_FLAG_XUANSHANG = 1 << 19,
        UNIT_NPC_FLAG_XUEMOMAP = 1 << 20,
    }

    // Bit flags of SubNpcType for gang activity NPCs (the values UnityHelper.GoToInstanceNPC passes).
    public enum SubActivityType
    {
        /// <summary>
        /// Bits 5 and 10 to 15 have no name here; GANG_BATTLE is bit 16, with the value 65536.
        /// </summary>
        ACITIVITY_BEGNING = 1 << 0,
        ACITIVITY_GANGWAR = 1 << 1,
        ACITIVITY_GANG_SACRIFICE = 1 << 2,
        ACITIVITY_specialMonsterRefresh = 1 << 3,
        ACITIVITY_GANG_TRAINING = 1 << 4,
        ACITIVITY_GUAJI_1 = 1 << 6,
        ACITIVITY_GUAJI_2 = 1 << 7,
        ACITIVITY_GUAJI_3 = 1 << 8,
        ACITIVITY_GUAJI_4 = 1 << 9,
        ACITIVITY_GANG_BATTLE = 1 << 16,
    }
}
