/*
 * Shows the guild's pending applications, or a placeholder when there are none. The same count
 * check runs when the window opens and again on each GANG_MSG_INVITE event while it is active. The
 * grid is sized from gangApplyList.Count.
 */
using UnityEngine;

using ZalleVik;

public class GangInfoView : TableForm
{
	public static GangInfoView Instance;
	public UIItemGrid GridInvite;
	public GameObject infoObj;
	public GameObject noInfoObj;

	public override FormType GetFormType ()
	{
		return FormType.FORM_TYPE_GANG_INFO;
	}

	protected override void Start ()
	{
		Instance = this;
	}

	protected override void OnOpen ()
	{
		base.OnOpen ();
		if (Hero.MyHero.m_gang.gangApplyList.Count == 0)
		{
			infoObj.SetActive(false);
			noInfoObj.SetActive(true);
		}
		else
		{
			infoObj.SetActive(true);
			noInfoObj.SetActive(false);
			// RefreshSlots receives only the count; the grid gets no list from this class.
			GridInvite.RefreshSlots(Hero.MyHero.m_gang.gangApplyList.Count);
		}
	}

	protected override void OnClose ()
	{
		base.OnClose ();
	}

	protected override void OnReset ()
	{
	}
	
	private void OnClickClose()
	{
		Form.SafeClose(FormType.FORM_TYPE_GANG_INFO);
	}
	
	protected override void OnMPEventHandler(MPEventArgs args)
	{
		if (!gameObject.activeSelf) return;
		if(args.Type == MPETypes.GANG_MSG_INVITE)
		{
			if (Hero.MyHero.m_gang.gangApplyList.Count == 0)
			{
				infoObj.SetActive(false);
				noInfoObj.SetActive(true);
			}
			else
			{
				infoObj.SetActive(true);
				noInfoObj.SetActive(false);
				GridInvite.RefreshSlots(Hero.MyHero.m_gang.gangApplyList.Count);
			}
		}
	}
}
