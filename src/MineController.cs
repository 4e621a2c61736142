using UnityEngine;

// A gathering point in the scene. A click starts gathering unless someone else holds it.
public class MineController : LocatableController
{
    public bool IsLock;

    public Mine m_Mine
    {
        get { return GetLocatable<Mine>(); }
    }

    public override uint GetProtoId()
    {
        Mine mine = m_Mine;
        return mine != null ? mine.m_templateId : 0u;
    }

    public bool CanBeTarget()
    {
        Mine mine = m_Mine;
        return !IsLock && mine != null && mine.m_state != Mine.MINE_STATE.MINE_FINISHED && CanBeTarget(0);
    }

    void OnClick()
    {
        if (CanBeTarget())
        {
            Hero.MyHero.GameServerSession.SendMine(MyGuid, true);
        }
    }

    public void SetState(Mine.MINE_STATE state)
    {
        Mine mine = m_Mine;
        if (mine != null)
        {
            mine.m_state = state;
        }
        if (state == Mine.MINE_STATE.MINE_FINISHED)
        {
            ShowSelf(false, false, false);
        }
    }

    // Team replies about a team mine: once the team may enter, gathering starts.
    public void OnDirectEvenet(MPEventArgs args)
    {
        if (args.Type == MPETypes.CAN_TEAM_ENTER_MINE)
        {
            IsLock = false;
            OnClick();
        }
    }
}
