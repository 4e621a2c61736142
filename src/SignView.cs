/*
 * Shows the hero's sign-in rewards for the current 30-day cycle, along with a separate grid of
 * type-4 boxes, and lets the player claim them. When the form is reset, PrepareSignData filters
 * MyHero.m_benefits into two lists and binds them to the two grids. SwitchBtnState then styles the
 * sign button from the static IsCanSign check. Selecting a slot in either grid runs
 * SignChangeSelect, which is subscribed in OnOpen and removed in OnClose. Claims go through
 * m_BenefitHandler.SendGetBenefit, and a BENEFIT_UPDATE event marks the form dirty.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;
using static Hero;


//签到内容显示界面
public class SignView: TableForm
{
    public UILabel lblSignDay;      //签到天数提示
    public UIItemGrid gridSignReward;   //签到奖励

    /// <summary>
    /// Holds the type-3 benefits of the current cycle, in the order m_benefits enumerates them;
    /// OnClickSignDay scans this list.
    /// </summary>
    public List<UIItemData> m_lstSignReward = new List<UIItemData>();
    public List<UIItemData> m_lstSignBox = new List<UIItemData>();

    public static SignView Instance;
    public UIPanel scPanel;
    public UIItemGrid gridSignbox;
    public UISprite iconTip;
    public UIButton btnSign;
    /// <summary>
    /// Holds the benefit from the most recently selected slot.
    /// </summary>
    private Hero.benefitinfo uiBoxItem;
	
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SIGN_FORM;
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        gridSignReward._OnSelect += SignChangeSelect;
        gridSignbox._OnSelect += SignChangeSelect;

        OnAnimBegin();
        // Scrolls the reward grid's parent scroll view back to its start, so each opening begins
        // at the first reward.
        ResetViewPostion();
    }

    private void ResetViewPostion()
    {
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gridSignReward.gameObject);
        if (sv != null)
        {
            sv.SetDragAmount(0, 0, false);
        }
    }

    /// <summary>
    /// 开启动画开始
    /// </summary>
    void OnAnimBegin()
    {

    }

    /// <summary>
    /// 开启动画结束
    /// </summary>
    public void OnAinmEnd()
    {
        // Soft clipping is switched on only once the opening animation ends.
        scPanel.clipping = UIDrawCall.Clipping.SoftClip;
    }

    protected override void OnClose()
    {
        base.OnClose();
        gridSignReward._OnSelect -= SignChangeSelect;
        gridSignbox._OnSelect -= SignChangeSelect;
    }

    /// <summary>
    /// Shared handler for both grids; the kind of tip shown depends on the benefit's type.
    /// </summary>
    private void SignChangeSelect(UIItemSlot selected)
    {
        if (selected == null)
        {
            return;
        }
        
        uiBoxItem = selected.GetItemData<Hero.benefitinfo>();

        BenefitDef.BenefitDefInfo itemBoxInfo;
        ItemBoxDef def;
        if (BenefitDef.BenefitDefInfo.mTemplateList.TryGetValue(uiBoxItem.Id, out itemBoxInfo) && 
            ItemBoxDef.mTemplateList.TryGetValue(itemBoxInfo.itemboxid, out def))
        {
            // For a type-3 entry, the tip shows the box's first item if it is non-zero; otherwise
            // it shows the currency of the first non-zero money slot. This branch never sends a
            // claim.
            if (itemBoxInfo.type == 3)
            {
                if (def.itemid[0] != 0)
                {
                    GameTipItem tip = MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
                    UIGameItemData uiItem = Item.CreateGameItemData(def.itemid[0], 1);
                    tip.SetItem(uiItem.pItem, 7, true);
                }
                else
                {
                    for (int i = 0; i < def.money.Length; i++)
                    {
                        if (def.money[i] != 0)
                        {
                            UIGameItemData uiItem = new UIGameItemData();
                            CurrencyType gt = (CurrencyType)def.moneyType[i];
                            uiItem.currencyType = gt;
                            uiItem.number = def.money[i];

                            GameTipMoney tip = MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
                            tip.SetMoney(uiItem.currencyType);
                            break;
                        }
                    }
                }
            }
            else
            {
                GameTipItem tip = MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
                UIGameItemData uiItem = Item.CreateGameItemData(itemBoxInfo.itemboxid, 1);
                tip.SetItem(uiItem.pItem, 7, true);

                if (uiBoxItem != null && uiBoxItem.CanGet && !uiBoxItem.hadGet)
                {
                    GameSession.Instance.m_BenefitHandler.SendGetBenefit(uiBoxItem.Id);
                }
            }
        }
    }

    protected override void OnReset()
    {
        PrepareSignData();
        SwitchBtnState();
    }

    /// <summary>
    /// 初始化签到数据
    /// </summary>
    private void PrepareSignData()
    {
        // The day count wraps every 90 days and is then split into 30-day cycles. For example, 95
        // wraps to 5, giving cycle 0 and conditions 1 to 30. A count of 45 gives cycle 1,
        // remainDay 15 and conditions 31 to 60. A count of exactly 90 wraps to 0.
        uint totalDay = MyHero.m_continuousdays;

        if (totalDay >= 90)
        {
            totalDay = totalDay%90;
        }

        uint remainDay = totalDay%30;
        uint cycle = totalDay/30;

        uint cycleEnd = (cycle+1)*30;
        uint cycleBegin = cycle*30;

        m_lstSignReward.Clear();
        m_lstSignBox.Clear();

        float normalSpeed = 0f;
        foreach( var g in MyHero.m_benefits)
        {
            // The lower bound is exclusive, so a condition equal to cycleBegin belongs to the
            // previous cycle.
            if (g.Value.condition > cycleBegin && g.Value.condition <= cycleEnd && g.Value.type == 3)//一轮签到的物品
            {
                m_lstSignReward.Add(g.Value);
            }
            else if (g.Value.type == 4)//补签箱子
            {
                m_lstSignBox.Add(g.Value);
                if (g.Value.CanGet)
                    normalSpeed = normalSpeed + 0.2f;
            }
        }

        gridSignReward.DataProvider = m_lstSignReward;
        gridSignbox.DataProvider = m_lstSignBox;
        // The label shows the day within the cycle, from 0 to 29, not the total count.
        lblSignDay.text = string.Format(DataManager.GetStringLangById(40000081), remainDay);
    }

    private void SwitchBtnState()
    {
        if (IsCanSign())
        {
            UnityHelper.ShowOrHideBtn(btnSign, true, DataManager.GetStringLangById(510001289), "AnNiu(Da)");
            iconTip.gameObject.SetActive(true);
        }
        else
        {
            UnityHelper.ShowOrHideBtn(btnSign, true, DataManager.GetStringLangById(510001290), "AnNiu_2");
            iconTip.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Static, so it can be called without an open form. It repeats the cycle calculation from
    /// PrepareSignData and returns true as soon as any in-cycle type-3 benefit is available and not
    /// yet claimed.
    /// </summary>
    public static bool IsCanSign()
    {
        uint totalDay = MyHero.m_continuousdays;

        if (totalDay >= 90)
        {
            totalDay = totalDay%90;
        }

        uint remainDay = totalDay%30;
        uint cycle = totalDay/30;

        uint cycleEnd = (cycle+1)*30;
        uint cycleBegin = cycle*30;

        foreach (var g in MyHero.m_benefits)
        {
            if (g.Value.condition > cycleBegin && g.Value.condition <= cycleEnd && g.Value.type == 3)                           //一轮签到
            {
                if (g.Value.CanGet && !g.Value.hadGet)//设置可以签到
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void ChangeSelect(UIItemSlot selected)
    {
        if (selected == null)
        {
            return;
        }

        Hero.benefitinfo item = selected.GetItemData<Hero.benefitinfo>();
        if (item != null && item.CanGet && !item.hadGet)
        {
            GameSession.Instance.m_BenefitHandler.SendGetBenefit(item.Id);
        }
    }

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    protected override void Start()
    {
       

    }
    void OnDestroy()
    {
        
    }
    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_SIGN_FORM);
    }

    /// <summary>
    /// 点击按钮签到
    /// </summary>
    void OnClickSignDay()
    {
        Hero.benefitinfo item = null;
        // Picks the first claimable reward in list order, so only one claim is sent per click. If
        // none is found, the same text as the disabled button label is shown in a message box.
        for (int i = 0; i < m_lstSignReward.Count; i++)
        {
            var sb = (Hero.benefitinfo)m_lstSignReward[i];
            if (sb.CanGet && !sb.hadGet)
            {
                item = sb;
                break;
            }
        }

        if (item != null)
        {
            GameSession.Instance.m_BenefitHandler.SendGetBenefit(item.Id);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001290), true);
        }
    }
    //刷新属性
    private void myOnAtrDataChanged(uint attrId)
    {
        if (attrId == 16 ||
           attrId == 18 || attrId == 0)
        {
            Dirty(true);
        }
    }
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events that arrive while the view is inactive are dropped.
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (args.Type == MPETypes.BENEFIT_UPDATE)
        {
            Dirty(true);
        }
    }
}
