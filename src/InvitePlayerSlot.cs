/*
 * Fills one row of a team-invite list from one of three record types, chosen by
 * InviteTeamForm.Instance.selectType: a friend entry, a gang member or a nearby player. OnReset
 * stores the row's record, shows the name, level, class name, class and head icons and fight
 * value, greys offline entries and hides their invite button. OnClickInvite allows one invite per
 * slot every 10 seconds. It sends the invite through the hero's team handler, using the id from
 * the record OnReset stored for the current type. It then marks friend and gang records as invited
 * and calls Dirty(true). A click therefore depends on OnReset having run for the same selectType.
 */
using System;
using UnityEngine;
using ZalleVik;

public class InvitePlayerSlot : ZalleVik.UIItemSlot
{
    public UISprite sp_icon;

    public UISprite sp_cls;

    public UILabel lbl_name;

    public UILabel lbl_level;

    public UILabel lbl_fight;

    public UIButton btn_invite;

    /// <summary>
    /// Only one of these three records is filled by OnReset, matching selectType, and only that one
    /// is read by OnClickInvite.
    /// </summary>
    public SocialItemData teamMember;

    public GangMember gangMem;

    public GameSession.PlayerInfo nearMem;

    public UILabel lbl_className;

    /// <summary>
    /// This is reused as the out target of every class template lookup.
    /// </summary>
    HeroCreateInfo curClassData;

    /// <summary>
    /// This holds the Time.time of the last invite sent from this slot, in seconds.
    /// </summary>
    float m_lastSendTime;

    protected override void OnReset()
    {
        base.OnReset();
        // Without a team, or when nIndex is -1, the method returns early and the row keeps
        // whatever it showed before.
        if (Hero.MyHero.m_Team==null)
            return;
        if (nIndex == -1)
         return;

        // The fight group is turned back on at the start of every reset because the Near branch
        // hides it, and the slot may have been showing a nearby player before.
        lbl_fight.transform.parent.gameObject.SetActive(true);

        if (InviteTeamForm.Instance != null)
        {
            switch (InviteTeamForm.Instance.selectType)
            {
                case Invite_Type.Friend:
                    // A missing record hides the whole row instead of leaving old text visible.
                    teamMember = this.GetItemData<SocialItemData>();
                    if (teamMember == null)
                    {
                        this.gameObject.SetActive(false);
                        return;
                    }
                    // The class name label changes only when the class id is found in the template
                    // list. Otherwise it keeps its previous text.
                    if (HeroCreateInfo.mTemplateList.TryGetValue(teamMember.m_class, out curClassData))
                    {
                        lbl_className.text = DataManager.GetStringLangById(curClassData.nameid);
                    }
                    lbl_name.text = teamMember.m_strName;
                    lbl_level.text = teamMember.m_level.ToString();
                    // The sprite name is built from the numeric class, so class 3 gives
                    // "icon2_class_3".
                    sp_cls.spriteName = "icon2_class_" + teamMember.m_class;
                    sp_icon.atlas = IconSet.Instance.GetPlayerHeadIconAtlas();
                    sp_icon.spriteName = IconSet.Instance.GetPlayerHeadIconByClass((PlayerClass)teamMember.m_class);                  
                    lbl_fight.text = teamMember.m_fighting.ToString();

                    // Online entries use full alpha and a dark grey-blue colour, 90/255 ≈ 0.35 for
                    // red and green and 110/255 ≈ 0.43 for blue, with a white level.
                    if (teamMember.m_isOnline)
                    {
                        lbl_name.color = new Color(90 / 255f, 90 / 255f, 110 / 255f);
                        lbl_level.color = Color.white;
                        lbl_fight.color = new Color(90 / 255f, 90 / 255f, 110 / 255f);
                        sp_cls.alpha = 1;
                        sp_icon.alpha = 1;

                        // The button gets string 510001118 and sprite AnNiu_1 whether or not the
                        // entry was already invited.
                        if (teamMember.bInvite)
                            UnityHelper.ShowOrHideBtn(btn_invite, true, DataManager.GetStringLangById(510001118u), "AnNiu_1");
                        else
                        UnityHelper.ShowOrHideBtn(btn_invite, true, DataManager.GetStringLangById(510001118u), "AnNiu_1");

                        btn_invite.gameObject.SetActive(true);
                    }
                    else
                    {
                        // Offline entries are grey at half alpha and get no invite button, so no
                        // invite can be sent to them.
                        lbl_name.color = Color.gray;
                        lbl_level.color = Color.gray;
                        lbl_fight.color = Color.gray;
                        sp_cls.alpha = 0.5f;
                        sp_icon.alpha = 0.5f;
                        btn_invite.gameObject.SetActive(false); ;
                    }
                    break;
                case Invite_Type.Gang:
                    gangMem = this.GetItemData<GangMember>();
                    if (gangMem == null)
                    {
                        this.gameObject.SetActive(false);
                        return;
                    }
                    if (HeroCreateInfo.mTemplateList.TryGetValue(gangMem.cls, out curClassData))
                    {
                        lbl_className.text = DataManager.GetStringLangById(curClassData.nameid);
                    }
                    lbl_name.text = gangMem.playerName;
                    lbl_level.text = gangMem.level.ToString();
                    sp_cls.spriteName = "icon2_class_" + gangMem.cls;
                    sp_icon.atlas = IconSet.Instance.GetPlayerHeadIconAtlas();
                    sp_icon.spriteName = IconSet.Instance.GetPlayerHeadIconByClass((PlayerClass)gangMem.cls);
                    lbl_fight.text = gangMem.lastFighting.ToString();

                    if (gangMem.isOnline)
                    {
                        lbl_name.color = new Color(90 / 255f, 90 / 255f, 110 / 255f);
                        lbl_level.color = Color.white;
                        lbl_fight.color = new Color(90 / 255f, 90 / 255f, 110 / 255f);
                        sp_cls.alpha = 1;
                        sp_icon.alpha = 1;

                        if (gangMem.bInvite)
                            UnityHelper.ShowOrHideBtn(btn_invite, true, DataManager.GetStringLangById(510001118u), "AnNiu_1");
                        else
                            UnityHelper.ShowOrHideBtn(btn_invite, true, DataManager.GetStringLangById(510001118u), "AnNiu_1");

                        btn_invite.gameObject.SetActive(true);
                    }
                    else
                    {
                        lbl_name.color = Color.gray;
                        lbl_level.color = Color.gray;
                        lbl_fight.color = Color.gray;
                        sp_cls.alpha = 0.5f;
                        sp_icon.alpha = 0.5f;
                        btn_invite.gameObject.SetActive(false);
                    }
                    // This runs after the online check, so the player's own gang row never shows
                    // the button even when online.
                    if (gangMem.playerId == Hero.MyHero.GuidLow)
                    {
                        btn_invite.gameObject.SetActive(false);
                    }

                    break;
                case Invite_Type.Near:
                    nearMem = this.GetItemData<GameSession.PlayerInfo>();
                    if (nearMem == null)
                    {
                        this.gameObject.SetActive(false);
                        return;
                    }
                    if (HeroCreateInfo.mTemplateList.TryGetValue(nearMem.cls, out curClassData))
                    {
                        lbl_className.text = DataManager.GetStringLangById(curClassData.nameid);
                    }
                    lbl_name.text = nearMem.name;
                    lbl_level.text = nearMem.lv.ToString();
                    sp_cls.spriteName = "icon2_class_" + nearMem.cls;
                    sp_icon.atlas = IconSet.Instance.GetPlayerHeadIconAtlas();
                    sp_icon.spriteName = IconSet.Instance.GetPlayerHeadIconByClass((PlayerClass)nearMem.cls);
                    // Nearby players have no fight value, so that group is hidden and they are
                    // always styled as online.
                    lbl_fight.transform.parent.gameObject.SetActive(false);
                    lbl_name.color = new Color(90 / 255f, 90 / 255f, 110 / 255f);
                    lbl_level.color = Color.white;
                    lbl_fight.color = new Color(90 / 255f, 90 / 255f, 110 / 255f);
                    sp_cls.alpha = 1;
                    sp_icon.alpha = 1;
                    UnityHelper.ShowOrHideBtn(btn_invite, true, DataManager.GetStringLangById(510001118u), "AnNiu_1");

                    btn_invite.gameObject.SetActive(true);
                    break;
            }
        }
    }

    void OnClickInvite()
    {
        if (InviteTeamForm.Instance != null)
        {
            float curTime = Time.time;
            // This is the throttle. If the last send was at 100.0 and now is 105.5, the gap of 5.5
            // is under 10, so message 510001119 pops up and the method returns without touching
            // m_lastSendTime.
            if ((curTime - m_lastSendTime) < 10)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001119u), true);
                return;
            }
            // The time is recorded before sending, so the throttle applies whichever branch runs.
            m_lastSendTime = curTime;

            switch (InviteTeamForm.Instance.selectType)
            {
                case Invite_Type.Friend:
                    // Friends are invited directly by their social guid.
                    Hero.MyHero.GameServerSession.m_TeamHandler.SendTeamInvite(teamMember.m_socialGuid);
                    teamMember.bInvite = true;
                    break;
                case Invite_Type.Gang:
                    // The guid is built from the player type and the member's low id. The uint
                    // cast then keeps only its low 32 bits.
                    UInt64 guid = ObjectDef.MAKE_GUID(ObjectDef.TYPE_PLAYER, gangMem.playerId);
                    Hero.MyHero.GameServerSession.m_TeamHandler.SendTeamInvite((uint)guid);
                    gangMem.bInvite = true;
                    break;
                case Invite_Type.Near:
                    UInt64 guid2 = ObjectDef.MAKE_GUID(ObjectDef.TYPE_PLAYER, nearMem.lowGuid);
                    Hero.MyHero.GameServerSession.m_TeamHandler.SendTeamInvite((uint)guid2);
                    break;
            }
            // Dirty(true) is called after the send so the row is marked for another reset.
            Dirty(true);
        }
    }
}
