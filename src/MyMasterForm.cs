/*
 * Shows the player's master from the handler's MyMaterInfo, where a state of 0 means there is
 * none. With no master, finding one runs the shared four-question inquiry and sends the answers to
 * request a master list. With a master, the player can end the bond after a confirmation or open a
 * chat. While the form is active, MASTERUPDATE events lead to Dirty(true).
 */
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

    protected override void OnReset()
    {
        base.OnReset();
        SocialMasterInfo info = GameSession.Instance.m_masterHandler.MyMaterInfo;
        // Exactly one of the two groups is visible, and the labels are filled only when a master
        // exists.
        bool have = info.state != 0;
        gbHaveMaster.SetActive(have);
        gbNoMaster.SetActive(!have);
        if (!have)
        {
            return;
        }
        lblName.text = info.name;
        // The localized string is a format that takes the level as its argument.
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

    /// <summary>
    /// Being static, it needs no instance of the form; it does nothing once a master exists.
    /// </summary>
    public static void OnClickMasterlst()
    {
        if (GameSession.Instance.m_masterHandler.MyMaterInfo.state != 0)
        {
            return;
        }
        // The same four questions a master answers on applying, so the server can match the answers.
        MyStudentView.InitQuestData();
        InquiryView ui = MainUILayer.Instance.PushForm(InquiryView.VIEW_NAME) as InquiryView;
        // QuestEnd runs as the completion callback when the inquiry ends.
        ui.SetData(MyStudentView.m_lstQ, QuestEnd);
    }

    static void QuestEnd()
    {
        // Reads the reply ids of the first four answers, so m_lstQ must hold at least four entries
        // by then.
        List<QuestData> answers = MyStudentView.m_lstQ;
        GameSession.Instance.m_masterHandler.SendGetMasterLst(answers[0].repyId, answers[1].repyId,
            answers[2].repyId, answers[3].repyId);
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
        // Only the confirm button sends the terminate request; the cancel button has no callback.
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
        // The chat target is built from the master's guid, name, level and class.
        SocialForm.GoToChat(new SocialItemData()
        {
            m_socialGuid = info.guid,
            m_strName = info.name,
            m_level = info.lv,
            m_class = info.cls
        });
    }
}
