/*
 * A grid slot that shows a spell icon from its SpellAttr data and disables its collider when there
 * is no spell or the spell name is empty. Main spells find the icon through ItemPetSpell and then
 * SpellPrototype; other spells parse the icon string as an id. A click acts on AnimalView
 * according to its currentForm.
 */
using UnityEngine;
using ZalleVik;

public class AnimalInfoSlot : UIItemSlot
{
	[HideInInspector]
	public SpellAttr spellAttr;
	public UISprite spellIcon;
	public BoxCollider bc;

	protected override void OnReset()
	{
		base.OnReset();

		spellAttr = GetItemData<SpellAttr>();
		if(spellAttr == null)
		{
			bc.enabled = false;
			return;
		}
		if(string.IsNullOrEmpty(spellAttr.name))
		{
			spellIcon.gameObject.SetActive(false);
			bc.enabled = false;
			return;
		}
		spellIcon.gameObject.SetActive(true);
		if(spellAttr.isMain)
		{
			ItemPetSpell itemPetSpell = null;
			SpellPrototype spellProto = null;
			// The icon is set only if both lookups succeed; otherwise it keeps its previous
			// sprite.
			if(ItemPetSpell.mTemplateList.TryGetValue(spellAttr.id, out itemPetSpell)
				&& SpellPrototype.mTemplateList.TryGetValue(itemPetSpell.spell_id, out spellProto))
				DataManager.GetIconPath(spellProto.iconId, spellIcon);
		}
		else
		{
			uint spellId = 0;
			if(uint.TryParse(spellAttr.icon, out spellId))
				DataManager.GetIconPath(spellId, spellIcon);
		}
		bc.enabled = true;
	}

	public override void OnClickItem()
	{
		if(AnimalView.Instance != null)
		{
			// Mode 0 records this slot's index; mode 1 opens the wash tip for this spell.
			if(AnimalView.Instance.currentForm == 0)
				AnimalView.Instance.gridUpIndex = nIndex;
			else if(AnimalView.Instance.currentForm == 1)
			{
				AnimalView.Instance.gameTipsWash.SetActive(true);
				AnimalView.Instance.SetWashTip(spellAttr.id, spellAttr.isMain);
			}
		}
		base.OnClickItem();
	}
}
