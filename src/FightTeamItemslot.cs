/*
 * Shows one raid team in a team list with its leader, fighting power, message and member count,
 * and lets the player apply to join it. Applying is tracked on the slot's RaidTeamInfo, so the
 * button stays disabled after a refresh.
 */
using UnityEngine;
using ZalleVik;

public class FightTeamItemslot : ZalleVik.UIItemSlot {
    public UILabel name;
    public UILabel lblFight;
    public UILabel lblmsg;
    public UILabel lblmemb;
    public UIButton btnApply;
   
    protected override void OnReset()
    {
        base.OnReset();
        ri = GetItemData<RaidTeamInfo>();
        name.text = ri.leaderName;
        lblFight.text = ri.fighting.ToString();
        lblmsg.text = ri.message;
        lblmemb.text = ri.memberCount + "/" + TeamDef.MAX_TEAM_MEMBER;
        btnApply.isEnabled = !ri.bApply;
    }

    /// <summary>
    /// If this team's leader is also the player's own team leader, the member view opens instead of
    /// sending a join request.
    /// </summary>
    void OnClickJoin()
    {
        if (Hero.MyHero.m_Team!=null&&ri.leaderGuid == Hero.MyHero.m_Team.m_leaderGuid)
        {
            MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BloodMemView);
        }
        else
        {
            GameSession.Instance.m_TeamHandler.SendJoinTeam(ri.leaderGuid);
            // Marking the team as applied and dirtying the slot makes the next OnReset disable
            // btnApply.
            ri.bApply = true;
            Dirty(true);
        }
        
    }

    RaidTeamInfo ri;

}
