/*
 * Tooltip form for one learnable spell, showing its name and first description. SetItem places it
 * by grid slot and stores the spell before calling Dirty; OnReset fills the labels.
 */
using UnityEngine;
using ZalleVik;

public class SkillTip : Form
{
    Spell_Learn spellLearn;
    public UILabel nameLbl;
    public UILabel desLbl;
    int gridIndex;

    public SkillTip()
    {
    }

	protected override void OnReset()
	{
		base.OnReset ();
        // Stays null until SetItem is called, so an early reset leaves the labels untouched.
        if(spellLearn != null)
        {
            nameLbl.text = spellLearn.spellName;
            desLbl.text = spellLearn.spellDes1;
        }
	}

	public override bool IsNeedSetLayer()
	{
		return false;
	}

	public void SetItem(Spell_Learn m_data, int m_index)
	{
        gridIndex = m_index;

        // Slots are 75 units apart: index 0 gives x -375, index 3 gives -150.
        this.transform.localPosition = new Vector3(-375 + gridIndex * 75, -30, 0);
		spellLearn = m_data;

		this.Dirty (true);
	}

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SKILLTIP;
    }
	
	public void OnClickClose()
    {
		Form.SafeClose (FormType.FORM_TYPE_SKILLTIP);
	}


    protected override void OnOpen()
    {
        base.OnOpen();
    }

}
