/*
 * Shows first-charge rewards grouped by days since the charge, with one toggle per day. On open,
 * UpdateBenefit marks benefits whose day has come as collectible. InitAwardData then picks a day,
 * fills the reward grid from that day's item box and sets the confirm button's look. The day
 * handlers and BENEFIT_UPDATE events redraw through the same lookups. m_selectDay holds the chosen
 * day across these calls and indexes m_buttonDays.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;

public class FirstChargeAward : TableForm
{
	public UIItemGrid GridRward;
	public UIButton m_confirm;
	public UIToggle[] m_buttonDays;
    public UILabel iconBtnLable;
    public UISprite iconBtnBG;
    //苹果审核开关
    public UISprite m_bg_ios;
    public UISprite m_bg; 

	/// <summary>
	/// -1 means no day is chosen yet. InitAwardData then picks one from the benefit state.
	/// </summary>
	private int m_selectDay = _noSelected;
	const int _noSelected = -1;

    public FirstChargeAward()
    {

    }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_FIRSTCHARGEFORM;
    }

    protected override void Awake()
    {
        base.Awake();
    }

	private void InitItemBox(ItemBoxDef pItembox)
	{
        if (pItembox != null)
        {
            List<UIItemData> data = new List<UIItemData>();
            //money
            for (int index = 0; index < 4; index++)
            {
                CurrencyType money_type = CurrencyType.eBindGold;
                switch (index)
                {
                    case 0:
                        { money_type = CurrencyType.eSilver; break; }
                    case 2:
                        { money_type = CurrencyType.eGold; break; }
                    case 3:
                        { money_type = CurrencyType.eBindGold; break; }
                    default:
                        { break; }
                }
                if (pItembox.money[index] != 0)
                {
                    FirstChargeAwardItemData moneyItem = new FirstChargeAwardItemData();
                    moneyItem.m_type = FirstChargeAwardItemData.E_FIRSTCHARGEAWARD_TYPE.E_FIRSTCHARGEAWARD_MONEY;
                    CurrencyType type = (CurrencyType)(pItembox.moneyType[index]);
                    moneyItem.m_data = (int)type;
                    moneyItem.m_count = pItembox.money[index];
                    data.Add(moneyItem);
                }
            }
            // reward items ( display 6 items )
            for (int index = 0; index < 6; index++)
            {
                if ((pItembox.itemnum[index] != 0) && ItemPrototype.mTemplateList.ContainsKey(pItembox.itemid[index]))
                {
                    FirstChargeAwardItemData rewardItem = new FirstChargeAwardItemData();
                    rewardItem.m_data = pItembox.itemid[index];
                    rewardItem.m_count = pItembox.itemnum[index];
                    data.Add(rewardItem);
                }
            }
            GridRward.DataProvider = data;
        }
	}

	private void UpdateBenefit()
	{
		// Nothing is unlocked until a charge time exists. Each benefit not yet collectible or
		// collected, for class 0 or the hero's class value, becomes collectible once enough days
		// pass.
		if (Hero.MyHero.m_chargeBenefitTime > 0)
		{
			System.DateTime nDayTime = UnityHelper.ConvertIntDatetime(Hero.MyHero.m_chargeBenefitTime);
			System.DateTime nNowTime = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime);
			foreach(KeyValuePair<uint, Hero.benefitinfo> Item in Hero.MyHero.m_firstChargeBenefits)
			{
				BenefitDef.BenefitDefInfo data = BenefitDef.BenefitDefInfo.mTemplateList[Item.Value.Id];
				if(Item.Value.CanGet == false)
				{
					if(Item.Value.hadGet == false)
					{
						if(data.need_class == 0 || data.need_class == Hero.MyHero.GetI32Value(16))
						{						
							// Days are compared as DayOfYear + Year*365. A charge on day 100 with
							// condition 2 unlocks from day 102 of the same year.
							if(nNowTime.DayOfYear + nNowTime.Year*365 >= nDayTime.DayOfYear + nDayTime.Year*365 + data.condition)
							{
								Item.Value.CanGet = true;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the first benefit, in dictionary order, whose day condition matches and whose class
	/// is 0 or the hero's. Returns null if none matches.
	/// </summary>
	private Hero.benefitinfo GetBenefitInfoByDay(int day)
	{
		Hero.benefitinfo benefitInfo = null;
		BenefitDef.BenefitDefInfo data = null;
		foreach(KeyValuePair<uint, Hero.benefitinfo> Item in Hero.MyHero.m_firstChargeBenefits)
		{
			data = BenefitDef.BenefitDefInfo.mTemplateList[Item.Value.Id];
			if(data.condition == day)
			{
				if(data.need_class == 0 || data.need_class == Hero.MyHero.GetI32Value(16))
				{
					benefitInfo = Item.Value;
					break;
				}
			}
		}
		return benefitInfo;
	}

	/// <summary>
	/// Same match rule as GetBenefitInfoByDay, but returns that benefit's item box, or null.
	/// </summary>
	private ItemBoxDef GetItemBoxByDay(int day)
	{
		ItemBoxDef itembox = null;
		BenefitDef.BenefitDefInfo data = null;
		foreach(KeyValuePair<uint, Hero.benefitinfo> Item in Hero.MyHero.m_firstChargeBenefits)
		{
			data = BenefitDef.BenefitDefInfo.mTemplateList[Item.Value.Id];
			if(data.condition == day)
			{
				if(data.need_class == 0 || data.need_class == Hero.MyHero.GetI32Value(16))
				{
					itembox = ItemBoxDef.mTemplateList[data.itemboxid];
					break;
				}
			}
		}
		return itembox;
	}

	private void UpdateBtnConfirm(Hero.benefitinfo benefitInfo)
	{
		// With a charge, the button is shown as claimed, claimable, or disabled-looking. Without
		// one, the label is resized and the button is left active.
		if(Hero.MyHero.m_chargeBenefitTime > 0)
        {
			if(benefitInfo != null && benefitInfo.hadGet == true)
			{
                iconBtnLable.text = DataManager.GetCommomState(StateName.eHasReceive);
                iconBtnBG.color = new Color(0, 0, 0, 255);
				m_confirm.GetComponent<UIButtonScale>().enabled = false;
			}
            else if (benefitInfo != null && benefitInfo.CanGet == true)
			{
                iconBtnLable.text = DataManager.GetCommandName(CommandName.eReceive);
                iconBtnBG.color = new Color(255, 255, 255, 255);
				m_confirm.GetComponent<UIButtonScale>().enabled = true;
            }
			else
			{
                iconBtnLable.text = DataManager.GetCommandName(CommandName.eReceive);
                iconBtnBG.color = new Color(0, 0, 0, 255);
				m_confirm.GetComponent<UIButtonScale>().enabled = false;
			}
		}
		else
		{
            iconBtnLable.width = 180;
            iconBtnLable.height = 40;
            iconBtnBG.color = new Color(255, 255, 255, 255);
			m_confirm.GetComponent<UIButtonScale>().enabled = true;
		}
	}

	private void InitAwardData()
	{
        ItemBoxDef itembox = null;
        Hero.benefitinfo benefitInfo = null;
        //找到首个可以领取的奖励
		if(m_selectDay == _noSelected)
        {
			BenefitDef.BenefitDefInfo data = null;
			foreach(KeyValuePair<uint, Hero.benefitinfo> Item in Hero.MyHero.m_firstChargeBenefits)
			{
				if(Item.Value.hadGet == false && Item.Value.CanGet == true)
				{
					benefitInfo = Item.Value;
					data = BenefitDef.BenefitDefInfo.mTemplateList[benefitInfo.Id];
					itembox = ItemBoxDef.mTemplateList[data.itemboxid];
					break;
				}
			}
			//如果没找到，显示第一天
			if(benefitInfo == null && Hero.MyHero.m_firstChargeBenefits.Count > 0)
			{
				benefitInfo = GetBenefitInfoByDay(0);
				if(benefitInfo != null)
				{
					data = BenefitDef.BenefitDefInfo.mTemplateList[benefitInfo.Id];
					itembox = ItemBoxDef.mTemplateList[data.itemboxid];
				}
			}
			if(data != null)
			{
				// The day condition doubles as the index of the day toggle in m_buttonDays.
				m_selectDay = (int)data.condition;
			}
		}
        else
        {
			// Later calls, such as BENEFIT_UPDATE, redraw the already chosen day.
			itembox = GetItemBoxByDay(m_selectDay);
			benefitInfo = GetBenefitInfoByDay(m_selectDay);
		}
		if(itembox != null)
		{
		    InitItemBox(itembox);
		    m_buttonDays[m_selectDay].value = true;
		}
		UpdateBtnConfirm(benefitInfo);
	}

	protected override void OnOpen()
	{
		base.OnOpen();
		
		UpdateBenefit();
		InitAwardData();

		// Subscribed here and removed in OnClose, so BENEFIT_UPDATE redraws only while the form is
		// open.
		MPEventManager.Instance.onMPEvent += OnMPEventHandler;

        m_bg_ios.enabled = false;
        m_bg.enabled = true;

	}

	protected override void OnClose()
	{
        base.OnClose();
        MPEventManager.Instance.onMPEvent -= OnMPEventHandler;
    }

    protected override void OnMPEventHandler(MPEventArgs args)
	{
		if (!this.gameObject.activeSelf) 
			return;
		if(args.Type == MPETypes.BENEFIT_UPDATE)
		{
			InitAwardData();
		}
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnReset()
    {		  
		base.OnReset();
    }
    
	/// <summary>
	/// If day 0 has no item box, the grid and m_selectDay stay unchanged, but the button still
	/// refreshes for the current m_selectDay.
	/// </summary>
	private void OnClickAwardFirstDay()
	{
		ItemBoxDef itembox = GetItemBoxByDay(0);
		if(itembox != null)
		{
			InitItemBox(itembox);
			m_selectDay = 0;
		}
		Hero.benefitinfo benefitInfo = GetBenefitInfoByDay(m_selectDay);
		UpdateBtnConfirm(benefitInfo);
	}

	private void OnClickAwardSecondDay()
	{
		ItemBoxDef itembox = GetItemBoxByDay(1);
		if(itembox != null)
		{
			InitItemBox(itembox);
			m_selectDay = 1;
		}
		Hero.benefitinfo benefitInfo = GetBenefitInfoByDay(m_selectDay);
		UpdateBtnConfirm(benefitInfo);
	}

	private void OnClickAwardThirdDay()
	{
		ItemBoxDef itembox = GetItemBoxByDay(2);
		if(itembox != null)
		{
			InitItemBox(itembox);
			m_selectDay = 2;
		}
		Hero.benefitinfo benefitInfo = GetBenefitInfoByDay(m_selectDay);
		UpdateBtnConfirm(benefitInfo);
	}

	private void OnClickClose()
    {	
		Form.SafeClose(this);
    }

	private void OnClickConfirm()
	{

	}
}

/// <summary>
/// One reward cell. m_data holds a currency type as int for money entries or an item id for item
/// entries, and m_count is the amount.
/// </summary>
public class FirstChargeAwardItemData : UIItemData
{
    public enum E_FIRSTCHARGEAWARD_TYPE
    {
        E_FIRSTCHARGEAWARD_ITEM,
        E_FIRSTCHARGEAWARD_MONEY,
    }


    public E_FIRSTCHARGEAWARD_TYPE m_type;
    public object m_data;
    public uint m_count;
}
