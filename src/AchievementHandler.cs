using ZalleVik;

// The adventure book: claims the reward of a finished chapter. The chapter state itself comes
// with the hero's own values (Hero.SelfField.ADVENTURE_CAPTER).
public class AchievementHandler
{
    private Hero m_hero;
    private GameSession m_GameSession;

    public AchievementHandler(GameSession gameSession)
    {
        m_GameSession = gameSession;
        m_hero = gameSession.MyHero;
        InitHandler();
    }

    public Hero MyHero
    {
        get { return m_hero; }
        set { m_hero = value; }
    }

    public void InitHandler()
    {
        m_GameSession._handles[(int)GAME_OPCODE.SMSG_ADVENTURE_CAPTER_REWARD_RESP] += HandleGetCapterRewardResp;
    }

    public void SendGetCapterReward(uint riskId)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_ADVENTURE_CAPTER_REWARD);
        packet.Write(riskId);
        m_GameSession.SendPacket(packet);
    }

    // The chapter and the result; on success the item box of the reward follows.
    private void HandleGetCapterRewardResp(NetPacket packet)
    {
        uint riskId;
        uint result;
        packet.Read(out riskId);
        packet.Read(out result);
        if (result == 0)
        {
            ItemHandler.ProcessItemBox(packet);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(result), true);
        }
    }
}
