/*
 * Shows one return tier of an investment (day number, currency icon, amount) as a list slot, with
 * a claim button whose sprite and label reflect one of four states. OnReset reads the tier data,
 * matches it against the hero's investment records and the server time, and stores the resulting
 * state in backState. OnClickItem then relies on that stored state, after checking the detail
 * form's isActiveOpenOrEnd flag, to either pop a message or send a claim request for this tier's
 * backid. OnReset therefore has to run for the current data before a click is handled.
 */
using System;
using ProtoTable;

public class NewBackDetailSlot:ZalleVik.UIItemSlot
{
    public UILabel title;
    public UISprite moneySpr;
    public UILabel moneyNum;
    public UISprite btnSpr;
    public UILabel btnLbl;

    /// <summary>
    /// Set only by OnReset and read by OnClickItem; keeps its previous value until a reset with
    /// non-null data reassigns it.
    /// </summary>
    BACK_STATE backState;

    private enum BACK_STATE
    {
        HAS_GET = 0,
        CAN_GET = 1,
        CANT_GET = 2,
        NOT_INVEST = 3,
    }

    private stInvestBack data;
    
    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<stInvestBack>();
        if (data != null)
        {
            // The first day has its own title string; later days format the day count into a
            // different string.
            if (data.days == 1)
            {
                title.text = DataManager.GetStringLangById(UInt32.Parse("510001072"));
            }
            else
            {
                title.text = string.Format(DataManager.GetStringLangById(UInt32.Parse("510001073")), data.days);

            }
            DataManager.GetIconPathByMoneyType(moneySpr, (CurrencyType)data.backtype, true);
            
            moneyNum.text = data.backnum.ToString();

            // The first record whose investid is positive and equals this tier's investid decides
            // the state, after which the method returns; with no such record, control falls
            // through to NOT_INVEST.
            if (Hero.MyHero.GameServerSession.m_InvestmentHandler.playerInvestment.Count>0)
            {
                foreach (var item in Hero.MyHero.GameServerSession.m_InvestmentHandler.playerInvestment)
                {
                    if (item.Value.investid > 0 && data.investid == item.Value.investid)
                    {
                        // A backid in the record's backids list means this tier was already
                        // claimed.
                        if (item.Value.backids.Contains(data.backid))
                        {
                            backState = BACK_STATE.HAS_GET;
                            
                            btnSpr.spriteName = "AnNiu_2";
                            btnLbl.text = DataManager.GetStringLangById(UInt32.Parse("510001074"));
                        }
                        else
                        {
                            DateTime now = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime);

                            DateTime invest = UnityHelper.ConvertIntDatetime(item.Value.investtime);
                            TimeSpan ts = now - invest;

                            // ts.Days counts whole elapsed days, so adding 1 makes the investment
                            // day count as day 1. Example: invested 30 hours ago gives ts.Days 1,
                            // day 2; a tier with days 2 is claimable, while days 5 shows 5 - 2 = 3
                            // days remaining.
                            if (ts.Days + 1 >= data.days)
                            {
                                backState = BACK_STATE.CAN_GET;
                                
                                // The button only takes the "AnNiu_1" look while the form's
                                // isActiveOpenOrEnd is 0.
                                btnSpr.spriteName = NewBackDetailForm.Instance.isActiveOpenOrEnd == 0 ? "AnNiu_1" : "AnNiu_2";
                                btnLbl.text = DataManager.GetStringLangById(UInt32.Parse("510001075"));
                            }
                            else
                            {
                                backState = BACK_STATE.CANT_GET;
                                
                                btnSpr.spriteName = "AnNiu_2";
                                btnLbl.text = string.Format(DataManager.GetStringLangById(UInt32.Parse("510001076")), data.days - (ts.Days + 1));
                            }
                        }

                        return;
                    }
                }
            }
            
            // Reached when no investment record matches this tier's investid.
            backState = BACK_STATE.NOT_INVEST;
            
            btnSpr.spriteName = "AnNiu_2";
            btnLbl.text = DataManager.GetStringLangById(UInt32.Parse("510001077"));
        }
    }

    public override void OnClickItem()
    {
        if (data == null)
        {
            return;
        }
        // Values -1 and 1 each block every state with their own message; only other values reach
        // the switch.
        if (NewBackDetailForm.Instance.isActiveOpenOrEnd == -1)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(UInt32.Parse("500000229")),true);
            return;
        }
        if (NewBackDetailForm.Instance.isActiveOpenOrEnd == 1)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(UInt32.Parse("500000226")),true);
            return;
        }
        switch (backState)
        {
            case BACK_STATE.HAS_GET:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(UInt32.Parse("500000224")),true);
                break;
            case BACK_STATE.CAN_GET:
                Hero.MyHero.GameServerSession.m_InvestmentHandler.SendPlayerGetInvestBack(data.backid);
                break;
            case BACK_STATE.CANT_GET:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(UInt32.Parse("500000223")),true);
                break;
            case BACK_STATE.NOT_INVEST:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(UInt32.Parse("500000233")),true);
                break;
        }
    }
}
