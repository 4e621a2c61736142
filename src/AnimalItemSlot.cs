/*
 * A grid slot that shows a mount's icon, quality and equipped flag, and hides itself when it has
 * no mount data. Clicking it resets AnimalView's gridUpIndex when currentForm is 0.
 */
using UnityEngine;
using ZalleVik;

public class AnimalItemSlot : UIItemSlot
{
	[HideInInspector]
	public MountStruct mount;
	public UISprite iconMount;
	public UISprite iconQuality;
	public GameObject redPoint;
	public GameObject fightFlag;

	protected override void OnReset()
	{
		base.OnReset();

		mount = GetItemData<MountStruct>();
		if(mount == null)
		{
			gameObject.SetActive(false);
			return;
		}
		DataManager.GetItemIconPath(mount.m_nMountId, iconMount);
		DataManager.GetItemQualitySprite(mount.m_nMountId, iconQuality);
		fightFlag.SetActive(mount.m_bEquipped);
	}

	public override void OnClickItem()
	{
		if(AnimalView.Instance != null && AnimalView.Instance.currentForm == 0)
			AnimalView.Instance.gridUpIndex = 0;
		base.OnClickItem();
	}
}
