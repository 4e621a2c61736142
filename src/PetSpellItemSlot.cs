/*
 * Fills one pet-spell grid cell from a SpellAttr. The name is used as given, while the description
 * and icon IDs are parsed as unsigned integers and resolved through DataManager; a cell with no
 * SpellAttr is hidden.
 */
using ZalleVik;
using UnityEngine;

[AddComponentMenu("GUI/Tabel Form/Items/PetSpellItem")]
public class PetSpellItemSlot : UIItemSlot
{
	public UILabel lblName;
	public UILabel lbldes;	
	public UISprite icon;
	public UISprite icon1;
        
	protected override void OnReset()
	{
		base.OnReset ();
		
		SpellAttr attr = GetItemData<SpellAttr> ();
		if (attr != null) {        
			lblName.text = attr.name;
			lbldes.text=DataManager.GetStringLangById(uint.Parse(attr.des));
			DataManager.GetIconPath (uint.Parse(attr.icon), icon, true);
			// The second icon is optional, and an empty icon1 skips loading it.
			if(attr.icon1!=string.Empty)
				DataManager.GetIconPath (uint.Parse(attr.icon1), icon1, true);            
		} else
			gameObject.SetActive (false);
	}
}
