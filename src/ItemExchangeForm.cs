/*
 * Lets the player pick an exchange recipe from a list of categories, choose how many times to run
 * it, see the currency and source-item cost scaled by that count, and send the exchange request.
 * ReadyData sorts every Exchange_rate template into 24 category buckets and hands them to
 * gridGoldlst; OnReset then rebuilds that data and clicks either the first category or the one
 * last expanded. MoneyChangeSelect stores the chosen slot in m_exchange and uiItem, which
 * RefreshNeedItems, the quantity handlers and OnClickGoldExchang all read together with resultNum.
 * Item, attribute and exchange-success events set isCombineFlag and mark the form dirty, so the
 * next reset returns to the current category. The isCloseInput and isCloseSlider flags stop the
 * input box and the slider from reprocessing a value the other one just wrote.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class ItemExchangeForm : TableForm
{	
	public UISprite iconGold;
	public UISprite iconGoldQulity;
	public UILabel lblSucRate;
	public UIItemGrid		gridGoldExNeed;//需求列表
	public UIItemGrid gridGoldlst;
	
	Exchange_rate uiItem;

	public List<UIItemData> m_lstDataStruct = new List<UIItemData>();//自定义数据列表
	GridItemSlot[] allItemInfo;

	public static bool bAuotoChoose = true;
	
 	/// <summary>
 	/// Set in Awake and cleared in OnDestroy, so Instance is null before Awake and after
 	/// destruction.
 	/// </summary>
 	static ItemExchangeForm _instance;
    static public ItemExchangeForm Instance 
    {
        get { return _instance; }
    }
	
	public override ZalleVik.FormType GetFormType()
    {
        return FormType.FORM_TYPE_ITEM_EXCHANGE;
    }	
	public override bool ReOpen()
    {
        return true; 
    }
    protected override void Awake()
	{
		base.Awake();
        _instance = this;
		// Paired with the unsubscribe in OnDestroy; the handler ignores events while the form is
		// inactive.
		Hero.MyHero.selfValueMaskObject.onAttrDataChanged += myOnAtrDataChanged;
	}
	protected override void OnOpen()
	{
		// Clearing isCombineFlag makes a later OnReset fall back to the first category instead of
		// curTypeIndex.
		isCombineFlag = false;
		curTypeIndex = 0;
		curSubIndex = 0;
		
		iconGold.spriteName = string.Empty;
		iconGoldQulity.spriteName = string.Empty;
		
		resultNum = 1;
		lblSucRate.text = string.Empty;
		
		gridGoldExNeed.DataProvider = null;
		
		base.OnOpen();
	}
	/// <summary>
	/// List selection callback, ignored while the form is inactive. A null slot clears the icon,
	/// rate and cost grid and drops m_exchange.
	/// </summary>
	public void MoneyChangeSelect(UIItemSlot selected)
	{
		if(gameObject.activeInHierarchy == false)
		    return;

		if(selected != null)
        {
        	curSubIndex = selected.nIndex;
			m_exchange = (ResExchangeItemSlot)selected;
            uiItem = selected.GetItemData<Exchange_rate>();
            // When targetitemid is zero, the selection is stored but nothing on screen changes.
            if (uiItem.targetitemid != 0 )
            {
				lbl_allCanNum.text = string.Format(DataManager.GetStringLangById(510000898),m_exchange.trueCombineNum);

				//目標物品數量	
				uint totalNum = Hero.MyHero.GetItemStorage().GetItemCount(uiItem.targetitemid);	
				lbl_targetNum.text = totalNum.ToString();

				DataManager.GetItemIconPath(uiItem.targetitemid, iconGold);//材料物品ICON
				DataManager.GetItemQualitySprite(uiItem.targetitemid, iconGoldQulity);//材料物品品質框
				
				// sucrate is divided by 100 and truncated. For example, 7550 gives 75.5, which is
				// shown as 75.
				lblSucRate.text = string.Format(DataManager.GetStringLangById(510000899),(uint)(float)((float)uiItem.sucrate / 100));

				// Resetting to 1 first means the cost list built next is for a single exchange.
				ResetInput();

				RefreshNeedItems();//所需材料物品 列表刷新
			}
        }
        else
        {
			iconGold.spriteName = string.Empty;
			iconGoldQulity.spriteName = string.Empty;
			lblSucRate.text = string.Empty;
			
			m_exchange = null;
			gridGoldExNeed.DataProvider = null;
        }
	}
	//=========================兌換輸入框 start=========================
	void ResetInput()
	{
		isCloseSlider = false;
		isCloseInput = false;
		
		resultNum = 1;
		input.value = resultNum.ToString();
		
		isCloseSlider = true;
		slider.value = 0;
		isCloseSlider = false;
	}
	//最大兌換量 = 取[所需材料物品]與[聖物材料素材]最小可兌換數
	public void InputNumChange()
	{
		if (input.value == string.Empty) 
		{
			slider.valueNotOnChange = 0;
			return;
		}

		// Set by SliderValueChange while it writes input.value; the flag is used once and then
		// cleared.
		if (isCloseInput)
		{ 
			isCloseInput = false;
			return;
		}
		
		int inputNum;
		// An unparsable value leaves inputNum at 0, which the clamp below turns into 1.
		int.TryParse(input.value,out inputNum);
		
		if(m_exchange != null)
		{
			// For example, with trueCombineNum 10, typing 25 gives 10 and the slider goes to 1.0;
			// typing 4 puts the slider at 0.4.
			int m = m_exchange.trueCombineNum > 1 ? m_exchange.trueCombineNum : 1;

			//不屬於兌換區間 = 輸入框顯示內容真實的兌換數
			if (inputNum <= 1)
			{
				resultNum = 1;
			}
			//數量超過上限 = 輸入框顯示兌換數上限
			else if (inputNum >= m)
			{
				resultNum = (uint)m;
			}
			else
			{
				resultNum = (uint)inputNum;
			}
			
			
			// If this write raises the change event again, the second pass finds an in-range value
			// and settles on the same result.
			input.value = resultNum.ToString();
			RefreshNeedItems();

			isCloseSlider = true;
			
			// A quantity of 1 maps to slider 0 rather than 1/m, matching ResetInput, so the
			// slider's left end means one.
			if(resultNum == 1)
			{
				slider.value = 0;
			}
			else
			{
				slider.value = resultNum / (float)m;
			}
			
			isCloseSlider = false;
		}
	}
	
	/// <summary>
	/// Maps the slider position to floor(m * value), with a minimum of 1. For example, with m 10, a
	/// value of 0.37 gives 3 and 0.05 gives 0, which is raised to 1.
	/// </summary>
	public void SliderValueChange()
	{ 
		if (isCloseSlider)
		{ 
			isCloseSlider = false;
			return;
		}

		int m = m_exchange.trueCombineNum > 1 ? m_exchange.trueCombineNum : 1;
		
		resultNum = (uint)Math.Floor(m * slider.value);
		
		if(resultNum <= 1)
		{
			resultNum = 1;
		}
		
		RefreshNeedItems();
		// Suppresses InputNumChange for this write so it does not clamp again and move the slider
		// back.
		isCloseInput = true;
		
		input.value = resultNum.ToString();
		
		isCloseInput = false;
	}
	/// <summary>
	/// Raises the quantity by one, capped at m. Both flags are lowered so that, if writing
	/// input.value raises InputNumChange, that handler runs in full and moves the slider.
	/// </summary>
	public void OnClickAddNum()
	{
		if (input.value == string.Empty) 
		{
			return;
		}
		
		resultNum++;
		if(m_exchange != null)
		{
			int m = m_exchange.trueCombineNum > 1 ? m_exchange.trueCombineNum : 1;

			if (resultNum >= m)
			{
				//數量超過上限
				resultNum = (uint)m;
			}
			
			isCloseSlider = false;
			isCloseInput = false;
			
			input.value = resultNum.ToString();
		}
	}
	/// <summary>
	/// The guard keeps the unsigned count from wrapping below zero, and the floor keeps it at 1 or
	/// more.
	/// </summary>
	public void OnClickReduceNum()
	{
		if (input.value == string.Empty) 
		{
			return;
		}
		
		if(resultNum >= 1)
		{
			resultNum--;
			if(resultNum <= 1)
			{
				resultNum = 1;
			}
			
			isCloseSlider = false;
			isCloseInput = false;
			
			input.value = resultNum.ToString();
		}
	}
	
	//=========================兌換輸入框 end ===========================
	
	protected override void OnReset()
	{
		base.OnReset();
		RefreshCurrencyNum();
		RefreshNeedItems();
		ReadyData();
		
		// The true argument includes inactive slots, so indexes stay aligned with the full
		// category list.
		allItemInfo = gridGoldlst.GetComponentsInChildren<GridItemSlot>(true);
		if (allItemInfo.Length > 0)
		{
			if(isCombineFlag)
			{
		        allItemInfo[curTypeIndex].OnClickItem();
			}
			else
			{
				//默认第一个
		        allItemInfo[0].OnClickItem();
			}
		}
	}
	/// <summary>
	/// Makes index the current category and hides the sub-grids of every other category, but only
	/// if that slot is active. It then scrolls the list: indexes 8 to 15 set the drag amount to
	/// 0.5, 16 and above set 0.8, and anything lower resets to the top.
	/// </summary>
	public void ResetGridDistance(int index)
	{
		if(allItemInfo[index].gameObject.activeSelf)
		{
			curTypeIndex = index;

			//隐藏其它
			for (int i = 0; i < allItemInfo.Length; i++)
			{
				if (i != index)
					allItemInfo[i].grid.gameObject.SetActive(false);
			}
		}
		
			
	    gridGoldlst.Reposition();
	    UIScrollView scroll = gridGoldlst.GetComponent<UIScrollView>();
		
		if (scroll != null)
		{
			if(index >= 8 && index < 16)
				scroll.SetDragAmount(0f, 0.5f, false);
			else if(index >= 16) 
				scroll.SetDragAmount(0f, 0.8f, false);
			else
				scroll.ResetPosition();
		}
	}
	/// <summary>
	/// Fills buckets 0 to 23 by the target item's prototype. Type 13/subtype 3 goes by gem attrid
	/// into 1–8 or 19–23. Type 13/subtype 8 goes to 0. Type 31 with subtypes 1, 3, 5 and 7 goes to
	/// 9–12. Type 13/subtype 4 goes by blueprint part 0–5 into 13–18. Templates that match none of
	/// these, or have targetitemid 0, are skipped.
	/// </summary>
	private void ReadyData()
	{
		m_lstDataStruct.Clear();
		Dictionary<int, List<UIItemData>> lstData = new Dictionary<int, List<UIItemData>>();
		// Every key is created up front so each Add below finds a list and empty categories still
		// exist.
		for(int i = 0; i <= 23; ++ i)
			lstData.Add(i, new List<UIItemData>());

		foreach(Exchange_rate item in Exchange_rate.mTemplateList)
        {
			if (item.targetitemid != 0)
			{
				ItemPrototype proto = DataManager.GetItemPrototype(item.targetitemid);
				if (proto.type == 13 && proto.subType == 3)
				{
					ItemGem gem;
					if(ItemGem.mTemplateList.TryGetValue(item.targetitemid,out gem))
					{
						switch((int)gem.attrid)
						{
							case 6: lstData[1].Add(item); break;
							case 7: lstData[2].Add(item); break;
							case 9: lstData[3].Add(item); break;
							case 10: lstData[4].Add(item); break;
							case 11: lstData[5].Add(item); break;
							case 13: lstData[6].Add(item); break;
							case 8: lstData[7].Add(item); break;
							case 12: lstData[8].Add(item); break;
							case 0: lstData[19].Add(item);break;
							case 1: lstData[20].Add(item);break;
							case 2: lstData[21].Add(item);break;
							case 3: lstData[22].Add(item);break;
							case 4: lstData[23].Add(item);break;
						}
					}
				}
				else if (proto.type == 13 && proto.subType == 8)
				{
					lstData[0].Add(item);
				}
				else if (proto.type == 31 && proto.subType == 1)
				{
					lstData[9].Add(item);
				}
				else if (proto.type == 31 && proto.subType == 3)
				{
					lstData[10].Add(item);
				}
				else if (proto.type == 31 && proto.subType == 5)
				{
					lstData[11].Add(item);
				}
				else if (proto.type == 31 && proto.subType == 7)
				{
					lstData[12].Add(item);
				}
				else
				{
					ItemBlueprint itemBlueprint;
					if(proto.type == 13 && proto.subType == 4 && ItemBlueprint.mTemplateList.TryGetValue(proto.itemId,out itemBlueprint))
					{
						if(itemBlueprint.part == 0)
						{
					        lstData[13].Add(item);
						}
						else if(itemBlueprint.part == 1)
						{
					        lstData[14].Add(item);
						}
						else if(itemBlueprint.part == 2)
						{
					        lstData[15].Add(item);
						}
						else if(itemBlueprint.part == 3)
						{
					        lstData[16].Add(item);
						}
						else if(itemBlueprint.part == 4)
						{
					        lstData[17].Add(item);
						}
						else if(itemBlueprint.part == 5)
						{
					        lstData[18].Add(item);
						}
					}
				}
			}
        }

		// One LstData is built per bucket in key order, so the grid receives the categories as 0
		// to 23.
		for (int i = 0; i <= 23; ++i)
		{
            LstData data = new LstData();
            if (i > 0)
            {
                data.icon = "mu_gem_1";
                switch (i)
                {
                    case 1: data.name = DataManager.GetStringLangById(510000900); break;
                    case 2: data.name = DataManager.GetStringLangById(510000901); break;
                    case 3: data.name = DataManager.GetStringLangById(510000902); break;
                    case 4: data.name = DataManager.GetStringLangById(510000903); break;
                    case 5: data.name = DataManager.GetStringLangById(510000904); break;
                    case 6: data.name = DataManager.GetStringLangById(510000905); break;
                    case 7: data.name = DataManager.GetStringLangById(520000541); break;
                    case 8: data.name = DataManager.GetStringLangById(520000542); break;
					case 9: data.name = DataManager.GetStringLangById(70000030); break;
					case 10: data.name = DataManager.GetStringLangById(70000031); break;
					case 11: data.name = DataManager.GetStringLangById(70000032); break;
					case 12: data.name = DataManager.GetStringLangById(70000033); break;
					case 13: data.name = DataManager.GetStringLangById(6000005); break;
					case 14: data.name = DataManager.GetStringLangById(6000003); break;
					case 15: data.name = DataManager.GetStringLangById(6000001); break;
					case 16: data.name = DataManager.GetStringLangById(6000002); break;
					case 17: data.name = DataManager.GetStringLangById(6000006); break;
					case 18: data.name = DataManager.GetStringLangById(6000004); break;
					case 19: data.name = DataManager.GetStringLangById(98353000); break;//火宝石
					case 20: data.name = DataManager.GetStringLangById(98353001); break;//水宝石
					case 21: data.name = DataManager.GetStringLangById(98353002); break;//风宝石
					case 22: data.name = DataManager.GetStringLangById(98353003); break;//地宝石
					case 23: data.name = DataManager.GetStringLangById(98353004); break;//光暗宝石
                }
                // Only buckets 1 to 8 get the extra suffix string.
                if(i < 9)
				    data.name += DataManager.GetStringLangById(510000906);//属性
			}
            else if (i == 0)
            {
                // Bucket 0 has its own icon and name; all the others share one icon.
                data.icon = "exchange_star";
			    data.name = DataManager.GetStringLangById(510000907);//星象
            }
            // Empty buckets are still added, so the list always holds 24 entries.
            data.Data = lstData[i];
            m_lstDataStruct.Add(data);//添加自定义数据列表
		}
        gridGoldlst.DataProvider = m_lstDataStruct;
	}
	
	protected override void OnClose()
	{
		base.OnClose();
	}
    void OnDisable()
    {
    }
    private void OnDestroy()
    {
        _instance = null;
		Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= myOnAtrDataChanged;
    }
    private void OnClickClose()
    {
        SafeClose(FormType.FORM_TYPE_ITEM_EXCHANGE);
    }
    private int SortCompare(UIItemData item1, UIItemData item2)
    {
        int iRet = 1;
        Item leftItem = (Item)item1;
        Item rightItem = (Item)item2;
        return 0;
    }

	public bool isCombineFlag;
	public int curTypeIndex;
	public int curSubIndex;
	private ResExchangeItemSlot m_exchange;//玩家已经选中的兌換道具
	
	public UILabel lbl_targetNum;
	public UILabel lbl_allCanNum;

	public UnityEngine.GameObject 		sfx_UpdateDis;//兌換聖物閃光特效
	
	/// <summary>
	/// Only attribute ids 16, 17 and 18 cause a refresh, and only while the form is active.
	/// </summary>
	void myOnAtrDataChanged(uint attrId)
    {
		if(gameObject.activeInHierarchy == false)
		    return;

		if (attrId == 16 || attrId == 17 || attrId == 18)
        {
			isCombineFlag = true;
            Dirty(true);
        }
    }
	
    /// <summary>
    /// UI消息响应（UI事件）
    /// </summary>
    /// <param name="args"></param>
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Checks activeSelf rather than activeInHierarchy, so events are still handled when a
        // parent object is inactive.
        if(gameObject.activeSelf == false)
			return;
		
		// isCombineFlag makes the dirty refresh reopen curTypeIndex instead of the first category.
		if (args.Type == MPETypes.ITEM_ADD || args.Type == MPETypes.ITEM_REMOVE || args.Type == MPETypes.ITEM_UPDATE)
		{
			isCombineFlag = true;
			Dirty(true);
		}
		
        if (args.Type == MPETypes.EQUIP_EXCHANGE_SUC)//兑换金币
        {
			isCombineFlag = true;
			Dirty(true);
        }
		
		if(args.Type == MPETypes.BLOOD_EXCHANGE_SUC)
		{
			// The effect is parented to the target icon, drawn in front of it, and destroyed after
			// two seconds.
			GameObject update = NGUITools.AddChild(iconGold.gameObject, sfx_UpdateDis);
			SFXRenderQueue queue = update.AddComponent<SFXRenderQueue>();
			queue.m_order = SFXRenderQueue.RenderOrder.FRONT;
			queue.m_type = SFXRenderQueue.RenderType.MESHES_AND_PARTICLES;
			queue.Target = iconGold;

			GameObject.Destroy(update,2f);
			AudioController.Play("ui_20");//兌換成功，播放升级聲音
			
			isCombineFlag = true;//有屬性元素可以兌換
			Dirty(true);
		}
		
		if(args.Type == MPETypes.ITEMSTORAGE_LOAD)
		{
			isCombineFlag = true;//兌換聖物需要刷新金幣和材料數量
			Dirty(true);
		}
    }
	
	//刷新材料列表
    private void RefreshNeedItems()
    {
		// Does nothing until a recipe has been selected, leaving the previous list in place. The
		// currency entry is always listed; the source item is listed only when CreateGameItemData
		// returns a value. Both amounts are multiplied by resultNum, so a cost of 500 run 3 times
		// shows 1500.
		if(uiItem != null)
		{
	        List<UIItemData> needList = new List<UIItemData>();
			
			UIGameItemData moneyItem = new UIGameItemData();
			moneyItem.currencyType = (CurrencyType)uiItem.srcmoneytype;
			moneyItem.number = uiItem.srcmoneycount * resultNum;//兌換倍率數
			moneyItem.bConsume = true;
			needList.Add(moneyItem);
			
	        UIGameItemData itemSrc = Item.CreateGameItemData(uiItem.srcitemid, uiItem.srcitemcount * resultNum);
	        if (itemSrc != null)
	        {
				itemSrc.bConsume = true;
	            needList.Add(itemSrc);
	        }
			
			gridGoldExNeed.DataProvider = needList;
		}
	}
	//兌換消息通知
	public uint resultNum;//兌換數量
	/// <summary>
	/// Checks in order: a recipe is selected, the input is not empty, enough source items
	/// (otherwise the item guide opens), and enough money. If money is short, it returns silently
	/// for money type 2 and otherwise opens a buy form for the shortfall. Only when all checks pass
	/// does it send m_exchange's id with resultNum.
	/// </summary>
	void OnClickGoldExchang()
	{
		if(uiItem == null)
		{
	        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000909), true);
			return;
		}
		
		if (input.value == string.Empty) 
		{
		  	HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(349), true);
			return;
		}
		
		//材料數量不足，打開物品引場
		uint ownedCount = Hero.MyHero.GetItemStorage().GetItemCount(uiItem.srcitemid);
		if (ownedCount < uiItem.srcitemcount * resultNum)
		{
			ItemGuideView form =  MainUILayer.Instance.PushFormOne("ItemGuideView") as ItemGuideView;
			form.Show(uiItem.srcitemid);
			
			return;
		}
		
		//金錢數量不足，打開兌換彈出
		if (Hero.MyHero.GetMoney(uiItem.srcmoneytype) < uiItem.srcmoneycount * resultNum)
		{
			//默认自动使用游戏币受到，双击金币已屏蔽
			if (uiItem.srcmoneytype == 2)
				return;
			
			BuyForm form = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY) as BuyForm;
		    // The amount to buy is the shortfall, for example 1500 needed minus 1200 owned gives
		    // 300.
		    form.Show(uiItem.srcmoneytype, 8, (uint)(uiItem.srcmoneycount * resultNum - Hero.MyHero.GetMoney(uiItem.srcmoneytype)));
			return;
		}

		if (m_exchange != null)
		{
			//发送兌換請求
				
			GameSession.Instance.m_ItemHandler.SendMoneyExchange(m_exchange.uiItem.id, resultNum);//MONEY_TYPE_GOLD = 1,MONEY_TYPE_DIAMOND = 2
		}
		else
		{
	        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000909), true);
			return;
		}
	}
	
	/// <summary>
	/// Opens the item guide for the current recipe's source item.
	/// </summary>
	void OnClickBuyMatrial()
	{
        ItemGuideView form =  MainUILayer.Instance.PushFormOne("ItemGuideView") as ItemGuideView;
        form.Show(uiItem.srcitemid);
	}
	
	void OnClickFAQ()
	{
		FAQForm faq = MainUILayer.Instance.PushForm("UIFAQ") as FAQForm;
        faq.ShowDATA(FAQTYPE.itemExchange);
	}
	
	/// <summary>
	/// Shows tips for one unit of the current recipe's target item.
	/// </summary>
	void OnClickShowTips()
	{
		GameTipItem item = (MainUILayer.Instance.PushForm("GameTips")) as GameTipItem;
		UIGameItemData data1 = Item.CreateGameItemData(uiItem.targetitemid, 1);
		item.SetItem(data1.pItem, 7, true);
	}
	
	public UIInput	input;
    public UISlider slider;
	
	/// <summary>
	/// Each flag is raised before code writes the other control and is cleared by the handler that
	/// honours it.
	/// </summary>
	private bool isCloseInput;
	private bool isCloseSlider;
	
	private const int Type_Max = 23;
}
