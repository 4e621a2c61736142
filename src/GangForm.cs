/*
 * Drives the gang information panel. Opening it asks the server for two ranking lists and the
 * manor gang data, and the gang update, manor list and gang info events call Dirty. OnReset then
 * redraws the panel from Hero.MyHero.m_gang: the flag icon, manifesto and notice texts, level,
 * name and nine attribute name/value rows, with the edit buttons shown only to the master or
 * submaster. Click handlers open or close the two edit panels, send non-blank notice or manifesto
 * text, push the gang build form, ask to enter the gang map instance, or return to the main view
 * and auto-path to a fixed gang NPC.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GangForm : ZalleVik.TableForm
{
#region Config
    /// <summary>
    /// Sizes both label arrays. OnReset writes exactly nine entries into each, so the arrays set in
    /// the inspector need at least nine elements or the indexing throws.
    /// </summary>
    private const int GangAttrMax = 9;
#endregion

#region Component
    public UISprite sprGangFlagIcon;
    public UILabel lblLevel;
    public UILabel lblGangName;
    public UIInput lblManifesto;
    public UIInput lblNotice;
    public GameObject btnEdit;
    public GameObject btnNoticeEdit;
    public UILabel[] lblName = new UILabel[GangAttrMax];
    public UILabel[] lblValue = new UILabel[GangAttrMax];
    public GameObject gbManifesto;
    public GameObject gbNotice;
    public UIInput inputManifesto;
    public UIInput inputNotice;
    public GameObject gbRedBuild;
    /// <summary>
    /// Added to info.manorGoldProduction for the last value row: a production of 50 is formatted as
    /// 250.
    /// </summary>
    private uint baseGold = 200;
    public Transform[] buttons;
    public Transform[] byttons2;
#endregion

    protected override void Awake()
	{
        base.Awake();
        DataManager.ChangeButton(buttons);
        DataManager.ChangeButton(byttons2);
    }

    protected override void OnOpen()
    {
        // The ZhenTian list is requested only when its cache slot is null or empty, but the Altar
        // list is requested on every open.
        if (ServerDataCache.Instance._rankListCache[(int)RankType.ZhenTian]== null || ServerDataCache.Instance._rankListCache[(int)RankType.ZhenTian].Count == 0)
            GameSession.Instance.SendGetRankingList((Int32)RankType.ZhenTian);
        GameSession.Instance.SendGetRankingList((Int32)RankType.Altar);
        Hero.MyHero.GameServerSession.m_GangHandler.SendRequestmanorGang();
        base.OnOpen();
    }
    
	public override bool ReOpen()
	{
		// Returns true unconditionally.
		return true;
	}

	protected override void OnMPEventHandler(MPEventArgs args)
	{
        
        // Events that arrive while the object is inactive are dropped, not queued.
        if (!gameObject.activeSelf)
            return;
        // Only these three event types call Dirty; every other type is ignored.
        if (args.Type == MPETypes.GANG_UPDATE_SUC || args.Type == MPETypes.GANG_MANOR_LIST || args.Type == MPETypes.GANG_INFO)
        {
            Dirty();
        }
	}

    protected override void OnReset()
    {
        base.OnReset();
        // Nothing is redrawn until gang build data exists, even if m_gangInfo is already set, so
        // the labels keep their previous values.
        if (Hero.MyHero.m_gang.m_gangBuild == null)
        {
            return;
        }
        GangInformation info = Hero.MyHero.m_gang.m_gangInfo;
        if (info != null)
        {
           gbRedBuild.SetActive(GangBuildChariotForm.HaveActiveRedTip());
            DataManager.SetGangIconByIndex(info.gangicon, sprGangFlagIcon);
            lblManifesto.value = info.notice;
            inputManifesto.value = info.notice;
            // An empty notice gets language-table placeholders, with a different id for the
            // display label and for the edit input.
            if (info.m_Notice == string.Empty)
            {
                lblNotice.value = DataManager.GetStringLangById(520000663);
                inputNotice.value = DataManager.GetStringLangById(520000667);
            }
            else
            {
                lblNotice.value = info.m_Notice;
                inputNotice.value = info.m_Notice;
            }
            lblLevel.text = string.Format(DataManager.GetStringLangById(510000772), info.level);
            lblGangName.text = info.name;
            UInt32 fighting = 0;
            foreach (KeyValuePair<uint, GangMember> item in Hero.MyHero.m_gang.m_members)
            {
                fighting += item.Value.lastFighting;
            }
            GANG_TITLE_TYPE setTitle = Hero.MyHero.m_gang.GetMySelfTitle();
            // Every other title hides both edit buttons. The send handlers below do not check the
            // title themselves.
            if (setTitle == GANG_TITLE_TYPE.TT_MASTER || setTitle == GANG_TITLE_TYPE.TT_SUBMASTER)
            {
                NGUITools.SetActive(btnEdit, true);
                NGUITools.SetActive(btnNoticeEdit, true);
            }
            else
            {
                NGUITools.SetActive(btnEdit, false);
                NGUITools.SetActive(btnNoticeEdit, false);
            }
            // Name rows and value rows use the same index order, so row k's label describes row
            // k's value. Adding a row means changing both lists and raising GangAttrMax.
            int i = 0;
            lblName[i++].text = DataManager.GetStringLangById((510001358));
            lblName[i++].text = DataManager.GetStringLangById((510001359));
            lblName[i++].text = DataManager.GetStringLangById((510001360));
            lblName[i++].text = DataManager.GetStringLangById((510001361));
            lblName[i++].text = DataManager.GetStringLangById((510001362));
            lblName[i++].text = DataManager.GetStringLangById((510001363));
            lblName[i++].text = DataManager.GetStringLangById((510001364));
            lblName[i++].text = DataManager.GetStringLangById((510001365));
            lblName[i++].text = DataManager.GetStringLangById((510001366));
            i = 0;
            lblValue[i++].text = info.Id.ToString();
            lblValue[i++].text = info.mastername;
            lblValue[i++].text = info.number.ToString();
            // A ranking of 0 is shown as a language-table string instead of the number.
            lblValue[i++].text = Hero.MyHero.m_gang.Ranking == 0 ? DataManager.GetStringLangById((510001367)) : Hero.MyHero.m_gang.Ranking.ToString();
            lblValue[i++].text = info.fighting.ToString();
            lblValue[i++].text = info.money.ToString();
            lblValue[i++].text = Hero.MyHero.m_gang.LandNum.ToString();
            lblValue[i++].text = info.gold.ToString();
            lblValue[i++].text = string.Format(DataManager.GetStringLangById(510001368), info.manorGoldProduction + baseGold);
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    public void OnClickShowNoticeEdit()
    {
        gbNotice.SetActive(true);
    }

    public void OnClickNoticeEdit()
    {
        // Whitespace-only input brings up a message box. Otherwise the untrimmed text is sent and
        // the panel closes at once, without waiting for a server reply.
        if (inputNotice.value.Trim().Length > 0)
        {
                Hero.MyHero.GameServerSession.m_GangHandler.SendChangeNotice(inputNotice.value);
                gbNotice.SetActive(false);
        }else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000272),true);
        }
    }

    public void OnClickShowManifestoEdit()
    {
        gbManifesto.SetActive(true);
    }
    public void OnClickEdit()
    {
        // Same rule as the notice: blank-after-trim input is rejected, and any other value is sent
        // untrimmed.
        if (inputManifesto.value.Trim().Length > 0)
        {
                Hero.MyHero.GameServerSession.m_GangHandler.SendChangeManifesto(inputManifesto.value);
                gbManifesto.SetActive(false);
        }else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000272), true);
        }
    }

    void OnClickGangBuild()
    {
        // Sets the static flag on GangBuildChariotForm before pushing the form by name.
        GangBuildChariotForm.isJustShow = true;
        ZalleVik.MainUILayer.Instance.PushForm("GangBuildMainForm");
    }

    void OnClickEnterMapInstance()
    {
        if (Hero.MyHero.m_gang == null)
            return;
        // Map type 3 blocks entry with a message box.
        if (Hero.MyHero.mapInfo.maptype == 3)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000273), true);
            return;
        }
        {
            if (Hero.MyHero.GameServerSession.m_GangHandler.SendEnterMapInstance(Hero.MyHero.m_gang.m_gangInfo.Id,false))
            {
            }
        }
    }

    void OnClickFindNpc1()
    {
        // Each FindNpc handler first pops forms back to the main view, then auto-paths to an NPC
        // in the player's gang. The four handlers differ only in the NPC id.
        ZalleVik.MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);
        Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, 8198u, MoveToAction.MoveToType.MOVE_TO_NONE);
    }
    void OnClickFindNpc2()
    {
        ZalleVik.MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);
        Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, 8197u, MoveToAction.MoveToType.MOVE_TO_NONE);
    }
    void OnClickFindNpc3()
    {
        ZalleVik.MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);
        Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, 8202u, MoveToAction.MoveToType.MOVE_TO_NONE);
    }
    void OnClickFindNpc4()
    {
        ZalleVik.MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);
        Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, 8199u, MoveToAction.MoveToType.MOVE_TO_NONE);
    }

    void OnClickExpect()
    {
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001369), true);
    }

    void OnClickCloseNotice()
    {
        // Hides the manifesto panel, while OnClickCloseNotice1 hides the notice panel.
        gbManifesto.SetActive(false);
    }
	void OnClickCloseNotice1()
	{
        gbNotice.SetActive(false);
	}
}
