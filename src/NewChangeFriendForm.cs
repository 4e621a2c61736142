/*
 * Lets the player move one friend, identified by GuidLow, into another social group. OnOpen zeroes
 * the friend, the current group and the chosen target. SetItem then stores the friend and current
 * group and marks the form dirty, and OnReset fills the grid with every group except the current
 * one and group 0. ChangeGroupId records the chosen target and ticks only the matching slot.
 * OnClickSendMsg sends the change and closes the form, or shows a message if no target is set.
 */
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

public class NewChangeFriendForm : Form
{
	protected override void Awake()
	{
		base.Awake();
		NewChangeFriendForm.Instance = this;
	}

	protected override void OnReset()
	{
		base.OnReset();
		// While GuidLow is still 0, as it is after OnOpen until SetItem runs, the grid is left
		// unchanged.
		if (this.GuidLow != 0U)
		{
			List<UIItemData> list = new List<UIItemData>();
			for (int i = 0; i < Hero.MyHero.m_Social._groupList.Count; i++)
			{
				SocialGroupItemData socialGroupItemData = Hero.MyHero.m_Social._groupList[i] as SocialGroupItemData;
				if (socialGroupItemData.groupid != this.m_myGroupId && socialGroupItemData.groupid != 0U)
				{
					list.Add(Hero.MyHero.m_Social._groupList[i]);
				}
			}
			this.itemGrid.DataProvider = list;
		}
	}

	public void ChangeGroupId(uint groupId)
	{
		this.tagetGroupId = groupId;
		// Slots are fetched including inactive children, so hidden slots also have their check
		// cleared.
		this.allItemInfo = this.itemGrid.GetComponentsInChildren<NewChangeFriendSlot>(true);
		if (this.allItemInfo.Length > 0)
		{
			for (int i = 0; i < this.allItemInfo.Length; i++)
			{
				NewChangeFriendSlot newChangeFriendSlot = this.allItemInfo[i];
				if (newChangeFriendSlot.data.groupid == groupId)
				{
					newChangeFriendSlot.goCheck.SetActive(true);
				}
				else
				{
					newChangeFriendSlot.goCheck.SetActive(false);
				}
			}
		}
	}

	private void OnClickSendMsg()
	{
		// A target of 0 counts as none chosen, and OnOpen resets the target to 0.
		if (this.tagetGroupId == 0U)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335139U), true);
			return;
		}
		Hero.MyHero.GameServerSession.m_ChatSocialHandler.SendChangeFriendGroup(this.GuidLow, this.tagetGroupId);
		this.OnClickClose();
	}

	public void SetItem(uint guid, uint myGroupId)
	{
		this.GuidLow = guid;
		this.m_myGroupId = myGroupId;
		this.Dirty(true);
	}

	protected override void OnOpen()
	{
		this.m_myGroupId = 0U;
		this.tagetGroupId = 0U;
		this.GuidLow = 0U;
		base.OnOpen();
	}

	public override FormType GetFormType()
	{
		return FormType.FORM_NEW_GR_CHA_TIP;
	}

	public override bool IsNeedSetLayer()
	{
		return false;
	}

	public void OnClickClose()
	{
		Form.SafeClose(FormType.FORM_NEW_GR_CHA_TIP);
	}

	public static NewChangeFriendForm Instance;

	public uint GuidLow;

	public uint tagetGroupId;

	public uint m_myGroupId;

	public UIItemGrid itemGrid;

	public NewChangeFriendSlot[] allItemInfo;
}
