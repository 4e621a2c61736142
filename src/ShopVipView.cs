/*
 * Lists the VIP shop's goods in a tab form. Opening shows the hero's VIP level in a language-table
 * string. Resetting resolves the session's VIP goods ids through ShopItem.mTemplateList into the
 * grid and rewinds its scroll view. A SHOP_UPDATA event while the form is active calls
 * Dirty(true). A static instance is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZalleVik;

public class ShopVipView : TableForm
{
	private static ShopVipView mInstance = null;
	
	public UIItemGrid ShopGrid;
	public UILabel lblVip;
	public UIPanel scPanel; 

	private List<UIItemData> m_listGoods = new List<UIItemData>();

	public ShopVipView()
	{
	}
	public static ShopVipView Instance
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

	public override bool ReOpen()
	{
		return true;
	}

	protected override void OnOpen()
	{
		base.OnOpen();
		lblVip.text = string.Format(DataManager.GetStringLangById(510001282),Hero.MyHero.VipLevel);
		OnAnimBegin();
	}
	
	private void OnAnimBegin(){
	}
	public void OnAinmEnd(){
		scPanel.clipping = UIDrawCall.Clipping.SoftClip;
	}

	protected override void OnReset()
	{
		base.OnReset();

		PrepareData();
	}

	private void PrepareData()
	{
		// The list is cleared first so a repeated reset does not append the goods a second time.
		m_listGoods.Clear();
		List<uint> items = Hero.MyHero.GameServerSession.m_ItemHandler.m_ShopGoodslistVIP;
		for (int i = 0; i < items.Count; i++)
		{
			UIItemData data; 
			// Ids with no template are skipped silently, so the grid can hold fewer entries than
			// the id list.
			if (ShopItem.mTemplateList.TryGetValue(items[i],out data))
			{
				m_listGoods.Add(data);
			}
		}
		ShopGrid.DataProvider = m_listGoods;
		ShopGrid.GetComponent<UIScrollView>().ResetPosition();
	}

	protected override void Update()
	{
		base.Update();
	}

	protected override void OnMPEventHandler(MPEventArgs args)
	{
		// Events that arrive while the form's object is inactive are dropped.
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		
		if (args.Type == MPETypes.SHOP_UPDATA)
		{
			Dirty(true);
		}
	}
}
