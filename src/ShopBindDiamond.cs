/*
 * Loads shop entries from CSV rows and indexes each entry twice. mTemplateList is keyed by item
 * id. mTemplateTypeDic is keyed by first-level category, then second-level category, and its lists
 * keep rows in file order. Both indexes are static and are filled by CreateFromCsvRow one row at a
 * time.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

// 表ShopBindDiamond对应数据结构
public class ShopBindDiamond : UIItemData
{
        public uint itemid;                 //道具id
        public uint labclassType;         //一级名称
        public uint labclassNameId;         //一级名称
        public uint sublabclassType;        //二级名称
        public uint sublabclassNameId;        //二级名称
        public uint itemNum;             //道具价格
        public byte isInfiniteNum;        //是否无限购
        public uint itemlimitBuyNum;      //个人限购
        public uint itembaseprice;         // 原价
        public uint fluctnum;             //价格浮动阙值
        public uint fluctratio;           //浮动幅度
        public uint maxupfluctration;          //最大上浮
        public uint maxdownfluctration;        //最大下浮
        public uint order;                //优先级排序

	public static string GetTableName(){return "shop_binddiamond";}

    /// <summary>
    /// Reads fourteen columns in field declaration order; any numeric cell that fails to parse
    /// becomes 0.
    /// </summary>
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] arrStr = csvRow.ToArray();
        if (arrStr.Length == 0) return;

        ShopBindDiamond shopBindInfo = new ShopBindDiamond();
        int index = 0;
        uint.TryParse(arrStr[index++], out shopBindInfo.itemid);
        uint.TryParse(arrStr[index++], out shopBindInfo.labclassType);
        uint.TryParse(arrStr[index++], out shopBindInfo.labclassNameId);
        uint.TryParse(arrStr[index++], out shopBindInfo.sublabclassType);
        uint.TryParse(arrStr[index++], out shopBindInfo.sublabclassNameId);
        uint.TryParse(arrStr[index++], out shopBindInfo.itemNum);
        byte.TryParse(arrStr[index++], out shopBindInfo.isInfiniteNum);
        uint.TryParse(arrStr[index++], out shopBindInfo.itemlimitBuyNum);
        uint.TryParse(arrStr[index++], out shopBindInfo.itembaseprice);
        uint.TryParse(arrStr[index++], out shopBindInfo.fluctnum);
        uint.TryParse(arrStr[index++], out shopBindInfo.fluctratio);
        uint.TryParse(arrStr[index++], out shopBindInfo.maxupfluctration);
        uint.TryParse(arrStr[index++], out shopBindInfo.maxdownfluctration);
        uint.TryParse(arrStr[index++], out shopBindInfo.order);

        // Dictionary.Add throws ArgumentException on a repeated item id. Because this line runs
        // first, the duplicate row then reaches neither index.
        mTemplateList.Add(shopBindInfo.itemid, shopBindInfo);
        //--------------根据配表的分类一级二级来生成一个类型的Dic
        if (!mTemplateTypeDic.ContainsKey(shopBindInfo.labclassType))
        {
            mTemplateTypeDic.Add(shopBindInfo.labclassType, new Dictionary<uint, List<ShopBindDiamond>>());
        }

        if (!mTemplateTypeDic[shopBindInfo.labclassType].ContainsKey(shopBindInfo.sublabclassType))
        {
            mTemplateTypeDic[shopBindInfo.labclassType].Add(shopBindInfo.sublabclassType, new List<ShopBindDiamond>());
        }
        mTemplateTypeDic[shopBindInfo.labclassType][shopBindInfo.sublabclassType].Add(shopBindInfo);
    }


	/// <summary>
	/// Each value is the same object held in one mTemplateTypeDic list, so a change to an entry
	/// shows through both indexes.
	/// </summary>
	public static Dictionary<uint, ShopBindDiamond> mTemplateList = new Dictionary<uint, ShopBindDiamond>();
    //根据一级二级分类的Dic
    public static Dictionary<uint, Dictionary<uint, List<ShopBindDiamond>>> mTemplateTypeDic = new Dictionary<uint, Dictionary<uint, List<ShopBindDiamond>>>();
}
