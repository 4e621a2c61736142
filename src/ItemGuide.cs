/*
 * Loads the item_guide table into ItemGuide records keyed by id, with seven cells per row that mix
 * numbers, raw text and a 0/1 flag.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class ItemGuide : UIItemData
{
    public uint id;
    public uint nameid;           //功能名配置表ID
    public string namedes;       //功能描述（空则不显）
    public string openform;      //打开界面
    public bool bchoose;        //是否具有选项
    public uint chooseNameId;    //选项名字ID
    public uint moduleId;        //模块ID

    /// <summary>
    /// Shared by all ItemGuide instances and not set by the loading code here.
    /// </summary>
    public static uint targetItemId=0;
    /// <summary>
    /// 物品引导数据池
    /// </summary>
    public static Dictionary<uint, ItemGuide> mTemplateList = new Dictionary<uint, ItemGuide>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemGuide temp = new ItemGuide();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.nameid);
        temp.namedes = rowData[colIdx++];
        temp.openform = rowData[colIdx++];
        // Only the exact text "1" gives true; "true", " 1" or an empty cell give false.
        temp.bchoose = rowData[colIdx++] == "1";
        uint.TryParse(rowData[colIdx++], out temp.chooseNameId);
        uint.TryParse(rowData[colIdx++], out temp.moduleId);
        // A repeated id replaces the earlier record.
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "item_guide";
    }


}
