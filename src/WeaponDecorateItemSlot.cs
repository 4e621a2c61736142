/*
 * Shows one weapon decoration entry in an item grid and lights its red point when some action on
 * it is possible. OnReset reads the slot's data, looks up the decoration template by id, and fills
 * the icon and quality sprite from it. OnClickItem resets the open WeaponDecorateInfo panel before
 * the base click handling runs. SetSfx restarts or hides the slot's effect object.
 */
using UnityEngine;

public class WeaponDecorateItemSlot : ZalleVik.UIItemSlot
{
	private WeaponDecorateStruct weapon;

	private WeaponDecorate weaponDecorate;

	public GameObject iconLock;

	public UISprite iconQuality;

	public UISprite iconWeapon;

	public GameObject sfx;

	public GameObject redPoint;

	protected override void OnReset()
	{
		base.OnReset();
		this.weapon = this.GetItemData<WeaponDecorateStruct>();
		// With no data the slot hides itself and leaves its other widgets unchanged.
		if (this.weapon == null)
		{
			base.gameObject.SetActive(false);
			return;
		}
		// Cleared first so a reused slot keeps no red point from earlier data; it also stays off
		// if the template id is not found.
		this.redPoint.SetActive(false);
		if (WeaponDecorate.mTemplateList.TryGetValue(this.weapon.weaponDecorateId, out this.weaponDecorate))
		{
			this.iconWeapon.spriteName = this.weaponDecorate.iconName;
			DataManager.GetItemPetQualitySprite(this.iconQuality, this.weaponDecorate.weaponColor);
			if (this.weapon.lockType == 0)
			{
				this.iconLock.SetActive(true);
				// The red point lights if the held count reaches any one of the three needed
				// amounts.
				if (Hero.MyHero.GetItemStorage().GetItemCount(this.weaponDecorate.needItemid, false) >= this.weaponDecorate.needItemNum1)
				{
					this.redPoint.SetActive(true);
				}
				if (Hero.MyHero.GetItemStorage().GetItemCount(this.weaponDecorate.needItemid, false) >= this.weaponDecorate.needItemNum2)
				{
					this.redPoint.SetActive(true);
				}
				if (Hero.MyHero.GetItemStorage().GetItemCount(this.weaponDecorate.needItemid, false) >= this.weaponDecorate.needItemNum3)
				{
					this.redPoint.SetActive(true);
				}
			}
			else
			{
				this.iconLock.SetActive(false);
				// Checks decorate slots 1 and 2, skipping any whose isLockDecorate flag is 1.
				for (int i = 1; i <= 2; i++)
				{
					if (i == 1)
					{
						if (this.weapon.isLockDecorate1 == 1u)
						{
							continue;
						}
					}
					else if (i == 2 && this.weapon.isLockDecorate2 == 1u)
					{
						continue;
					}
					if (WeaponDecorateInfo.IsCanLock(this.weaponDecorate, i))
					{
						this.redPoint.SetActive(true);
					}
				}
			}
		}
	}

	public override void OnClickItem()
	{
		if (WeaponDecorateInfo.m_instance != null)
		{
			WeaponDecorateInfo.m_instance.ResetItem();
		}
		base.OnClickItem();
	}

	public void SetSfx(bool isActive)
	{
		if (this.sfx != null)
		{
			if (isActive)
			{
				// Turning the effect off before on re-enables it even if it was already active.
				this.sfx.SetActive(false);
				this.sfx.SetActive(true);
			}
			else
			{
				this.sfx.SetActive(false);
			}
		}
	}
}
