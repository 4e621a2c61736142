/*
 * Loads the gang_goods table into GangGoods records keyed by id, 16 cells per row. Each row holds
 * the id, one unread cell, eight scalar fields, then three reward item ids followed by their three
 * counts.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

/// <summary>
///  我是商人
/// </summary>
public class GangGoods : UIItemData
{

    public uint id;     //ID
    public uint needLv; //解锁等级
    public uint type;   //走类型            
    public uint needItemId;   //所需物品ID      
    public uint needItemCount; //所需物品数量        
    public uint money;  //达到后可获得资金                                     
    public uint moneyType; //资金类型         
    public uint exp;    //达到后可获得玩家经验            
    public uint contribute;   //达到后给玩家增加的贡献度                             
    public uint[] item = new uint[3];//物品ID                      
    public uint[] itemNum = new uint[3];//物品数量  

    /// <summary>
    /// 我是商人数据池
    /// </summary>
    public static Dictionary<uint, GangGoods> mTemplateList = new Dictionary<uint, GangGoods>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        GangGoods temp = new GangGoods();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        // Steps over the second column without storing it, so every later field is read one cell
        // further right.
        colIdx++;
        uint.TryParse(rowData[colIdx++], out temp.needLv);
        uint.TryParse(rowData[colIdx++], out temp.type);
        uint.TryParse(rowData[colIdx++], out temp.needItemId);
        uint.TryParse(rowData[colIdx++], out temp.needItemCount);
        uint.TryParse(rowData[colIdx++], out temp.money);
        uint.TryParse(rowData[colIdx++], out temp.moneyType);
        uint.TryParse(rowData[colIdx++], out temp.exp);
        uint.TryParse(rowData[colIdx++], out temp.contribute);
        // Ids and counts come as two blocks of three columns, not as pairs. item[i] goes with
        // itemNum[i] by index: counting from 0, cells 10, 11 and 12 are the ids and cells 13, 14
        // and 15 their counts.
        for (uint i = 0; i < 3; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.item[i]);
        }
        for (uint i = 0; i < 3; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.itemNum[i]);
        }
        // Later rows with the same id overwrite earlier ones.
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "gang_goods";
    }

}
