/*
 * Holds server-list entries. Each entry is read from one CSV row of eleven columns in a fixed
 * order and appended to a static list. Two enums describe server status and configuration type.
 */
using System.Collections.Generic;
using UnityEngine;

// 表GameServerRegister对应数据结构
public class GameServerRegister
{
    // 服务器状态类型
    public enum ServerStatusType
    {
        /// <summary>
        /// The later members take implicit values, so eServerStat_Normal through
        /// eServerStat_Mainten are 1 to 4.
        /// </summary>
        eServerStat_WaitingOpen = 0,   // 即将开启
        eServerStat_Normal,            // 一般
        eServerStat_Hot,               // 新服
        eServerStat_VeryHot,           // 火爆
        eServerStat_Mainten,           // 维护中
    }
    // 服务器配置类型定义
    public enum ConfigType
    {
        eConfType_Normal = 0,          // 常规
        /// <summary>
        /// Implicitly 1, which matches the value the configType field documents for a new area.
        /// </summary>
        eConfType_New,                 // 新区
    }

    // 找区信息
    public uint id;
    public uint logicId;
    public string serverName;
	public string ip;
	public uint port;
	public uint openTime;
	public byte configType;	// 1-新区
	public uint maxPlayer;	// 区上限
	public byte isMaintenance;   // 是否在维护中
	public uint maintenanceStart;	// 维护开始时间
	public uint maintenanceEnd; //结束时间
		
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] arrStr = csvRow.ToArray();
        if (arrStr.Length == 0) return;

        GameServerRegister gsr = new GameServerRegister();
        int index = 0;
        uint.TryParse(arrStr[index++], out gsr.id);
        uint.TryParse(arrStr[index++], out gsr.logicId);
        // The name and address are stored as the raw cell text, with no parsing or trimming.
        gsr.serverName = arrStr[index++];
        gsr.ip = arrStr[index++];
        uint.TryParse(arrStr[index++], out gsr.port);
        uint.TryParse(arrStr[index++], out gsr.openTime);
        // byte.TryParse stores 0 when the cell is empty, non-numeric or larger than 255, and 0
        // reads as eConfType_Normal.
        byte.TryParse(arrStr[index++], out gsr.configType);
        uint.TryParse(arrStr[index++], out gsr.maxPlayer);
		byte.TryParse(arrStr[index++], out gsr.isMaintenance);
		uint.TryParse(arrStr[index++], out gsr.maintenanceStart);
		uint.TryParse(arrStr[index++], out gsr.maintenanceEnd);
        
        GameServerRegister.mTemplateList.Add(gsr);
    }
        
    static List<GameServerRegister> mTemplateList = new List<GameServerRegister>();
    public static string GetTableName(){return "gameserverregister";}
}
