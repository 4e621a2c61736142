/*
 * Loads the gang_mapinstance table into GangMapInstance records keyed by id, reading six numeric
 * cells per row in order.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

/// <summary>
/// 公会副本表
/// </summary>

public class GangMapInstance : UIItemData
{
    public uint id;
    public uint mapid;
    public uint needlevel;
    public uint needmoney;
    public uint needmapinstance;
    public uint iconid;

    /// <summary>
    /// 公会副本数据池
    /// </summary>
    public static Dictionary<uint, GangMapInstance> mTemplateList = new Dictionary<uint, GangMapInstance>();

    /// <summary>
    /// Skips rows with no cells. A cell that fails uint.TryParse leaves its field at 0, and a row
    /// under six cells throws before storing.
    /// </summary>
    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        GangMapInstance temp = new GangMapInstance();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.mapid);
        uint.TryParse(rowData[colIdx++], out temp.needlevel);
        uint.TryParse(rowData[colIdx++], out temp.needmoney);
        uint.TryParse(rowData[colIdx++], out temp.needmapinstance);
        uint.TryParse(rowData[colIdx++], out temp.iconid);
        // Indexer assignment, so a duplicate id keeps the last row.
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "gang_mapinstance";
    }


}
