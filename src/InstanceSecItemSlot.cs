using UnityEngine;
using ZalleVik;

public class InstanceSecItemSlot : UIItemSlot
{
    public UILabel lblName;

    private Map_great_rift m_data;

    protected override void OnReset()
    {
        base.OnReset();
        m_data = GetItemData<Map_great_rift>();
        lblName.text = m_data != null ? DataManager.GetStringLangById(m_data.nameId) : string.Empty;
    }

    // Alone the challenge is sent as solo; in a team only the leader may send it, as in DungeonView.
    public void OnClickLogin()
    {
        if (m_data == null)
        {
            return;
        }
        if (Hero.MyHero.m_Team == null)
        {
            Hero.MyHero.GameServerSession.m_TeamHandler.SendOneCanChallenge(m_data.id);
        }
        else if (Hero.MyHero.m_Team.m_leaderGuid == Hero.MyHero.Guid)
        {
            Hero.MyHero.GameServerSession.m_TeamHandler.SendLeadTeamChallenge(m_data.id);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000100), true);
        }
    }
}
