using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

/// <summary>
/// 公会基础表
/// </summary>

public class GangLevelConfig : UIItemData
{
    public uint id;
    public uint nameid;
    public uint desid;
    public uint type;
    public uint desId;
    public uint level;
    public uint levelCount;
    public uint needMoney;
    public uint[] needitemid = new uint[2];
    public uint[] needitemcount = new uint[2];
    public uint cdtime;
    public uint cdmoney;
    public uint[] param = new uint[6];
    public string extparam;
    public uint icon;


	/// <summary>
	/// 每一种主城建筑主效果对应的最大等级
	/// </summary>
	public int[] mainEffectMaxLevel = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };

    /// <summary>
    /// 公会基础数据池
    /// </summary>
    public static Dictionary<uint, GangLevelConfig> mTemplateList = new Dictionary<uint, GangLevelConfig>();

    /// <summary>
    /// The row needs 20 columns: 7 scalars, 2 item ids, 2 item counts, cdtime, cdmoney, 6 params,
    /// extparam and icon. desId is not read here and stays 0.
    /// </summary>
    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        GangLevelConfig temp = new GangLevelConfig();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.nameid);
        uint.TryParse(rowData[colIdx++], out temp.desid);
        uint.TryParse(rowData[colIdx++], out temp.type);
        uint.TryParse(rowData[colIdx++], out temp.level);
        uint.TryParse(rowData[colIdx++], out temp.levelCount);
        uint.TryParse(rowData[colIdx++], out temp.needMoney);
        for (uint i = 0; i < 2; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.needitemid[i]);
        }
        for (uint i = 0; i < 2; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.needitemcount[i]);
        }
        uint.TryParse(rowData[colIdx++], out temp.cdtime);
        uint.TryParse(rowData[colIdx++], out temp.cdmoney);
        for (int i = 0; i < 6; i++)
        {
            // The meaning of each of the 6 params depends on type, as given by the matching
            // BUILD_*_PARAM enum index.
            uint.TryParse(rowData[colIdx++], out temp.param[i]);
        }
        temp.extparam = rowData[colIdx++];
        uint.TryParse(rowData[colIdx++], out temp.icon);
        
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "gang_level_config";
    }

    /// <summary>
    /// 按建筑类型和等级查找配置
    /// </summary>
    public static GangLevelConfig GetGangLvConfig(uint type, uint lv)
    {
        // This is a linear scan. When several rows share a type and level, the first one
        // enumerated is returned, and null is returned when none match.
        foreach (var item in mTemplateList)
        {
            if (item.Value.type == type && item.Value.level == lv)
            {
                return item.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// 公会建筑类型
    /// </summary>
    public enum BUILD_TYPE
    {
        BUILD_MAIN,       //主城
        BUILD_DINE,       //宴会厅
        BUILD_QUEST,      //公会任务
        BUILD_BOSS,       //公会boss
        BUILD_BAG,        //公会背包
        BUILD_TECH,       //公会科技
        BUILD_SHOP,       //公会商店
        BUILD_ARROW1,      //箭塔建筑
        BUILD_ARROW2,
        BUILD_ARROW3,
        BUILD_ARROW4,
        BUILD_ARROW5,
        BUILD_ARROW6,
        BUILD_ARROW7,
        BUILD_ARROW8,
        BUILD_ARMOURY,      //军械库
        BUILD_COUNT,      //公会建筑数量
        GUILD_BUILD_MAN,
        GUILD_BUILD_AUTHORITY,
        GUILD_BUILD_VAULT,
        // The guild hall and the end of the buildings that the other buildings' list shows and
        // the hall's red dot sums: types 1 to 15, so that row n-1 holds type n (OpenSubForm).
        GUILD_BUILD_HALL = BUILD_MAIN,
        GUILD_BUILD_MAX = BUILD_COUNT,
    }

    /// <summary>
    /// 主城类型语义参数枚举
    /// </summary>
    public enum BUILD_MAIN_PARAM
    {
        MAIN_MAX_NUM = 0,               //公会成员上限
        MAIN_CREATURE_ID,               //主城守卫生物ID
    }

    /// <summary>
    /// 宴会厅类型语义参数枚举
    /// </summary>
    public enum BUILD_DINE_PARAM
    {
        DONATE_SILVER_NUM_MAX = 0,       //每日捐献银币次数上限
        DONATE_BGOLD_NUM0_MAX,           //每日捐赠金额为100,一些元宝的上限
        DONATE_BGOLD_NUM1_MAX,           //每日捐赠金额为1000,一些元宝的上限
    }

    /// <summary>
    /// 任务类型语义
    /// param 由0开始
    /// </summary>
    public enum BUILD_QUEST_PARAM
    {
        BUILD_QUEST_MAX_STAR = 0,       //每日任务最大星级
        BUILD_QUEST_MIN_STAR,           //每日任务最小星级
        BUILD_QUEST_FIN_NUM,            //每天任务轮环数
        BUILD_QUEST_ADD_EXT,            //刷新延长时间
        BUILD_QUEST_REFRESH_MONEY,      //刷新金额
    }

    /// <summary>
    /// BOSS类型语义
    /// </summary>
    public enum BUILD_BOSS_PARAM
    {
        BOSS_DIFFICULT = 0,             // 难度
        BOSS_OPNE_COUNT,                // 开启次数
        BOSS_KILL_TIME,                 // 最后击杀时间
    }

    /// <summary>
    /// 背包类型语义
    /// </summary>
    public enum BUILD_BAG_PAREAM
    {
        BUILD_BAG_GRID = 0,             //背包格子数量
    }

    /// <summary>
    /// 科技类型语义
    /// </summary>
    public enum BUILD_TECH_PARAM
    {
        TECH_DEF_NUM = 0,               //防御科技数量
        TECH_DEF_LEVEL,                 //防御科技初始等级
        TECH_P_NUM,                     //生产科技数量
        TECH_P_LEVEL,                   //生产科技初始等级
    }

    /// <summary>
    /// 商店类型语义
    /// </summary>
    public enum BUILD_SHOP_PARAM
    {
        SHOP_ITEM_NUM = 0,              //每日物品初始数量
        SHOP_REFRESH_TIME,              //物品刷新时间
    }

    /// <summary>
    /// 箭塔类型语义
    /// </summary>
    private enum BUILD_ARROW_PARAM
    {
        ARROW_SPELL_NUM = 0,
        ARROW_CREATURE_ID,
    }

    /// <summary>
    /// 军械库类型语义
    /// </summary>
    public enum BUILD_ARMOURY_PARAM
    {
        ARMOURY_LEVEL = 0,             //炸弹产出上限
        ARMOURY_MAX_NUM,               //炸弹产出上限
        ARMOURY_MOVE_SPEED,            //炸弹行走速度
        ARMOURY_CREATURE_ID,           //怪物id
    }


}
