/*
 * Turns each row of the gg_everydaymustdo table into a GG_EverydayMustDo record and keeps every
 * record in the static mTemplateList, keyed by doid. CreateFromCsvRow reads 27 cells strictly left
 * to right into the public fields, so the order of the reads is the column layout the table must
 * follow. The nested enums give the award-type bit mask that awardtype refers to, the numbered
 * task categories, and a small flag set.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class GG_EverydayMustDo
{
    /// <summary>
    /// Key of mTemplateList; rows that share a doid collapse to the last one loaded.
    /// </summary>
    public uint doid;
    public uint dotype;
    public uint levelminlimit;
    public uint levelmaxlimit;
    public uint condition0;
    public uint condition1;
    public uint needdoid;
    public uint vitalitypoint;
    public uint des1;
    public uint des2;
    /// <summary>
    /// time and week keep the raw cell text; nothing here parses them.
    /// </summary>
    public string time;
    public string week;
    public uint iconid;
    public uint iconQuality;
    public uint des3;
    public uint isgang;

    /// <see cref="GG_EverydayMustDo.AwardType"/>
    public string awardtype;
    public uint headflag;
    public uint isTeam;        //是否从组队界面打开
    public uint awardCondtion;//领取奖励条件
    public uint rewardBoxId; //奖励组id
    public uint teamNumDesId;   //组队人数不足描述
    public uint isNote;         //节假日是否有提示
    public uint configId;       //配置Id 匹配运营平台上的节日
    public uint mapType;        //地图类型 1 野外，2进副本，3非进副本
    public uint datailBoxId;    //详细奖励组id
    public uint getId;          //活动关联itemid

    /// <summary>
    /// 历练任务目录数据池
    /// </summary>
    public static Dictionary<uint, GG_EverydayMustDo> mTemplateList = new Dictionary<uint, GG_EverydayMustDo>();




    /// <summary>
    /// Rows with no cells are skipped. Otherwise colIdx walks the cells in order, one per field. A
    /// numeric cell that uint.TryParse rejects, such as an empty cell, leaves its field at 0
    /// instead of failing. A row shorter than 27 cells throws IndexOutOfRangeException before
    /// anything is stored.
    /// </summary>
    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        GG_EverydayMustDo temp = new GG_EverydayMustDo();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.doid);
        uint.TryParse(rowData[colIdx++], out temp.dotype);
        uint.TryParse(rowData[colIdx++], out temp.levelminlimit);
        uint.TryParse(rowData[colIdx++], out temp.levelmaxlimit);
        uint.TryParse(rowData[colIdx++], out temp.condition0);
        uint.TryParse(rowData[colIdx++], out temp.condition1);
        uint.TryParse(rowData[colIdx++], out temp.needdoid);
        uint.TryParse(rowData[colIdx++], out temp.vitalitypoint);
        uint.TryParse(rowData[colIdx++], out temp.des1);
        uint.TryParse(rowData[colIdx++], out temp.des2);
        temp.time = rowData[colIdx++];
        temp.week = rowData[colIdx++];
        uint.TryParse(rowData[colIdx++], out temp.iconid);
        uint.TryParse(rowData[colIdx++], out temp.iconQuality);
        uint.TryParse(rowData[colIdx++], out temp.des3);
        uint.TryParse(rowData[colIdx++], out temp.isgang);
        temp.awardtype = rowData[colIdx++];
        uint.TryParse(rowData[colIdx++], out temp.headflag);
        uint.TryParse(rowData[colIdx++], out temp.isTeam);
        uint.TryParse(rowData[colIdx++], out temp.awardCondtion);
        uint.TryParse(rowData[colIdx++], out temp.rewardBoxId);
        uint.TryParse(rowData[colIdx++], out temp.teamNumDesId);
        uint.TryParse(rowData[colIdx++], out temp.isNote);
        uint.TryParse(rowData[colIdx++], out temp.configId);
        uint.TryParse(rowData[colIdx++], out temp.mapType);
        uint.TryParse(rowData[colIdx++], out temp.datailBoxId);
        uint.TryParse(rowData[colIdx++], out temp.getId);

        // Indexer assignment instead of Add, so a duplicate doid replaces the earlier record
        // rather than throwing.
        mTemplateList[temp.doid] = temp;
    }


    public static string GetTableName()
    {
        return "gg_everydaymustdo";
    }


    ///<summary>
    /// 每日任务奖励类型按位
    /// </summary>
    public enum AwardType
    {
        /// <summary>
        /// Each value is a distinct power of two, so several kinds combine in one mask: GIVE_EXP |
        /// GIVE_CONTRIBUTION is 1 | 4 = 5, and a kind is present when mask &amp; value is nonzero.
        /// </summary>
        GIVE_EXP    = (1 << 0), //经验
        GIVE_EQUIP  = (1 << 1), //回收
        GIVE_CONTRIBUTION = (1 << 2), //贡献

        /// <summary>
        /// 1 | 2 | 4 = 7, every defined bit set.
        /// </summary>
        GIVE_ALL = GIVE_EXP | GIVE_EQUIP | GIVE_CONTRIBUTION
    };


    ///<summary>
    /// 任务分类枚举
    /// </summary>
    public enum DoType
    {
        /// <summary>
        /// Leading zeros are plain decimal in C#, so 09 below means nine; the values run from 0 to
        /// 37 with no gaps.
        /// </summary>
        DO_INVAILD = 00,//无效
        DO_REFRESH_SHOP = 01,//刷新商店
        DO_PLAY_DAFU = 02, //大富翁
        DO_PASS_MUTI_INSTANCE = 03, //通过副本
        DO_PLAY_GANG_BOSS = 04, //公会BOSS
        DO_PLAY_JUEDOUCHANG = 05,//决斗场
        DO_JINGYANMIJING = 06,//经验秘境
        DO_FUMO_WITH_GOLD = 07,//金币附魔
        DO_PLAY_JINJICHANG = 8,//竞技场
        DO_PLAY_RING_QUEST = 09,//环任务
        DO_PLAY_WISH = 10,//许愿池
        DO_GANG_JUANXIAN = 11,//公会捐献
        DO_PLAY_XUEMO = 12,//血魔
        DO_GET_SHISHI = 13,//拾取石石
        DO_BIAOJU_SUC = 14,//镖局成功
        DO_CATCH = 15,//宠物
        DO_EQUIP_STR = 16,//装备强化

        DO_DEMON_SCORE = 17,//恶魔来袭
        DO_EQUIP_MAKE = 18,//装备制作
        DO_GANG_DONATE = 19,//公会捐献
        DO_COMPLETE_GANG_QUEST = 20,//完成公会任务
        DO_COMPLETE_OFFER_QUEST = 21,//完成悬赏任务(铜币)
        DO_JOIN_EPIC = 22,//参加史诗战斗
        DO_WASH_SOUL = 23,//灵魂洗练
        DO_COMPLETE_DAMIJIN = 24,//完成大秘境（副本)
        DO_PLAY_SHENMIJIN = 25,//神秘境
        DO_PLAY_ARENA_SMASH = 26,//铿锵铿锵
        DO_PLAY_MANOR = 27,//领地
        DO_GANG_GOODS = 28,//我是商人
        DO_MULTIPLE_TOWER = 29,//多人爬塔（血魔塔)
        DO_RING_INS_TRIAl = 30,//环副本试炼
        DO_MINE_REFRESH = 31,//矿山刷新
        DO_BIAOCHE_INS = 32,
        DO_GANG_LEAGUE = 33,//结盟任务
        DO_MASTER_QUEST = 34,//大师任务
        DO_GUA_JI=35,//挂机
        DO_GANG_BOSS=36,//公会BOSS
        DO_WORLD_BOSS=37,//世界BOSS


        /// <summary>
        /// Unassigned, so it takes the next value, 38, which equals the number of categories
        /// because they fill 0 to 37.
        /// </summary>
        DO_TYPE_COUNT
    };
    public enum FlagType
    {
        NONE = 0,
        Command = 1,
        WeekDaily = 2,
        LimitTime = 3,
    }
}
