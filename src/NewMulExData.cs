/*
 * Plain record for one requirement or reward cell in an exchange grid.
 */
using UnityEngine;
using ZalleVik;

public class NewMulExData: UIItemData
{
	public uint itemId;
	public uint itemDisplayID;
	public uint needNum;
	public bool lastReqFlag;
	public bool rewardFlag;
	public bool isMoney;
}
