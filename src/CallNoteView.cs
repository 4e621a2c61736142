/*
 * Shows the hero's guide entries that carry a note flag in a scrolling grid, and marks itself
 * dirty on guide reward or call-note events while it is visible.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;
public class CallNoteView : TableForm
{
	public static CallNoteView Instance;
	public List<UIItemData> gridData = new List<UIItemData>();
	public UIItemGrid m_grid_note;

	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_CALL_NOTE;	
	}
	
	public void OnClickClose()
	{
		Form.SafeClose ( FormType.FORM_TYPE_CALL_NOTE );
	}
	
	protected override void Awake()
	{
		base.Awake();
		Instance = this;
	}
	
	public override bool IsNeedSetLayer()
	{
		return false;
	}
	
	protected override void OnOpen()
	{
		base.OnOpen();
	}
	
	protected override void OnReset()
	{
		base.OnReset();
		// Clearing first keeps repeated resets from duplicating entries; only items from the first
		// guide group with isNote above zero are added.
		gridData.Clear();
		foreach(GameGuiderData item in Hero.MyHero.m_gg_data[0])
		{
			if(item.isNote > 0)
			{
				gridData.Add(item);
			}
		}
		m_grid_note.DataProvider = gridData;
		m_grid_note.GetComponent<UIScrollView>().ResetPosition();
		RefreshCurrencyNum();
	}
	protected override void OnMPEventHandler(MPEventArgs args)
	{
		// Events that arrive while the form is inactive are ignored.
		if (!this.gameObject.activeSelf) return;
		if(args.Type == MPETypes.GAMEGUIDE_GET_REWARD || args.Type == MPETypes.GAMEGUIDE_CALL_NOTE)
		{
			Dirty(false);
		}
	}  
}
