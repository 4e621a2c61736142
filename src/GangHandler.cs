using UnityEngine;
using ZalleVik;
/// <summary>
/// One row in a guild boss damage ranking.
/// </summary>
public class GangBossDamageRankData : UIItemData
{
    public string m_PlayerName;
    public int m_rank;
    public float m_Damage;
};
public class GangInviteItem : MessageData
{
    public string inviteName;
    public uint gangId;
    public string gangName;
    public uint inviteId;
}
