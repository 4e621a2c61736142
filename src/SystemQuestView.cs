/*
 * A quest window with tabs, kept as a static singleton, that shows or hides two marker objects
 * using QuestView's checks for accepted and not-accepted quests. The markers are refreshed when
 * the window opens and, while it is active, on guide-reward and quest events. Both quest tab
 * handlers set isQuestsAccepted, then close the current child form and open the "QuestView" child.
 */
using System;
using ZalleVik;
using UnityEngine;

public class SystemQuestView : TableForm
{
	public GameObject hasAcceptQuestBtnPoint;

	public GameObject notAcceptQuestBtnPoint;

	[HideInInspector]
	public bool isQuestsAccepted = true;

	private static SystemQuestView mInstance;

	public static SystemQuestView Instance
	{
		get
		{
			return SystemQuestView.mInstance;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// The instance that woke last replaces any earlier one; Instance is null until an Awake
		// has run.
		SystemQuestView.mInstance = this;
	}

	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_ALL_QUEST;
	}

	protected override void OnOpen()
	{
		base.OnOpen();
		this.hasAcceptQuestBtnPoint.SetActive(QuestView.ShowHasAcceptQuestPoint());
		this.notAcceptQuestBtnPoint.SetActive(QuestView.ShowNotAcceptQuestPoint());
		// This opens the sub-form after autoTableSubFormIndex. For example, an index of 0 opens
		// element 1, so the array needs at least index+2 entries. The index is then reset to 0.
		base.SetNextTable(this.mTableSubFormElement[this.autoTableSubFormIndex + 1].prefrabName, true);
		this.autoTableSubFormIndex = 0;
	}

	protected override void OnClose()
	{
		base.OnClose();
	}

	protected override void OnMPEventHandler(MPEventArgs args)
	{
		// An inactive window ignores events, and OnOpen refreshes its markers instead.
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		if (args.Type == MPETypes.GAMEGUIDE_GET_REWARD || args.Type == MPETypes.QUEST_ACCEPT || args.Type == MPETypes.QUEST_BECANFINISHED || args.Type == MPETypes.QUEST_COMPLETE)
		{
			this.hasAcceptQuestBtnPoint.SetActive(QuestView.ShowHasAcceptQuestPoint());
			this.notAcceptQuestBtnPoint.SetActive(QuestView.ShowNotAcceptQuestPoint());
		}
	}

	public static bool ShowAllPoint()
	{
		return DailyActiveQuestView.ShowDailyQuestPoint() || QuestView.ShowHasAcceptQuestPoint() || QuestView.ShowNotAcceptQuestPoint();
	}

	protected override void OnReset()
	{
		base.OnReset();
		this.RefreshCurrencyNum();
	}

	private void OnClickDailyQuest()
	{
	}

	private void OnClickQuestAccepted()
	{
		AudioController.Play("ui_45");
		// The flag is changed before the child is reopened, so it already holds when the child
		// opens.
		this.isQuestsAccepted = true;
		this.mChildren[this.CurrentTable].form.Close();
		this.CurrentTable = "QuestView";
		this.mChildren[this.CurrentTable].form.Open();
	}

	private void OnClickQuestNotAcc()
	{
		AudioController.Play("ui_45");
		this.isQuestsAccepted = false;
		this.mChildren[this.CurrentTable].form.Close();
		this.CurrentTable = "QuestView";
		this.mChildren[this.CurrentTable].form.Open();
	}

	public void OnClickClose()
	{
		Form.SafeClose(FormType.FORM_TYPE_ALL_QUEST);
	}

	public override bool IsShowCamera3DScene()
	{
		return false;
	}
}
