/*
 * A form that lists every spell in one egg group. ShowAllSpell scans the egg-group table, builds a
 * SpellAttr for each matching row and hands the list to the grid, whose slots render each entry.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;
public class PetSpellView : Form
{
	public UIItemGrid gridPetSpell;
	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_PET_SPELLS  ;
	}
		// Use this for initialization
	protected override void Awake()
	{
		base.Awake ();
	}
		
	void OnDestroy()
	{
			
	}
	protected override void OnOpen()
	{
		base.OnOpen ();
}
	#region TEMPLATETABEL_FORM 必须要的模板表格窗体
	protected override void OnReset()
	{
		base.OnReset ();
	}
	
    public void ShowAllSpell(uint groupId)
    {

		List<UIItemData> list = new List<UIItemData>();


		foreach (Item_egg_group data in Item_egg_group.mTemplateList) {
				if (data.group == groupId) {


				// Looks up the spell by the row's spellId. The name is translated here, while des
				// and the icon fields stay as ID strings for the slot to parse and resolve.
				ItemPetSpell petSpell = ItemPetSpell.mTemplateList [data.spellId];
				SpellAttr sp = new SpellAttr ();
				sp.name = DataManager.GetStringLangById (uint.Parse (petSpell.name));
				sp.des = petSpell.des;
				sp.icon = petSpell.icon;
				sp.icon1 = petSpell.icon1;
				list.Add (sp);
			}
		}

		gridPetSpell.DataProvider = list;
	}
	
	
	
	
	#endregion
	
	private void OnClickClose()
	{
		SafeClose (FormType.FORM_TYPE_PET_SPELLS);

}
}
