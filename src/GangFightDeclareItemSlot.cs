/*
 * Shows one gang row in the war-declaration lists and handles its buttons. OnReset picks one of
 * three states from the row gang's declaration maps. If its gauntletedInfo holds our gang, it gets
 * flag "zd_camp_2" and the notice sprite. If its gauntletInfo holds our gang, it gets flag
 * "zd_camp_1" and no buttons. Otherwise it gets no flag and the declare button. Update counts down
 * a 24-hour window from the stored declaration time. The clicks send a declaration, enter the
 * gang's map instance or open the war notice through GangFightDeclareForm.Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;

public class GangFightDeclareItemSlot : UIItemSlot
{
    public UISprite flagObj;
    public UISprite gangIcon;
    public UILabel name;
    public UILabel level;
    public UILabel number;
    public UILabel fight;
    public UILabel time;
    public UISprite btnSpr;
    public GameObject btnGauntlet;

    /// <summary>
    /// Declaration start time from the matching GangGauntInfo. A value of 0 stops Update from
    /// touching the time label.
    /// </summary>
    private uint timeGauntlet;
    private GangInformation data;

    protected override void OnReset()
    {
        base.OnReset();

        data = GetItemData<GangInformation>();
        if (data != null)
        {
            GangGauntInfo gauntletInfo;
            if(data.gauntletedInfo.TryGetValue(Hero.MyHero.m_gang.m_gangInfo.Id, out gauntletInfo))
            {
                if (flagObj != null)
                {
                    flagObj.spriteName = "zd_camp_2";
                }
                // timeGauntlet is set in every branch, so a recycled slot does not keep an older
                // value.
                timeGauntlet = gauntletInfo.time;

                if (btnSpr != null)
                {
                    btnSpr.gameObject.SetActive(true);
                    btnSpr.color = Color.white;
                }

                if (btnGauntlet != null)
                {
                    btnGauntlet.SetActive(false);
                }
            }
            else if(data.gauntletInfo.TryGetValue(Hero.MyHero.m_gang.m_gangInfo.Id, out gauntletInfo))
            {
                if (flagObj != null)
                {
                    flagObj.spriteName = "zd_camp_1";
                }
                timeGauntlet = gauntletInfo.time;

                if (btnSpr != null)
                {
                    btnSpr.gameObject.SetActive(false);
                }

                if (btnGauntlet != null)
                {
                    btnGauntlet.SetActive(false);
                }
            }
            else
            {
                if (flagObj != null)
                {
                    flagObj.spriteName = string.Empty;
                }
                timeGauntlet = 0;
                if (time != null)
                {
                    time.text = string.Empty;
                }

                if (btnSpr != null)
                {
                    btnSpr.gameObject.SetActive(false);
                }

                if (btnGauntlet != null)
                {
                    btnGauntlet.SetActive(true);
                }
            }

            DataManager.SetGangIconByIndex(data.gangicon, gangIcon);

            name.text = data.name;
            level.text = string.Format(DataManager.GetStringLangById(510000772), data.level);
            // Member capacity comes from param[0] of the GangLevelConfig entry for the gang's
            // level, which is indexed directly, so that level must have an entry.
            number.text = string.Format(DataManager.GetStringLangById(510001355), data.number, GangLevelConfig.mTemplateList[data.level].param[0]);
            fight.text = data.fighting.ToString();
        }
    }

    void Update()
    {
        if (time == null)
        {
            return;
        }

        if (timeGauntlet == 0)
        {
            return;
        }

        // Updates the label only within 24 hours after timeGauntlet; outside that window the label
        // keeps its last text.
        if (Hero.MyHero.GameServerTime - timeGauntlet < 0 || Hero.MyHero.GameServerTime - timeGauntlet > 24 * 60 * 60)
        {
            return;
        }

        // Time left in the window. For example, an hour after the declaration diff is 82800, shown
        // as 23:00:00.
        uint diff = timeGauntlet + 24 * 60 * 60 - Hero.MyHero.GameServerTime;

        time.text = string.Format("{0:D2}:{1:D2}:{2:D2}", diff / 3600, (diff / 60 - diff / 3600 * 60), (diff - diff / 60 * 60));
    }

    void OnClickFightDeclare()
    {
        if (data == null)
        {
            return;
        }

        if (data.Id == Hero.MyHero.m_gangId)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001356), true);
            return;
        }

        MessageManager.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(97100403), data.name), DataManager.GetCommandName(CommandName.eOK), delegate(MessageBox box)
        {
            // The title and gang-money checks run inside the confirm callback, after the player
            // accepts. Only a master or sub-master with at least 10000 gang money can send the
            // declaration.
            if (Hero.MyHero.m_gang.GetMySelfTitle() != GANG_TITLE_TYPE.TT_MASTER && Hero.MyHero.m_gang.GetMySelfTitle() != GANG_TITLE_TYPE.TT_SUBMASTER)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100217), true);

                return;
            }

            if (Hero.MyHero.m_gang.m_gangInfo.money < 10000 )
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100309), true);

                return;
            }

            Hero.MyHero.GameServerSession.m_GangHandler.SendGangWriteGauntlet(data.Id);
        }, DataManager.GetCommandName(CommandName.eCancel), null);
    }

    void OnClickLeave()
    {
        if (Hero.MyHero.m_gang == null)
        {
            return;
        }

        // Re-reads the bound data so the latest row content is used.
        data = GetItemData<GangInformation>();
        if (data != null)
        {
            Hero.MyHero.GameServerSession.m_GangHandler.SendEnterMapInstance(data.Id, false);
        }
    }

    void OnClickFightBook()
    {
        if (data != null)
        {
            // A war notice needs this gang to have declared on our gang. It is refused when our
            // gang's gauntletInfo entry for this gang already holds a non-empty notice.
            if (!data.gauntletedInfo.ContainsKey(Hero.MyHero.m_gang.m_gangInfo.Id))
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001357), true);
                return;
            }

            foreach (KeyValuePair<uint, GangGauntInfo> fid in Hero.MyHero.m_gang.m_gangInfo.gauntletInfo)
            {
                if (fid.Key == data.Id && fid.Value.fightBook != string.Empty)
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100245), true);
                    return;
                }
            }

            GangFightDeclareForm.Instance.OpenSendFightBook(data.Id);
        }
    }
}
