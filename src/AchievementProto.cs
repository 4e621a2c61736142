/*
 * Loads achievement condition records and indexes them twice: by id in mTemplateList, and by main
 * class then sub class in achievementTypeDic, so every condition of a category can be listed. Each
 * row builds one record from eight columns in fixed order and then files it into both indexes. The
 * nested maps and lists are created on first use.
 */
using System.Collections.Generic;
using CSVHelper;

public class AchievementProto
{
    public uint id;
    public uint mainclassid;
    public uint subclassid;
    public uint conditiontype;
    public uint conditionext;
    public uint moduleId;
    public uint npcType;
    public string openForm;

    public static Dictionary<uint, AchievementProto> mTemplateList = new Dictionary<uint, AchievementProto>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        AchievementProto temp = new AchievementProto();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.mainclassid);
        uint.TryParse(rowData[colIdx++], out temp.subclassid);
        uint.TryParse(rowData[colIdx++], out temp.conditiontype);
        uint.TryParse(rowData[colIdx++], out temp.conditionext);
        uint.TryParse(rowData[colIdx++], out temp.moduleId);
        uint.TryParse(rowData[colIdx++], out temp.npcType);
        temp.openForm = rowData[colIdx++];
        // Rows are appended to their group in file order; a repeated id is appended again here,
        // while mTemplateList keeps only the last row.
        mTemplateList[temp.id] = temp;
        // Also grouped by main class, then by sub class.
        Dictionary<uint, List<AchievementProto>> subClasses;
        if (!achievementTypeDic.TryGetValue(temp.mainclassid, out subClasses))
        {
            subClasses = new Dictionary<uint, List<AchievementProto>>();
            achievementTypeDic[temp.mainclassid] = subClasses;
        }
        List<AchievementProto> protos;
        if (!subClasses.TryGetValue(temp.subclassid, out protos))
        {
            protos = new List<AchievementProto>();
            subClasses[temp.subclassid] = protos;
        }
        protos.Add(temp);
    }

    public static string GetTableName()
    {
        return "achievement_proto";
    }

    /// <summary>
    /// The initializer runs with the other static initializers, before the first row is read, even
    /// though it is declared after the method that fills it.
    /// </summary>
    public static Dictionary<uint, Dictionary<uint, List<AchievementProto>>> achievementTypeDic = new Dictionary<uint, Dictionary<uint, List<AchievementProto>>>();
}
