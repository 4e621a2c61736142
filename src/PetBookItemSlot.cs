/*
 * Draws one pet-book entry from its bound item_pet_book: the name in the max-quality text colour,
 * a quality frame, the icon, and the mount-kind sprite shared with MountItemSlot.
 */
using UnityEngine;

public class PetBookItemSlot : ZalleVik.UIItemSlot
{
	public UILabel lblName;
	public UISprite icon;
	public UISprite iconqulity;
	public UISprite iconMountType;

	protected override void OnReset ()
	{
		base.OnReset ();

		item_pet_book pet = GetItemData<item_pet_book>();

		lblName.text = DataManager.GetStringLangById (pet.nameId);
		lblName.color=DataManager.GetItemQualityTextColor(pet.maxQuality);
		DataManager.GetItemPetQualitySprite (iconqulity, pet.maxQuality);
		DataManager.GetIconPath (pet.icon,icon, true);
		MountItemSlot.SetMountType (iconMountType, pet.isMount);

	}
}
