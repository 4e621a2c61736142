/*
 * Shows the hero's pending blood-friend add requests in a scrolling grid. Clearing the list
 * empties it, raises NEW_FRIENDS_UPDATA and closes the form.
 */
using System;
using ZalleVik;
using UnityEngine;

public class ApplyTeamForm : TableForm
{
	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_TEAM_APPLY;
	}

	public override bool IsNeedSetLayer()
	{
		return false;
	}

	public void OnClickClose()
	{
		Form.SafeClose(FormType.FORM_TYPE_TEAM_APPLY);
	}

	protected override void Awake()
	{
		base.Awake();
		ApplyTeamForm.Instance = this;
	}

	private void OnDestroy()
	{
	}

	protected override void OnOpen()
	{
		base.OnOpen();
	}

	public override bool ReOpen()
	{
		return true;
	}

	protected override void OnReset()
	{
		base.OnReset();
		// Rebinding on each reset picks up the current request list, and the scroll view is then
		// moved back to its start.
		this.applyGrid.DataProvider = Hero.MyHero.m_Social._BloodFriendAddList;
		this.applyGrid.GetComponent<UIScrollView>().ResetPosition();
	}

	protected override void OnMPEventHandler(MPEventArgs args)
	{
		// Events that arrive while the form is hidden are dropped, so only a visible form marks
		// itself dirty on a friend update.
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		if (args.Type == MPETypes.NEW_FRIENDS_UPDATA)
		{
			this.Dirty(false);
		}
	}

	private void OnClickClear()
	{
		Hero.MyHero.m_Social._BloodFriendAddList.Clear();
		MPEventManager.Instance.AddNewEvent(MPETypes.NEW_FRIENDS_UPDATA);
		this.OnClickClose();
	}

	public static ApplyTeamForm Instance;

	public UIItemGrid applyGrid;
}
