/*
 * Plain data record holding creature and player controllers plus three flags.
 */
using UnityEngine;
using ZalleVik;

public class TowerData : UIItemData
{
	public CreatureController creatureController;
	public PlayerController playerController;
	public bool bMine;
	public bool bmyTeam;
	public bool bIsLeader;
}
