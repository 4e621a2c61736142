/*
 * Draws one mount entry in a grid, using the MountStruct bound to the slot; the lock, icon,
 * quality frame and red dot all come from it. Clicking the entry passes the slot to MountView as
 * the new selection.
 */
using UnityEngine;

public class MountItemSlot : ZalleVik.UIItemSlot {
	public UISprite iconMount;
	public UISprite iconLock;
	public UISprite iconQuality;
	public GameObject sfx;
	public GameObject sfx_UnLock;
	[HideInInspector]
	public MountStruct mount;
	public GameObject redPoint;
	protected override void OnReset ()
	{
		base.OnReset ();


		mount = GetItemData<MountStruct> ();
		// Slots with no MountStruct bound are hidden rather than drawn empty.
		if (mount == null) {
			gameObject.SetActive (false);
			return;
		} 

		iconLock.gameObject.SetActive (!mount.bHave);
		DataManager.GetItemIconPath (mount.m_nMountId, iconMount);
		DataManager.GetItemQualitySprite (mount.m_nMountId, iconQuality);
		redPoint.SetActive (mount.isRed);


	}

	/// <summary>
	/// Shared with PetBookItemSlot: type 1 and 2 get their own sprites, and any other value falls
	/// back to "mountu".
	/// </summary>
	public static void SetMountType(UISprite icon,uint type)
	{
		if (type == 1) {
			icon.spriteName = "mountc";
		}
		else if(type==2) {
			icon.spriteName = "pet_mount_3";
		}
		else
		{
			icon.spriteName = "mountu";
		}
	}


	void OnClickLock()
	{
	}

	void OnClickPetItem()
	{
		MountView.mInstance.ChangePetSelect (this);
	}


}
