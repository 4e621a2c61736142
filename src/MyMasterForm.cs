using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class MyMasterForm : TableForm
{
    public GameObject gbHaveMaster;
    public GameObject gbNoMaster;
    public UILabel lblName;
    public UILabel lblLevel;
    public UILabel lblClass;
    public UILabel lblFighting;
    public UILabel lblFriendScore;
    public UILabel lblDes;

    static List<QuestData> m_lstQ = new List<QuestData>();

    protected override void OnReset()
    {
        base.OnReset();
        SocialMasterInfo info = GameSession.Instance.m_masterHandler.MyMaterInfo;
        bool have = info.state != 0;
        gbHaveMaster.SetActive(have);
        gbNoMaster.SetActive(!have);
        if (!have)
        {
            return;
        }
        lblName.text = info.name;
        lblLevel.text = string.Format(DataManager.GetStringLangById(510000086), info.lv);
        lblClass.text = DataManager.GetPlayerClassById(info.cls);
        lblFighting.text = info.fighting.ToString();
        lblFriendScore.text = info.FriendScore.ToString();
        lblDes.text = info.masterdes;
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (args.Type == MPETypes.MASTERUPDATE)
        {
            Dirty(true);
        }
    }

    // The same four questions a master answers on applying, so the server can match the answers.
    static void InitQuestData()
    {
        m_lstQ.Clear();
        QuestData d1 = new QuestData();
        d1.quest = DataManager.GetStringLangById(98308069);
        d1.repy[0] = DataManager.GetStringLangById(98308070);
        d1.repy[1] = DataManager.GetStringLangById(98308071);
        m_lstQ.Add(d1);
        d1 = new QuestData();
        d1.quest = DataManager.GetStringLangById(98308072);
        d1.repy[0] = DataManager.GetStringLangById(98308073);
        d1.repy[1] = DataManager.GetStringLangById(98308074);
        d1.repy[2] = DataManager.GetStringLangById(98308075);
        m_lstQ.Add(d1);
        d1 = new QuestData();
        d1.quest = DataManager.GetStringLangById(98308076);
        d1.repy[0] = DataManager.GetStringLangById(98308077);
        d1.repy[1] = DataManager.GetStringLangById(98308078);
        d1.repy[2] = DataManager.GetStringLangById(98308079);
        m_lstQ.Add(d1);
        d1 = new QuestData();
        d1.quest = DataManager.GetStringLangById(98308080);
        d1.repy[0] = DataManager.GetStringLangById(98308070);
        d1.repy[1] = DataManager.GetStringLangById(98308071);
        d1.repy[2] = DataManager.GetStringLangById(98308081);
        m_lstQ.Add(d1);
    }

    public static void OnClickMasterlst()
    {
        if (GameSession.Instance.m_masterHandler.MyMaterInfo.state != 0)
        {
            return;
        }
        InitQuestData();
        InquiryView ui = MainUILayer.Instance.PushForm(InquiryView.VIEW_NAME) as InquiryView;
        ui.SetData(m_lstQ, QuestEnd);
    }

    static void QuestEnd()
    {
        GameSession.Instance.m_masterHandler.SendGetMasterLst(m_lstQ[0].repyId, m_lstQ[1].repyId,
            m_lstQ[2].repyId, m_lstQ[3].repyId);
    }

    void OnClickFindMaster()
    {
        OnClickMasterlst();
    }

    void OnClickTerminate()
    {
        if (GameSession.Instance.m_masterHandler.MyMaterInfo.state == 0)
        {
            return;
        }
        MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(98308053),
            DataManager.GetCommandName(CommandName.eOK), (box) =>
            {
                GameSession.Instance.m_masterHandler.SendMasterTermiateMaster();
            }, DataManager.GetCommandName(CommandName.eCancel), null);
    }

    void OnClickChat()
    {
        SocialMasterInfo info = GameSession.Instance.m_masterHandler.MyMaterInfo;
        if (info.state == 0)
        {
            return;
        }
        SocialForm.GoToChat(new SocialItemData()
        {
            m_socialGuid = info.guid,
            m_strName = info.name,
            m_level = info.lv,
            m_class = info.cls
        });
    }
}
