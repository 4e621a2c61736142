/*
 * Handles gift messages for one game session. The constructor subscribes HandleGift to the gift
 * opcode. HandleGift reads a sub-opcode and passes the rest of the packet either to the
 * received-gift handler or to the send-result handler. SendGift builds the outgoing request. The
 * packet is read strictly in order, so each handler relies on the sub-opcode having been consumed
 * before it runs.
 */
using System;


public class GiftHandler
{
    private Hero m_hero;
    private GameSession m_GameSession;

    public GiftHandler(GameSession gameSession)
    {
        m_GameSession = gameSession;
        m_hero = gameSession.MyHero;
        // Subscription uses +=, so every GiftHandler built on the same session adds one more
        // HandleGift call per incoming packet.
        InitHandlers();
    }

    public Hero MyHero
    {
        get { return m_hero; }
        set { m_hero = value; }
    }
    //服务器-》client

    public void InitHandlers()
    {
        m_GameSession._handles[(ushort)FriendOpCode.GiftC] += (HandleGift);
    }

    public void HandleGift(NetPacket recvPacket)
    {
        int nSubOpCode = 0;
        // Sub-opcodes that match neither case are read and then dropped with no further reads.
        recvPacket.Read(out nSubOpCode);
        switch (nSubOpCode)
        {
            case (int)(FriendOpCodeChild.GiftRecvGiftClient):
                {
                    HandleRecvGiftClient(recvPacket);
                }
                break;
            case (int)FriendOpCodeChild.GiftSendGiftResp:
                {
                    HandleSendGiftRsponse(recvPacket);
                }
                break;
        }
    }

    public void HandleRecvGiftClient(NetPacket recvPacket)
    {
        int result = 0;
        recvPacket.Read(out result);

        // Only a zero result is followed by the sender and gift-type fields; any other result ends
        // handling without reading more.
        if (result == 0)
        {

            string guidFrom;
            recvPacket.Read(out guidFrom);
            Int32 nGiftType;
            recvPacket.Read(out nGiftType);

            string sendstr = string.Format(DataManager.GetStringLangById(400000472), guidFrom, nGiftType);
            Hero.MyHero.GameServerSession.m_ChatSocialHandler.ShowChatMessage((int)ChatDef.MessageType.tServer, string.Empty, Hero.MyHero.Guid, sendstr, 0, 0, null);

            // A type of 99 to 998 opens the flower form with Play(false), and 999 or more uses
            // Play(true). For example, 520 gives Play(false) and 1000 gives Play(true). Types
            // below 99 only post the chat line.
            if (nGiftType >= 99)
            {
                FlowerForm form = (FlowerForm)ZalleVik.FormManager.Instance.GetForm("Flowers", null);
                form.Open();
                form.Play(nGiftType >= 999);
            }
        }
    }

    public void HandleSendGiftRsponse(NetPacket recvPacket)
    {
        // The starting value is overwritten by Read. Codes outside the three cases show nothing.
        int result = 2000;
        recvPacket.Read(out result);

        switch (result)
        {
            case (int)GiftDef.eSendGiftRetCode.RET_SUCCESS:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000473), true);
                    // Only success also copies the same text into the chat log as a server
                    // message.
                    Hero.MyHero.GameServerSession.m_ChatSocialHandler.ShowChatMessage((int)ChatDef.MessageType.tServer, string.Empty, Hero.MyHero.Guid, DataManager.GetStringLangById(400000473), 0, 0, null);
                }
                break;
            case (int)GiftDef.eSendGiftRetCode.RET_NUM_NOT_ENOUGH:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000474), true);
                }
                break;
            case (int)GiftDef.eSendGiftRetCode.RET_OFFLINE:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000475), true);
                }
                break;
        }
    }

    public void SendGift(UInt64 guidTo, int giftType, int giftNum)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)FriendOpCode.GiftS);
        // The write order of sub-opcode, target guid, type, count and UInt64 timestamp is the
        // packet layout, so it must match what the receiving side parses.
        packet.Write((int)FriendOpCodeChild.GiftSendGiftToServer);
        packet.Write(guidTo);
        packet.Write(giftType);
        packet.Write(giftNum);
        packet.Write((UInt64)SystemTime.time);
        m_GameSession.SendPacket(packet);
    }
}
