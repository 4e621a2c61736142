/*
 * Displays the mystery shop. Each reset rebuilds the goods grid from the session's mystery id
 * list, and each frame shows the time left until that list changes. The refresh button spends
 * currency to request a new list. A SHOP_UPDATA event dirties the form, which runs OnReset and so
 * PrepareData again. The static Instance is set in Awake and cleared in OnDestroy.
 */
using System;
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

public class ShopBlackView : TableForm
{
	public static ShopBlackView Instance
	{
		get
		{
			return ShopBlackView.mInstance;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		ShopBlackView.mInstance = this;
		int key = 13;
		// Module config entry 13 supplies the refresh cost; if it is absent, config stays null and
		// the label keeps its prefab text.
		if (Struct_ModuleConfig.mTemplateList.TryGetValue(key, out this.config))
		{
			this.m_refreshLabel.text = this.config.needMoney.ToString();
		}
	}

	public override bool ReOpen()
	{
		return true;
	}

	private void OnDestroy()
	{
		ShopBlackView.mInstance = null;
	}

	protected override void OnOpen()
	{
		base.OnOpen();
		this.OnAnimBegin();
	}

	private void OnAnimBegin()
	{
	}

	public void OnAinmEnd()
	{
		this.scPanel.clipping = UIDrawCall.Clipping.SoftClip;
	}

	protected override void OnReset()
	{
		base.OnReset();
		this.PrepareData();
	}

	private void PrepareData()
	{
		this.m_listGoods.Clear();
		// Ids with no ShopItem template are skipped, so the grid can hold fewer entries than the
		// server list.
		List<uint> shopGoodslistMystery = Hero.MyHero.GameServerSession.m_ItemHandler.m_ShopGoodslistMystery;
		for (int i = 0; i < shopGoodslistMystery.Count; i++)
		{
			UIItemData item;
			if (ShopItem.mTemplateList.TryGetValue(shopGoodslistMystery[i], out item))
			{
				this.m_listGoods.Add(item);
			}
		}
		this.ShopGrid.DataProvider = this.m_listGoods;
		this.ShopGrid.GetComponent<UIScrollView>().ResetPosition();
	}

	protected override void Update()
	{
		base.Update();
		// Remaining time is the countdown minus whole seconds since the shop form recorded its
		// open time; e.g. 3725 left gives 1 hour, 125 s → 2 minutes, 5 s, shown as 01:02:05.
		int secondsLeft = (int)Hero.MyHero.GameServerSession.m_ItemHandler.m_GoodsMysteryTime - (int)(Time.realtimeSinceStartup - ShopView.mInstance.m_openTimeShop);
		if (secondsLeft > 0)
		{
			int hours = secondsLeft / 3600;
			int minutes = (secondsLeft - hours * 3600) / 60;
			this.lblTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, secondsLeft % 60);
		}
		else
		{
			this.lblTime.text = string.Format("00:00:00", new object[0]);
		}
	}

	private void OnClickRefreshShop()
	{
		// The balance of currency 3 must cover the configured cost before the server is asked for
		// a new list.
		if (Hero.MyHero.GetMoney(3U) < (long)((ulong)this.config.needMoney))
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001278U), true);
			return;
		}
		Hero.MyHero.GameServerSession.m_ItemHandler.SendGetShopListByType(1U, true, false);
	}

	protected override void OnMPEventHandler(MPEventArgs args)
	{
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		if (args.Type == MPETypes.SHOP_UPDATA)
		{
			base.Dirty(true);
		}
	}

	private static ShopBlackView mInstance;

	public UIItemGrid ShopGrid;

	public UILabel lblTime;

	public UILabel m_refreshLabel;

	private Struct_ModuleConfig config;

	public UIPanel scPanel;

	private List<UIItemData> m_listGoods = new List<UIItemData>();
}
