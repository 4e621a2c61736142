/*
 * Talent spell entry showing a Spell_Learn icon and name; OnClickTip sends the spell's name and
 * max-level description to whichever view is present.
 */
using UnityEngine;
using ZalleVik;

public class NewClassSpellSlot : UIItemSlot
{
	public Spell_Learn data;
	public UISprite sp_icon;
	public UILabel lbl_name;

	protected override void OnReset()
	{
		base.OnReset();
		data = GetItemData<Spell_Learn>();
		if (data != null)
		{
			DataManager.GetIconPath(data.iconId, sp_icon, true);
			lbl_name.text = data.spellName;
		}
	}

	public void OnClickTip()
	{
		// A form with AccountName shows the text in its own labels; otherwise a SkillTip form is
		// pushed with the spell and this slot's index. RoleCreatorView's labels are filled
		// separately whenever they are assigned.
		if (ChangeClassForm.Instance!=null && ChangeClassForm.Instance.AccountName!=null)
		{
			ChangeClassForm.Instance.lblSpellName.text = data.spellName;
			ChangeClassForm.Instance.lblSpellDes.text = Spell_Learn.GetSpellMaxLvDes(data.SpellId);
		}
        else if (ChangeClassForm.Instance != null && ChangeClassForm.Instance.AccountName == null)
        {
            SkillTip skillTips = MainUILayer.Instance.PushForm("SkillTip") as SkillTip;
            skillTips.SetItem(data, nIndex); 
		}

		if (RoleCreatorView.Instance != null && RoleCreatorView.Instance.AccountName != null)
		{
			if (RoleCreatorView.Instance.lblSpellName != null)
			{
				RoleCreatorView.Instance.lblSpellName.text = data.spellName;
			}
			if (RoleCreatorView.Instance.lblSpellDes != null)
			{
				RoleCreatorView.Instance.lblSpellDes.text = Spell_Learn.GetSpellMaxLvDes(data.SpellId);
			}
		}
	}
}
