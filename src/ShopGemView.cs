/*
 * Runs a three-tab shop (normal, bind, silver) whose goods come from per-tab id lists held by the
 * item handler. Picking a tab sets curShopType and dirties the form. The next OnReset clears that
 * list and asks the server for it, and the SHOP_GET_INFO reply builds one top tab per goods class
 * in ReadyTopData. Selecting a class filters the goods in ShowData, selecting a good fills the
 * detail panel and resets the quantity, and OnClickBuy checks balance and purchase limit before
 * sending the order. ProcessFuncOp stores a target tab, class and item that steer these
 * selections; CleanTarget drops them once the user picks something else.
 */
using System;
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

public class ShopGemView : TableForm
{
	public static ShopGemView Instance
	{
		get
		{
			return ShopGemView.mInstance;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		ShopGemView.mInstance = this;
		this.ShopGrid._OnSelect += this.BigTypeChangeSelect;
		this.topGrid._OnSelect += this.TopChangeSelect;
		this.topGrid.DataProvider = null;
		this.topGrid.AutoSelect = true;
		this.ShopGrid.AutoSelect = true;
	}

	private void ResetViewPostion()
	{
		UIScrollView uiscrollView = NGUITools.FindInParents<UIScrollView>(this.ShopGrid.gameObject);
		if (uiscrollView != null)
		{
			uiscrollView.ResetPosition();
		}
	}

	public void TopChangeSelect(UIItemSlot selected)
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		if (selected != null)
		{
			this.curTopSlot = (selected as ShopTopSlot);
			// Selecting the same class again skips the rebuild; a different class updates
			// m_itemType before ShowData filters by it.
			if ((uint)this.m_itemType != this.curTopSlot.data.type)
			{
				this.m_itemType = (ShowNormalView.shopItemType)this.curTopSlot.data.type;
				// A pending target class that no longer matches is discarded; with no target, the
				// goods grid goes back to auto-selection.
				if (this.targetSubPage != 0)
				{
					if (this.m_itemType != (ShowNormalView.shopItemType)this.targetSubPage)
					{
						this.CleanTarget();
					}
				}
				else
				{
					this.ShopGrid.AutoSelect = true;
				}
				this.ShowData();
			}
		}
	}

	private void ReadyTopData()
	{
		this.topDataList.Clear();
		Dictionary<uint, uint> nameIdByClass = new Dictionary<uint, uint>();
		List<uint> goodsIds = null;
		if (this.curShopType == ShopItem.ShopType.e_shop_normal)
		{
			goodsIds = Hero.MyHero.GameServerSession.m_ItemHandler.m_ShoplistNormalMarket;
		}
		else if (this.curShopType == ShopItem.ShopType.e_shop_bind)
		{
			goodsIds = Hero.MyHero.GameServerSession.m_ItemHandler.m_ShoplistBindMarket;
		}
		else if (this.curShopType == ShopItem.ShopType.e_shop_silver)
		{
			goodsIds = Hero.MyHero.GameServerSession.m_ItemHandler.m_ShoplistSilverMarket;
		}
		// goodsIds is null if curShopType is none, so this must run only after a shop tab is chosen.
		for (int i = 0; i < goodsIds.Count; i++)
		{
			UIItemData uiitemData;
			if (ShopItem.mTemplateList.TryGetValue(goodsIds[i], out uiitemData))
			{
				ShopItem shopItem = uiitemData as ShopItem;
				// One entry per class: a later good of the same class overwrites the name id, so
				// goods with classes 1, 1, 2 yield two top tabs.
				nameIdByClass[shopItem.cls] = shopItem.itemDesId;
			}
		}
		Dictionary<uint, uint>.Enumerator enumerator = nameIdByClass.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ShopTopData item = new ShopTopData
			{
				type = enumerator.Current.Key,
				nameid = enumerator.Current.Value
			};
			this.topDataList.Add(item);
		}
		enumerator.Dispose();
		UIItemData data = null;
		// Only while a jump from ProcessFuncOp is pending is the class from targetSubPage searched
		// for; a match is selected explicitly with auto-selection off, otherwise the grid
		// auto-selects.
		if (this.topDataList.Count > 0 && this.funcTargetOp != null)
		{
			for (int j = 0; j < this.topDataList.Count; j++)
			{
				if ((long)((ulong)(this.topDataList[j] as ShopTopData).type) == (long)this.targetSubPage)
				{
					data = this.topDataList[j];
					break;
				}
			}
		}
		if (data != null)
		{
			this.topGrid.AutoSelect = false;
			this.topGrid.DataProvider = this.topDataList;
			this.topGrid.SelectItemSlotWithData(data, true);
		}
		else
		{
			this.topGrid.AutoSelect = true;
			this.topGrid.DataProvider = this.topDataList;
		}
	}

	public void BigTypeChangeSelect(UIItemSlot selected)
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		if (selected != null)
		{
			this.curTypeSlot = (selected as GoodsItemSlot);
			this.goodsItem = this.curTypeSlot.goodsItem;
			// Choosing any good other than the pending target item cancels the whole target.
			if (this.targetItemid != 0U && this.goodsItem.itemid != this.targetItemid)
			{
				this.CleanTarget();
			}
			ItemPrototype entry = ItemPrototype.GetEntry(this.curTypeSlot.goodsItem.itemid);
			this.detail_Title.text = DataManager.GetStringLangById(entry.nameId);
			this.detail_Title.color = DataManager.GetItemQualityTextColor(entry.quality);
			if (this.lbl_des != null)
			{
				// The leading bracketed hex is an NGUI colour tag applied to the description text.
				this.lbl_des.text = string.Format("[5A5A6EFF]{0}", DataManager.GetStringLangById(entry.baseDesc));
			}
			// Each new selection restarts the quantity at 1, which also recomputes the total
			// price.
			this.ResetInput();
		}
	}

	public override bool ReOpen()
	{
		return true;
	}

	private void OnDestroy()
	{
		ShopGemView.mInstance = null;
		this.ShopGrid._OnSelect -= this.BigTypeChangeSelect;
	}

	protected override void OnOpen()
	{
		this.isEnterFirst = true;
		base.OnOpen();
		this.topGrid.DataProvider = null;
		// Subscribed here and removed in OnClose, so balance changes reach the form only while it
		// is open.
		Hero.MyHero.selfValueMaskObject.onAttrDataChanged += this.mySelfOnAtrDataChanged;
	}

	protected override void OnClose()
	{
		base.OnClose();
		// With no tab chosen, the next OnReset just empties the goods grid.
		this.curShopType = ShopItem.ShopType.e_shop_none;
		Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= this.mySelfOnAtrDataChanged;
		this.CleanTarget();
	}

	/// <summary>
	/// Turns on the toggle at index and turns off all others; an index outside the array turns them
	/// all off.
	/// </summary>
	private void ShowTog(int index)
	{
		for (int i = 0; i < this.togs.Length; i++)
		{
			if (i == index)
			{
				this.togs[i].value = true;
			}
			else
			{
				this.togs[i].value = false;
			}
		}
	}

	public void OnClickNormalShop()
	{
		this.SetShopType(ShopItem.ShopType.e_shop_normal);
		this.ShowYinBiActive(false);
		this.ShowTog(0);
	}

	public void OnClickBlindGemShop()
	{
		this.SetShopType(ShopItem.ShopType.e_shop_bind);
		this.ShowYinBiActive(false);
		this.ShowTog(1);
	}

	public void OnClickSliverShop()
	{
		this.SetShopType(ShopItem.ShopType.e_shop_silver);
		this.ShowYinBiActive(true);
		this.ShowTog(2);
	}

	private void ShowYinBiActive(bool isShow)
	{
		// Toggle 2 belongs to the silver shop: it is shown alone when isShow is true and hidden
		// while the others show otherwise; the grid is then repositioned to close the gap.
		for (int i = 0; i < this.togs.Length; i++)
		{
			if (i == 2)
			{
				this.togs[i].gameObject.SetActive(isShow);
			}
			else
			{
				this.togs[i].gameObject.SetActive(!isShow);
			}
		}
		this.togGrid.Reposition();
	}

	private void SetShopType(ShopItem.ShopType type = ShopItem.ShopType.e_shop_none)
	{
		AudioController.Play("ui_45");
		// A pending target for another tab is dropped; with no target the goods grid returns to
		// auto-selection.
		if (this.targetShopType != ShopItem.ShopType.e_shop_none)
		{
			if (this.targetShopType != type)
			{
				this.CleanTarget();
			}
		}
		else
		{
			this.ShopGrid.AutoSelect = true;
		}
		this.curShopType = type;
		// isEnterFirst together with Dirty makes the next OnReset clear and re-request this tab's
		// list.
		this.isEnterFirst = true;
		base.Dirty(true);
	}

	protected override void OnReset()
	{
		base.OnReset();
		if (this.curShopType == ShopItem.ShopType.e_shop_none)
		{
			this.ShopGrid.DataProvider = null;
			return;
		}
		// On the first reset after choosing a tab, the cached list is cleared, the server is asked
		// for it with the tab's request type, and both grids are emptied until SHOP_GET_INFO
		// arrives. Later resets, such as after SHOP_UPDATA, only rebuild from the cached list.
		if (this.isEnterFirst)
		{
			this.isEnterFirst = false;
			if (this.curShopType == ShopItem.ShopType.e_shop_normal)
			{
				Hero.MyHero.GameServerSession.m_ItemHandler.m_ShoplistNormalMarket.Clear();
				Hero.MyHero.GameServerSession.m_ItemHandler.SendGetShopListByType(6U, false, false);
			}
			else if (this.curShopType == ShopItem.ShopType.e_shop_bind)
			{
				Hero.MyHero.GameServerSession.m_ItemHandler.m_ShoplistBindMarket.Clear();
				Hero.MyHero.GameServerSession.m_ItemHandler.SendGetShopListByType(13U, false, false);
			}
			else if (this.curShopType == ShopItem.ShopType.e_shop_silver)
			{
				Hero.MyHero.GameServerSession.m_ItemHandler.m_ShoplistSilverMarket.Clear();
				Hero.MyHero.GameServerSession.m_ItemHandler.SendGetShopListByType(14U, false, false);
			}
			this.topGrid.DataProvider = null;
			this.ShopGrid.DataProvider = null;
		}
		else
		{
			this.ShowData();
		}
		this.ShowOwnMoney();
		this.RefreshCurrencyNum();
	}

	private void ShowData()
	{
		AudioController.Play("ui_45");
		this.m_listGoods.Clear();
		List<uint> goodsIds = null;
		if (this.curShopType == ShopItem.ShopType.e_shop_normal)
		{
			goodsIds = Hero.MyHero.GameServerSession.m_ItemHandler.m_ShoplistNormalMarket;
		}
		else if (this.curShopType == ShopItem.ShopType.e_shop_bind)
		{
			goodsIds = Hero.MyHero.GameServerSession.m_ItemHandler.m_ShoplistBindMarket;
		}
		else if (this.curShopType == ShopItem.ShopType.e_shop_silver)
		{
			goodsIds = Hero.MyHero.GameServerSession.m_ItemHandler.m_ShoplistSilverMarket;
		}
		int i = 0;
		// Keeps only goods whose class equals the selected top tab; ids without a template are
		// skipped.
		while (i < goodsIds.Count)
		{
			UIItemData uiitemData;
			if (ShopItem.mTemplateList.TryGetValue(goodsIds[i], out uiitemData) && (long)((ulong)(uiitemData as ShopItem).cls) == (long)this.m_itemType)
			{
				this.m_listGoods.Add(uiitemData);
			}
			i++;
		}
		UIItemData data = null;
		i = 0;
		// i is reused: after the search it holds the index of the target good, and that value is
		// passed to SetDragAmount.
		if (this.m_listGoods.Count > 0 && this.funcTargetOp != null && this.targetItemid != 0U)
		{
			while (i < this.m_listGoods.Count)
			{
				if ((this.m_listGoods[i] as ShopItem).itemid == this.targetItemid)
				{
					data = this.m_listGoods[i];
					break;
				}
				i++;
			}
		}
		if (data != null)
		{
			this.ShopGrid.AutoSelect = false;
			this.ShopGrid.DataProvider = this.m_listGoods;
			this.ShopGrid.SelectItemSlotWithData(data, true);
			this.ShopGrid.InitPos(false);
			UIScrollView component = this.ShopGrid.GetComponent<UIScrollView>();
			if (component != null)
			{
				component.SetDragAmount((float)i);
			}
		}
		else
		{
			this.ShopGrid.DataProvider = this.m_listGoods;
			this.ShopGrid.InitPos(false);
		}
	}

	private void ShowOwnMoney()
	{
		// Balance, both currency icons and the title follow the tab, not the selected good; with
		// no tab, the previous ownNum stays on the label.
		if (this.curShopType == ShopItem.ShopType.e_shop_normal)
		{
			this.ownNum = (uint)Hero.MyHero.GetMoney((uint)CurrencyType.eGold);
			DataManager.GetIconPathByMoneyType(this.sp_ownMoney, CurrencyType.eGold, true);
			DataManager.GetIconPathByMoneyType(this.sp_costMoney, CurrencyType.eGold, true);
			this.lbl_title.text = DataManager.GetStringLangById(510001548U);
		}
		else if (this.curShopType == ShopItem.ShopType.e_shop_bind)
		{
			this.ownNum = (uint)Hero.MyHero.GetMoney((uint)CurrencyType.eBindGold);
			DataManager.GetIconPathByMoneyType(this.sp_ownMoney, CurrencyType.eBindGold, true);
			DataManager.GetIconPathByMoneyType(this.sp_costMoney, CurrencyType.eBindGold, true);
			this.lbl_title.text = DataManager.GetStringLangById(510001549U);
		}
		else if (this.curShopType == ShopItem.ShopType.e_shop_silver)
		{
			this.ownNum = (uint)Hero.MyHero.GetMoney((uint)CurrencyType.eSilver);
			DataManager.GetIconPathByMoneyType(this.sp_ownMoney, CurrencyType.eSilver, true);
			DataManager.GetIconPathByMoneyType(this.sp_costMoney, CurrencyType.eSilver, true);
			this.lbl_title.text = DataManager.GetStringLangById(98319110U);
		}
		this.lblMoney.text = this.ownNum.ToString();
	}

	private void OnClickBuy()
	{
		if (this.input.value == string.Empty)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(349U), true);
			return;
		}
		CurrencyType currency = (CurrencyType)this.goodsItem.currency;
		int ownMoney = 0;
		// Reads the balance of the good's own currency; a currency not listed here leaves it at 0,
		// so any nonzero price is refused below without a message.
		if (currency == CurrencyType.eSilver)
		{
			ownMoney = Hero.MyHero.GetMoney((uint)CurrencyType.eSilver);
		}
		else if (currency == CurrencyType.eBindGold)
		{
			ownMoney = Hero.MyHero.GetMoney((uint)CurrencyType.eBindGold);
		}
		else if (currency == CurrencyType.eGold)
		{
			ownMoney = Hero.MyHero.GetMoney((uint)CurrencyType.eGold);
		}
		else if (currency == CurrencyType.eGangContribute)
		{
			if (Hero.MyHero.m_gang == null)
			{
				ownMoney = 0;
			}
			else
			{
				ownMoney = Hero.MyHero.m_gang.GetGangContribute();
			}
		}
		else if (currency == CurrencyType.eMasterShiSheng)
		{
			ownMoney = (int)GameSession.Instance.m_masterHandler.m_selfInfo.shishengSore;
		}
		else if (currency == CurrencyType.eArenaCurrency)
		{
			ownMoney = Hero.MyHero.GetMoney((uint)currency);
		}
		else if (currency == CurrencyType.eDemonScore)
		{
			ownMoney = Hero.MyHero.GetMoney((uint)currency);
		}
		// The total is computed in uint and compared as long; e.g. 5 at 120 is 600, which a
		// balance of 500 refuses with the currency's own message.
		uint totalPrice = this.ResultNum * this.goodsItem.sellprice;
		if ((long)ownMoney < (long)((ulong)totalPrice))
		{
			if (currency == CurrencyType.eSilver)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001547U), true);
			}
			else if (currency == CurrencyType.eGold)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001273U), true);
			}
			else if (currency == CurrencyType.eBindGold)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001278U), true);
			}
			else if (currency == CurrencyType.eGangContribute)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001274U), true);
			}
			else if (currency == CurrencyType.eMasterShiSheng)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001275U), true);
			}
			else if (currency == CurrencyType.eArenaCurrency)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001276U), true);
			}
			else if (currency == CurrencyType.eDemonScore)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001550U), true);
			}
			return;
		}
		uint id = this.goodsItem.id;
		if (this.goodsItem.playerLimitNum > 0U)
		{
			uint boughtNum = 0U;
			// The bought count comes from the bind limit table, falling back to the normal one,
			// and stays 0 if neither holds the good.
			if (!GameSession.Instance.m_ItemHandler.m_ShopBindLimitDic.TryGetValue(this.goodsItem.id, out boughtNum))
			{
				GameSession.Instance.m_ItemHandler.m_ShopNormalLimitDic.TryGetValue(this.goodsItem.id, out boughtNum);
			}
			// The subtraction is unsigned, so buying past the limit wraps; cast to int it turns
			// negative and is clamped to 0, e.g. limit 3 with 5 bought gives -2, then 0.
			int leftNum = (int)(this.goodsItem.playerLimitNum - boughtNum);
			if (leftNum <= 0)
			{
				leftNum = 0;
			}
			if ((long)((ulong)this.resultNum) > (long)leftNum)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335171U), true);
				return;
			}
		}
		Hero.MyHero.GameServerSession.m_ItemHandler.SendBuyItem(id, this.resultNum);
	}

	public uint ResultNum
	{
		get
		{
			return this.resultNum;
		}
		set
		{
			this.resultNum = value;
			// resultNum is always stored, but with no good selected the total label is left
			// unchanged.
			if (this.curTypeSlot == null)
			{
				return;
			}
			uint totalPrice = this.resultNum * this.curTypeSlot.goodsItem.sellprice;
			this.lbl_allPrice.text = totalPrice.ToString();
			// The total turns red when it exceeds ownNum, the balance of the current tab's
			// currency as set by ShowOwnMoney.
			if (totalPrice > this.ownNum)
			{
				this.lbl_allPrice.color = Color.red;
			}
			else
			{
				this.lbl_allPrice.color = new Color(0.84313726f, 0.84313726f, 0.84313726f);
			}
		}
	}

	private void ResetInput()
	{
		this.ResultNum = 1U;
		this.input.value = this.ResultNum.ToString();
	}

	public void InputNumChange()
	{
		if (this.input.value == string.Empty)
		{
			return;
		}
		// A failed parse leaves inputNum at 0, which RectifyNum raises to 1, so unreadable text
		// becomes a quantity of 1.
		int.TryParse(this.input.value, out this.inputNum);
		this.ResultNum = (uint)this.inputNum;
		this.RectifyNum();
	}

	public void OnClickAddNum()
	{
		if (this.input.value == string.Empty)
		{
			return;
		}
		this.ResultNum += 1U;
		this.RectifyNum();
	}

	public void OnClickReduceNum()
	{
		if (this.input.value == string.Empty)
		{
			return;
		}
		// Stepping down from 1 gives 0, which RectifyNum puts back to 1.
		if (this.ResultNum >= 1U)
		{
			this.ResultNum -= 1U;
			this.RectifyNum();
		}
	}

	private void RectifyNum()
	{
		// Quantities are kept at 1 or more and written back into the input box.
		if (this.ResultNum <= 1U)
		{
			this.ResultNum = 1U;
		}
		this.input.value = this.ResultNum.ToString();
	}

	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_SHOP_PVP_VIEW;
	}

	private void OnClickClose()
	{
		Form.SafeClose(FormType.FORM_TYPE_SHOP_PVP_VIEW);
	}

	private void mySelfOnAtrDataChanged(uint attrId)
	{
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		// For these attribute ids, the balance and currency display are refreshed and the typed
		// quantity reapplied, so the total's colour follows the new balance.
		if (attrId == 24U || attrId == 20U || attrId == 16U || attrId == 17U || attrId == 18U || attrId == 19U)
		{
			this.ShowOwnMoney();
			this.RefreshCurrencyNum();
			this.InputNumChange();
		}
	}

	protected override void OnMPEventHandler(MPEventArgs args)
	{
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		if (args.Type == MPETypes.SHOP_UPDATA || args.Type == MPETypes.SHOP_UPDATE_LIMIT)
		{
			base.Dirty(true);
		}
		if (args.Type == MPETypes.MASTERUPDATE)
		{
			base.Dirty(true);
		}
		if (args.Type == MPETypes.SHOP_GET_INFO)
		{
			// SHOP_GET_INFO marks the arrival of the requested list, so the class tabs are built
			// at this point.
			this.ReadyTopData();
		}
		if (args.Type == MPETypes.ITEMSTORAGE_LOAD)
		{
			// Reapplies the last typed quantity so the total is recoloured against the current
			// balance.
			this.ResultNum = (uint)this.inputNum;
		}
	}

	private void CleanTarget()
	{
		// targetShopType is always cleared; the other target fields and grid auto-selection are
		// reset only when a jump from ProcessFuncOp was pending.
		this.targetShopType = ShopItem.ShopType.e_shop_none;
		if (this.funcTargetOp != null)
		{
			this.targetSubPage = 0;
			this.targetItemid = 0U;
			this.funcTargetOp = null;
			if (!this.ShopGrid.AutoSelect)
			{
				this.ShopGrid.AutoSelectReq(true);
			}
			if (!this.topGrid.AutoSelect)
			{
				this.topGrid.AutoSelectReq(true);
			}
		}
		else
		{
			this.targetItemid = 0U;
		}
	}

	public void ProcessFuncOp(string targetFunOp, uint itemid)
	{
		// The text before the first '_' names the tab and an optional second part gives the class
		// id; e.g. "NormalShop_3" opens the normal tab and targets class 3. Without a second part,
		// targetSubPage keeps its previous value. A non-numeric second part makes int.Parse throw,
		// and an unknown name stores the target but opens no tab.
		string[] parts = targetFunOp.Split(new char[]
		{
			'_'
		});
		this.funcTargetOp = parts[0];
		this.targetItemid = itemid;
		if (parts.Length >= 2)
		{
			this.targetSubPage = int.Parse(parts[1]);
		}
		if (this.funcTargetOp != null)
		{
			if (this.funcTargetOp.CompareTo("NormalShop") == 0)
			{
				this.targetShopType = ShopItem.ShopType.e_shop_normal;
				this.OnClickNormalShop();
				return;
			}
			if (this.funcTargetOp.CompareTo("BindGemShop") == 0)
			{
				this.targetShopType = ShopItem.ShopType.e_shop_bind;
				this.OnClickBlindGemShop();
				return;
			}
			if (this.funcTargetOp.CompareTo("SliverShop") == 0)
			{
				this.targetShopType = ShopItem.ShopType.e_shop_silver;
				this.OnClickSliverShop();
			}
		}
	}

	private static ShopGemView mInstance;

	public UIItemGrid ShopGrid;

	public UILabel lblMoney;

	public GoodsItemSlot[] allItemInfo;

	private GoodsItemSlot curTypeSlot;

	public ShopItem goodsItem;

	private uint ownNum;

	private List<UIItemData> m_listGoods = new List<UIItemData>();

	public ShowNormalView.shopItemType m_itemType;

	public UIItemGrid topGrid;

	public ShopTopSlot[] allTopItemInfo;

	private ShopTopSlot curTopSlot;

	public List<UIItemData> topDataList = new List<UIItemData>();

	private string funcTargetOp;

	private uint targetItemid;

	private int targetSubPage;

	private ShopItem.ShopType targetShopType;

	public UILabel lbl_des;

	public UILabel detail_Title;

	public UIToggle[] togs;

	public UIGrid togGrid;

	private ShopItem.ShopType curShopType;

	private bool isEnterFirst;

	public UISprite sp_ownMoney;

	public UISprite sp_costMoney;

	public UILabel lbl_title;

	public UIInput input;

	public UILabel lbl_allPrice;

	public uint resultNum;

	private int inputNum;
}
