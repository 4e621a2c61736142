/*
 * Shows the items held in the session's pickup list in a grid, or shows an info label instead when
 * that list is empty. Each reset rebuilds the list, and the close handler closes the form by its
 * own form type. Like the shop view, it keeps a static instance that is set in Awake and cleared
 * in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;

public class ShowCastItemForm : Form{

	private static ShowCastItemForm mInstance = null;

	public UILabel lblInfo;
	public UIItemGrid m_grid_items;
	private List<UIItemData> m_list_pickupitems = new List<UIItemData>();

	public ShowCastItemForm()
	{
	}

	public static ShowCastItemForm Instance
	{
		get
		{
			return mInstance;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		mInstance = this;
	}
	
	private void OnDestroy()
	{
		mInstance = null;
	}

	protected override void OnOpen()
	{
		base.OnOpen();
	}

	protected override void OnReset()
	{
		PreparePickupItemData();
	}

	public void PreparePickupItemData()
	{
		m_list_pickupitems.Clear();
		
		for (int i = 0; i < GameSession.Instance.m_ItemHandler.m_pickupItem.Count; i++)
		{
			// Each entry is cast to UIItemData, so an entry of any other type throws here.
			m_list_pickupitems.Add((UIItemData)GameSession.Instance.m_ItemHandler.m_pickupItem[i]); 
		}
		
		// When the list is empty, only the label is shown and the grid's data provider is not
		// assigned.
		if(m_list_pickupitems.Count==0)
		{
			NGUITools.SetActive(lblInfo.gameObject, true);
		}else
		{
			NGUITools.SetActive(lblInfo.gameObject, false);
			m_grid_items.DataProvider = m_list_pickupitems;
		}
	}

	private void OnClickClose() //关闭界面
	{
		Form.SafeClose(FormType.FORM_TYPE_CAST_SHOW_FORM);
	}

	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_CAST_SHOW_FORM;
	}

}
