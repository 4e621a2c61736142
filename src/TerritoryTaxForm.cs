/*
 * Shows the territory map, the manors held by the player's gang, their tax and gang income rows
 * and a daily gold claim button. OnOpen asks the server for manor ownership and loads a
 * language-specific background bundle, whose path is kept so OnClose can unload it. OnReset
 * rebuilds both grids from ManorConfig.mTemplateList and the gang handler's gangManorDic. Manor
 * list and gold claim events mark the form dirty while it is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TerritoryTaxForm : ZalleVik.TableForm
{
	/// <summary>
	/// Set in Awake, so it refers to the most recently awakened form.
	/// </summary>
	public static TerritoryTaxForm Instance; 
	public List<ZalleVik.UIItemData> mapList = new List<ZalleVik.UIItemData>();
	/// <summary>
	/// Manors owned by the player's own gang, rebuilt on every reset.
	/// </summary>
	public List<ManorBid> hasBuyList = new List<ManorBid>();
	
	public ZalleVik.UIItemGrid mapGrid;
	public ZalleVik.UIItemGrid taxGrid;
	public List<ZalleVik.UIItemData> taxData = new List<ZalleVik.UIItemData> ();
	public UITexture bg_UITexture;
	public UILabel lbl_totalTax;
	public UIButton getBtn;
	public GameObject totalGangObj;
	public UILabel totalGang;
	public UILabel gangReward;
	/// <summary>
	/// Shown as the first tax row and added to the server's manor production in the total label.
	/// </summary>
	private uint baseGold = 200;
	
	private string m_filePath;

	public override ZalleVik.FormType GetFormType()
	{
		return ZalleVik.FormType.FORM_TYPE_TERR_TAX;
	}
	
	private void OnClickClose()
	{
		ZalleVik.Form.SafeClose(ZalleVik.FormType.FORM_TYPE_TERR_TAX);
	}

	protected override void OnClose()
	{
		base.OnClose();
		ResourceManager.Instance.UnLoadObjectBundle(m_filePath, true);
	}


	protected override void Awake()
	{
		base.Awake ();
		Instance = this;
	}

	
	protected override void OnOpen()
	{
		base.OnOpen();
		Hero.MyHero.GameServerSession.m_GangHandler.SendRequestmanorGang();
		
		m_filePath = string.Format("Texture/mapbound/{0}", DataManager.Instance.GetBuildInTextureByLang("territorymap"));
		
		LoadFinishedUITexture load = new LoadFinishedUITexture();
		load._holder = gameObject;
		load._uiTexture = bg_UITexture;
		load._callBack = null;
		ResourceManager.Instance.LoadObjectBundle(m_filePath, load);
	}

	protected override void OnReset ()
	{
		base.OnReset ();

		mapList.Clear ();

		hasBuyList.Clear();
		foreach (KeyValuePair<uint,ManorConfig> manorConfig in ManorConfig.mTemplateList)
		{
			ManorBid manorInfo;
			
			// Manors with bid data go in as ManorBid, others as their ManorConfig, so the map grid
			// receives a mix of both types.
			if(Hero.MyHero.GameServerSession.m_GangHandler.gangManorDic.TryGetValue(manorConfig.Key,out manorInfo)) 
			{
				// Ownership is matched on the pair of game server id and gang id.
				if(manorInfo._globalGangId._gsId == Hero.MyHero.GameServerSession.GsPhyId && manorInfo._globalGangId._gangId == Hero.MyHero.m_gang.m_gangInfo.Id)
				{
					hasBuyList.Add(manorInfo);
				}
				mapList.Add(manorInfo);
			}
			else
			{
				mapList.Add(manorConfig.Value);
			}
		}
		mapGrid.DataProvider = mapList;

		taxData.Clear ();
		//固定工会资金
		TerritoryTaxData data = new TerritoryTaxData ();
		data.name = DataManager.GetStringLangById(510001430);
		data.money = baseGold;
		taxData.Add(data);

		uint gang = 0;
		uint reward = 0;

		// Owned manors missing from the config table are skipped and add nothing to the totals.
		foreach (ManorBid manorInfo in hasBuyList)
		{
			ManorConfig config;
			if(ManorConfig.mTemplateList.TryGetValue(manorInfo._manorId, out config))
			{
				TerritoryTaxData data2 = new TerritoryTaxData ();
				data2.name = DataManager.GetStringLangById(config._nameId);
				data2.money = config._corpsmoney;
				data2.money1 = config._gangMoneyerverday;
				gang += config._gangMoneyerverday;
				reward += config._diamond;
				taxData.Add(data2);
			}
		}

		taxGrid.DataProvider = taxData;
		// The total comes from manorGoldProduction, not from the rows summed above.
		lbl_totalTax.text = string.Format(DataManager.GetStringLangById(510001431),Hero.MyHero.m_gang.m_gangInfo.manorGoldProduction+baseGold);
		totalGang.text = string.Format(DataManager.GetStringLangById(510001431),gang);
		gangReward.text = string.Format(DataManager.GetStringLangById(510001431),reward);

		DateTime getTime = UnityHelper.GetTime (Hero.MyHero.m_gang.m_gangInfo.getGoldTime.ToString());
		DateTime currentTime = UnityHelper.ConvertIntDatetime (Hero.MyHero.GameServerTime);
		
		DateTime getTime1 = getTime.Date;
		DateTime currentTime1 = currentTime.Date;
		// Only calendar dates are compared: a claim at 23:50 yesterday and a current time of 00:10
		// today re-enable the button.
		if (getTime1 == currentTime1) {
			UnityHelper.ShowOrHideBtn (getBtn,false,DataManager.GetStringLangById(510001432),"AnNiu_2");
		}
		else
		{
			UnityHelper.ShowOrHideBtn (getBtn,true,DataManager.GetStringLangById(510001433),"AnNiu(Da)");
		}
	}
	
	private DateTime GetTime(string timeStamp)  
	{
		
		DateTime dtStart = UnityHelper.GetTimeZoneDateTime(); //当地时区
		
		// Appending seven zeros turns seconds into 100-nanosecond ticks, so "60" gives 600000000
		// ticks, which is 60 seconds added to the local time zone start.
		long lTime = long.Parse(timeStamp + "0000000");  
		TimeSpan toNow = new TimeSpan(lTime); //这个时间格式为本地时间
		return dtStart.Add(toNow);
	}  
	
	private void OnClickGetGold()
	{
		GameSession.Instance.SendGetGangGlod ();
	}

	protected override void OnMPEventHandler(MPEventArgs args)
	{
		// Inactive forms ignore events.
		if(!gameObject.activeSelf)
			return;

		if (args.Type == MPETypes.GANG_MANOR_LIST) {
			Dirty(false);
		}
		
		if (args.Type == MPETypes.GANG_MANOR_GET_GOLD) {
			Dirty(false);
		}
	}
	
	private void OnClickMoneyDes1()
	{
		GameTipMoney wind = ZalleVik.MainUILayer.Instance.PushForm( "MoneyTips" ) as GameTipMoney;
		wind.SetMoney(CurrencyType.eGangGold);
	}
}
