/*
 * Holds arena tunables in ArenaDef and a per-player GladiatorInfo record. LoadFromCreatePacket
 * fills that record by reading a packet field by field in a fixed order.
 */
using System;
using ZalleVik;
using UnityEngine;

public class ArenaDef
{
	public static uint ROUND_TIME = 300;
	public static uint COUNT_DOWN_AMP = 60;
	public static uint ASYNC_JOIN_COUNT = 10;
};

public class GladiatorInfo : UIItemData
{
	public UInt64 guid;
	public string name;
    public  byte race;
    public  uint cls;
    public  byte gender;
	public ArenaPlayerState playerState;
	public UInt16 lastMapId;
	public Int32 arenaRank;

	public uint killNum;
	public uint curKillNum;
	public uint curBeKilledNum;
    public  byte lv;
    public  uint fight;
    public  Int32 score;
	public Vector3 lastPos;
    public uint gangContribute;
    public Int32 curArenaRank;
    public uint curHonour;
    public GladiatorInfo() { }
    /// <summary>
    /// The read order must match the sender's. killNum, gangContribute, curArenaRank and curHonour
    /// are not read here and keep the values they already held.
    /// </summary>
    public void LoadFromCreatePacket(NetPacket recvPacket)
    {
        recvPacket.Read(out guid);
        recvPacket.Read(out name);
        recvPacket.Read(out race);
        recvPacket.Read(out cls);
        recvPacket.Read(out gender);

        // The state arrives as one byte and is cast to ArenaPlayerState. A byte with no matching
        // member still casts without error.
        byte state;
        recvPacket.Read(out state);
        playerState = (ArenaPlayerState)state;
        
        recvPacket.Read(out lastMapId);
        recvPacket.Read(out arenaRank);
        recvPacket.Read(out lastPos);

        recvPacket.Read(out lv);
        recvPacket.Read(out fight);
        recvPacket.Read(out curKillNum);
        recvPacket.Read(out curBeKilledNum);

        recvPacket.Read(out score);
    }
};
