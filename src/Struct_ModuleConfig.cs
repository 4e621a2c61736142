/*
 * Holds per-module opening rules from the module_config table: level range, quest, weekday, daily
 * open and close times, gang and team needs, limits and cost. CreateFromCsvRow reads sixteen
 * columns in a fixed order into mTemplateList by id, and ParseTimes turns each time column into a
 * list of floats.
 */
using System.Collections.Generic;
using System.Globalization;
using CSVHelper;
using ZalleVik;

public class Struct_ModuleConfig : UIItemData
{
    public int id;
    public uint minLv;
    public uint maxLv;
    public uint needQuestId;
    public int week;
    public List<float> startOpenTime;
    public List<float> endCloseTime;
    public bool checkTime;
    public bool needGang;
    public bool needTeam;
    public uint minTeamNum;
    public uint maxTeamNum;
    public uint limitnum;
    public uint changeNum;
    public uint currencyType;
    public uint needMoney;

    public static Dictionary<int, Struct_ModuleConfig> mTemplateList = new Dictionary<int, Struct_ModuleConfig>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        Struct_ModuleConfig temp = new Struct_ModuleConfig();
        int colIdx = 0;
        // Unparsable numbers become 0 and a repeated id replaces the earlier row; a row shorter
        // than sixteen columns throws.
        int.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.minLv);
        uint.TryParse(rowData[colIdx++], out temp.maxLv);
        uint.TryParse(rowData[colIdx++], out temp.needQuestId);
        int.TryParse(rowData[colIdx++], out temp.week);
        temp.startOpenTime = ParseTimes(rowData[colIdx++]);
        temp.endCloseTime = ParseTimes(rowData[colIdx++]);
        // Flags are true only for the exact text "1"; "0", "true", " 1" or an empty cell all give
        // false.
        temp.checkTime = rowData[colIdx++] == "1";
        temp.needGang = rowData[colIdx++] == "1";
        temp.needTeam = rowData[colIdx++] == "1";
        uint.TryParse(rowData[colIdx++], out temp.minTeamNum);
        uint.TryParse(rowData[colIdx++], out temp.maxTeamNum);
        uint.TryParse(rowData[colIdx++], out temp.limitnum);
        uint.TryParse(rowData[colIdx++], out temp.changeNum);
        uint.TryParse(rowData[colIdx++], out temp.currencyType);
        uint.TryParse(rowData[colIdx++], out temp.needMoney);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "module_config";
    }

    // Result of the last open check.
    public CheckError _checkError;

    // Open and close times are one column each, "hh.mm" values split by '|', e.g. "10.30|20.00"; an empty column is
    // one time of 0, which the callers read as open all day.
    static List<float> ParseTimes(string column)
    {
        List<float> times = new List<float>();
        foreach (string part in column.Split('|'))
        {
            float value;
            // InvariantCulture keeps '.' as the decimal mark whatever the device locale, so
            // "10.30" is 10.3 everywhere.
            float.TryParse(part, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
            // A part that fails to parse is still added as 0, so "8.00|x" gives [8, 0] and the
            // list always has one entry per '|'-separated part.
            times.Add(value);
        }
        return times;
    }

    public enum EModule
    {
        Arena = 6,
        Atom = 14,
        Smash = 16,
        Exp_Instance = 20,
        RiftTrial = 21,
        GreatRift = 22,
        BloodInstance = 23,
        MINE_REFRESH_1 = 24,
        BIAOCHE_INS = 25,
        Mul_Tower = 26,
        Master = 27,
        CROSS_SIGNUP = 66,
        CROSS_PVP = 71,
    }

    public enum CheckError
    {
        /// <summary>
        /// The other values name which condition failed: level, quest or opening time.
        /// </summary>
        Error_Ok = 0,
        Error_LevelError = 1,
        Error_QuestError = 2,
        Error_OpenTimeError = 3,
    }
}
