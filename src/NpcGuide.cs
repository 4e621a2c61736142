/*
 * Loads the npc_guide table into NpcGuide records keyed by id. The fields match ItemGuide's, but
 * here moduleId is read before bchoose, so the two tables' columns are not in the same order.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class NpcGuide : UIItemData
{
    public uint id;              //id
    public uint nameid;          //功能名配置表ID
    public string namedes;       //功能描述（空则不显）
    public string openform;      //打开界面
    public uint moduleId;        //模块ID
    public bool bchoose;        //是否具有选项
    public uint chooseNameId;    //选项名字ID
    /// <summary>
    /// npc引导数据池
    /// </summary>
    public static Dictionary<uint, NpcGuide> mTemplateList = new Dictionary<uint, NpcGuide>();

    /// <summary>
    /// Skips rows with no cells; a row shorter than seven cells throws before storing.
    /// </summary>
    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        NpcGuide temp = new NpcGuide();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.nameid);
        temp.namedes = rowData[colIdx++];
        temp.openform = rowData[colIdx++];
        uint.TryParse(rowData[colIdx++], out temp.moduleId);
        // True only for the exact cell text "1".
        temp.bchoose = rowData[colIdx++] == "1";
        uint.TryParse(rowData[colIdx++], out temp.chooseNameId);
        // A repeated id keeps only the last row.
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "npc_guide";
    }

}
