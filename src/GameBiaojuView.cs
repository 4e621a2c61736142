/*
 * Shows the escort activity entry panel. It requests escort data from the server on each open, and
 * each reset fills the entry count from map instance record 1 and the plunder count as 3 minus
 * attacks. Go clears forms back to the main one and walks to NPC 1087, and add times asks the
 * server to buy escort entries. Instance count updates mark it dirty while visible.
 */
using System;
using UnityEngine;
using ZalleVik;


public class GameBiaojuView : TableForm
{

    public UILabel lblFightNum;
    public UILabel lblDefineNum;
    
	public override FormType GetFormType()
    {
		return FormType.FORM_TYPE_GAME_BIAOJU;
	}
	protected override void OnOpen() {
		base.OnOpen();
        Hero.MyHero.GameServerSession.m_BiaoJuHandler.SendGetBiaoJu();
    }
    public override bool ReOpen()
    {
        return true;
    }
    protected override void OnReset()
    {
        base.OnReset();
        TimeAndMax timeMax;
        // The entry label is left unchanged when there is no record for key 1.
        if (Hero.MyHero.m_MapInstanceTime.TryGetValue(1, out timeMax))
        {
            lblDefineNum.text = string.Format(DataManager.GetStringLangById(510000549), timeMax._time, timeMax._maxTime);
        }
        lblFightNum.text = string.Format(DataManager.GetStringLangById(510000550), 3 - Hero.MyHero.m_biaojuMan.attackTimes);
    }

    void myOnAtrDataChanged(uint attrId)
    {


        if (!gameObject.activeInHierarchy)
        {
            return;
        }
    }
    protected override void OnClose()
    {

        base.OnClose();
    }

    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_GAME_BIAOJU);
    }
    void OnClickGo()
    {
        MainUILayer.Instance.ClearFormUntilMain();
        Hero.MyHero.AutoWayToNpc(1087);
    }
    void OnClickSendAddTimes()
    {
        Hero.MyHero.GameServerSession.SendBuyInstanceTimes(VipService.VIPSERVICETYPE.VIPSERVICETYPE_BIAOJU_BUY_ENTER_TIMES);
    }
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (gameObject.activeSelf == false)
        {
            return;
        }
        if (args.Type == MPETypes.UPDATA_INSTANCE_NUM)
        {
            Dirty(true);
        }
    }
}
