/*
 * Three field-only records with no behaviour: two request entries derive from MessageData, and the
 * roll entry derives from UIItemData.
 */
using System;
using UnityEngine;
using ZalleVik;
using UnityEngine.UI;

public class MountRequestItem : MessageData
{
	public string requestName;
	/// <summary>
	/// This id is 64-bit, while TeamRequestItem's playerId is 32-bit.
	/// </summary>
	public UInt64 inviterId;
}

public class TeamRequestItem : MessageData
{
	public string requestName;
	public UInt32 playerId;
	public bool isInvite;
}

public class RollData : ZalleVik.UIItemData
{
	public UInt32 itemId;
	public UInt32 state;
	public UInt32 point;
	public UInt32 maxPoint;
	public string getName;
	public UInt32 resultState;
}
