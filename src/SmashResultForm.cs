/*
 * Shows the cached arena smash results in a grid. Opening calls Dirty(true), and OnReset copies
 * ServerDataCache's list into a new list that becomes the grid's data.
 */
using System.Collections.Generic;
using ZalleVik;

public class SmashResultForm : TableForm
{
	public UIItemGrid smashResultGrid;

	public static SmashResultForm mInstance;

	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_SMASH_RESULT;
	}

	protected override void Awake()
	{
		base.Awake();
		SmashResultForm.mInstance = this;
	}

	protected override void OnOpen()
	{
		base.OnOpen();
		base.Dirty(true);
	}

	protected override void OnClose()
	{
		base.OnClose();
	}

	protected override void OnReset()
	{
		// With no results, the grid keeps whatever DataProvider it had before.
		if (ServerDataCache.Instance._ArenaSmashInfos.Count == 0)
		{
			return;
		}
		// A fresh list is built on each reset, separate from the cache's own list.
		List<UIItemData> list = new List<UIItemData>();
		for (int i = 0; i < ServerDataCache.Instance._ArenaSmashInfos.Count; i++)
		{
			list.Add(ServerDataCache.Instance._ArenaSmashInfos[i]);
		}
		this.smashResultGrid.DataProvider = list;
	}

	private void OnClickClose()
	{
		Form.SafeClose(FormType.FORM_TYPE_SMASH_RESULT);
	}
}
