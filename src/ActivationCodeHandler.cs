/*
 * Sends an activation code to the server in two separate requests, one to verify it and one to
 * claim its benefit, and handles both replies. The constructor subscribes the reply handlers on
 * the session's opcode table, so replies are handled only after construction. A successful verify
 * raises an event for the UI, and a successful claim passes the packet on to item handling.
 */
using ZalleVik;

// Activation (gift) codes: the code is checked first, then its benefit is claimed.
public class ActivationCodeHandler
{
    private Hero m_hero;
    private GameSession m_GameSession;

    public ActivationCodeHandler(GameSession gameSession)
    {
        m_GameSession = gameSession;
        m_hero = gameSession.MyHero;
        // Each instance adds its own subscriptions and nothing here removes them, so a second
        // instance on the same session would handle each reply twice.
        InitHandler();
    }

    public Hero MyHero
    {
        get { return m_hero; }
        set { m_hero = value; }
    }

    public void InitHandler()
    {
        m_GameSession._handles[(int)GAME_OPCODE.SMSG_ACTIVATION_CODE_VERIFY_RESP] += HandleActivationCodeResp;
        m_GameSession._handles[(int)GAME_OPCODE.SMSG_ACTIVATION_CODE_OBTAIN_BENEFIT_RESP] += HandleObtainBenefitResp;
    }

    public void SendActivationCode(string code)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_ACTIVATION_CODE_VERIFY);
        packet.Write(code);
        m_GameSession.SendPacket(packet);
    }

    public void SendActivationCodeObtainBenefit(string code)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_ACTIVATION_CODE_OBTAIN_BENEFIT);
        packet.Write(code);
        m_GameSession.SendPacket(packet);
    }

    // 0 accepts the code; anything else is an ActivationCodeError, whose text is string 98000000 + the error.
    private void HandleActivationCodeResp(NetPacket packet)
    {
        uint result;
        packet.Read(out result);
        // A failure shows only the message box and raises no event, so listeners see successes
        // only.
        if (result == 0)
        {
            MPEventManager.Instance.AddNewEvent(MPETypes.ACTIVITY_CODE_SUCC);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98000000 + result), true);
        }
    }

    // On success the item box of the benefit follows.
    private void HandleObtainBenefitResp(NetPacket packet)
    {
        uint result;
        packet.Read(out result);
        if (result == 0)
        {
            ItemHandler.ProcessItemBox(packet);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98000000 + result), true);
        }
    }
}
