/*
 * Boss gacha form. Opening and closing are reported to the server, and Update redraws the
 * countdown every frame. Three buttons ask the server for the item lists of pools 1 to 3, and
 * another spends item 10232000 on a random draw. Answers come back as MP events that open the tips
 * window with either the pool list or the single drawn item; an empty answer shows a message
 * instead.
 */
using UnityEngine;
using ZalleVik;
using System.Collections.Generic;

public class LuckyView : TableForm
{
    public UILabel remainTime;

    public GameObject tipsWnd;
    public UILabel tipsTitle;
    public UIItemGrid tipsItemGrid;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_LUCKY;
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnOpen()
    {
        base.OnOpen();

        NGUITools.SetActive(tipsWnd, false);

        Hero.MyHero.GameServerSession.m_ItemHandler.SendPlayerOpenForm(GetFormType());
        Dirty(true);
    }

    protected override void OnClose()
    {
        base.OnClose();
        Hero.MyHero.GameServerSession.m_ItemHandler.SendPlayerCloseForm(GetFormType());
    }
    protected override void Update()
    {
        base.Update();
        if (gameObject.activeSelf == true)
        {

            float remainTimes = Hero.MyHero.gachaRemainTime;


            // Splits gachaRemainTime into hours, minutes within the hour and seconds. For example,
            // 3725 s gives 1, 2 and 5.
            remainTime.text = string.Format(DataManager.GetStringLangById(510000956), (int)(remainTimes / 3600), (int)(remainTimes / 60) - (int)(remainTimes / 3600) * 60, (int)(remainTimes % 60));
        }
    }

    protected override void OnReset()
    {
        base.OnReset();
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (gameObject.activeSelf == false)
            return;

        if (args.Type == MPETypes.BOSS_GACHA_ITEM)
        {
            // An empty pool list shows a message and leaves the tips window closed.
            if (Hero.MyHero.GameServerSession.m_GachaHandler.bossGachaItems.Count == 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000957), true);
                return;
            }
            NGUITools.SetActive(tipsWnd, true);
            tipsItemGrid.DataProvider = Hero.MyHero.GameServerSession.m_GachaHandler.bossGachaItems;
        }

        if (args.Type == MPETypes.BOSS_GACHA_RAND)
        {
            // A drawn id of 0 means no item came back, so a message is shown and the tips window
            // stays closed.
            uint l_uID = (uint)args.Params[0];
            if (l_uID == 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000958), true);
                return;
            }

            NGUITools.SetActive(tipsWnd, true);
            // Replaces any pool title set by the buttons with the draw result title.
            tipsTitle.text = DataManager.GetStringLangById(510000959);

            List<UIItemData> datas = new List<UIItemData>();
            UIGameItemData data = Item.CreateGameItemData(l_uID, 1);
            datas.Add(data);
            tipsItemGrid.DataProvider = datas;
        }

        if (args.Type == MPETypes.BOSS_GACHA_REFRESH)
        {
        
        }
        // Item additions and removals mark the form dirty for a reset.
        if (args.Type == MPETypes.ITEM_ADD || args.Type == MPETypes.ITEM_REMOVE)
        {
            Dirty(true);
        }
    }

    public void OnClickFirst()
    {
        // The title is set before sending, so the tips window shows it when the pool list arrives.
        tipsTitle.text = DataManager.GetStringLangById(510000960);
        Hero.MyHero.GameServerSession.m_GachaHandler.SendBossGachaItem(1);
    }

    public void OnClickSecond()
    {
        tipsTitle.text = DataManager.GetStringLangById(510000961);
        Hero.MyHero.GameServerSession.m_GachaHandler.SendBossGachaItem(2);
    }

    public void OnClickThird()
    {
        tipsTitle.text = DataManager.GetStringLangById(510000962);
        Hero.MyHero.GameServerSession.m_GachaHandler.SendBossGachaItem(3);
    }

    public void OnClickCloseTips()
    {
        NGUITools.SetActive(tipsWnd, false);
    }

    public void OnClickBossGachaRand()
    {
        // Requires at least one item 10232000 before asking the server for a draw.
        if (Hero.MyHero.GetItemStorage().GetItemCount(10232000, false) <= 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000963), true);
            return;
        }
        Hero.MyHero.GameServerSession.m_GachaHandler.SendBossGachaRand();
    }


    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_LUCKY);
    }

}
