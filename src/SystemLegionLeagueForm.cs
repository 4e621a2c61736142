/*
 * Guild league hub form that shows currency and switches to the info, record, ranking or progress
 * tables. While the component is enabled it listens for the hero's attribute changes and refreshes
 * the currency for attribute ids 16, 17 and 18. The subscription is added in OnEnable and removed
 * in OnDisable, so each activation adds exactly one handler.
 */
using ZalleVik;

public class SystemLegionLeagueForm : TableForm {

    void mySelfOnAtrDataChanged(uint attrId)
    {
        if (attrId == 16
            || attrId == 17
            || attrId == 18)
        {
            RefreshCurrencyNum();
        }
    }

    void OnEnable()
    {
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += mySelfOnAtrDataChanged;
    }

    void OnDisable()
    {
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= mySelfOnAtrDataChanged;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_LEGIONLEAGUE;
    }

    protected override void OnOpen()
    {
        // Without a guild the form shows a message and closes once opened (a close inside OnOpen finds
        // it not open yet). None of the usual opening runs.
        if (Hero.MyHero.m_gang == null)
        {
            Invoke("OnClickClose", 0f);
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335184), true);
            return;
        }

        base.OnOpen();
        RefreshCurrencyNum();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void OnReset()
    {
        base.OnReset();
    }

    public void OnClickFightInfo()
    {
        // The four buttons differ only in the table name they pass to SetNextTable.
        SetNextTable("LegionFightInfoView", true);
    }

    public void OnClickFightRecord()
    {
        SetNextTable("LegionFightRecordView", true);
    }

    public void OnClickRanking()
    {
        SetNextTable("LegionRankingView", true);
    }

    public void OnClickProgress()
    {
        SetNextTable("LegionProgressView", true);
    }

    void OnClickClose()
    {
        SafeClose();
    }
}
