/*
 * Holds one boss reward ranking row: rank, reward id and count.
 */
using System;
using ZalleVik;

public class GangBossRewardRankData : UIItemData
{
    public UInt32 rank;
    public UInt32 rewardId;
    public UInt32 rewardNum;
}
