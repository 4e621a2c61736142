/*
 * Holds one player's line of a league match result. PacketTo fills it, and LeagueHandler sorts it
 * into the blue or red list by its color byte.
 */
using System;
using UnityEngine;
using ZalleVik;

public class LeagueResult : UIItemData
{
    public UInt32 guid;              //玩家GUID
    public Int16 killNum;              //杀敌数


    public Int16 maxkillPlayrenum;      //最大连杀玩家
    public Int16 deadnum;               //死亡数
    public Int16 killArrowNum;          //射树数

    public Byte color;                   //玩家阵营
    public UInt32 cls;                   //职业
    public String name;                 //玩家姓名
    public byte tile;
    public uint gangContribute; //联赛贡献资源
    public uint crystalMine; // 采集水晶数量

    public LeagueResult()
    { }

    //解析数据
    public void PacketTo(NetPacket packet)
    {
        // Fields are read in declaration order, which must match the server's layout exactly; a
        // wrong type shifts every later field.
        packet.Read(out guid);
        packet.Read(out killNum);

        packet.Read(out maxkillPlayrenum);
        packet.Read(out deadnum);
        packet.Read(out killArrowNum);

        packet.Read(out color);
        packet.Read(out cls);
        packet.Read(out name);
        packet.Read(out tile);
        packet.Read(out gangContribute);
        packet.Read(out crystalMine);
    }
}
