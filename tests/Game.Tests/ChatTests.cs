using System;
using System.Text;
using Xunit;
using ZalleVik;

// Job 16: the chat form, opened from the main view's mini chat; lines sent and lines the server sends.
public class ChatTests
{
    internal static NetPacket ChatLine(ChatDef.MessageType type, string from, ulong guid, string text)
    {
        NetPacket p = NetPacket.CreateNetPacket((ushort)GAME_OPCODE.SMSG_CHAT_MESSAGE);
        p.Write((byte)type);
        p.Write(from);
        p.Write(guid);
        p.Write(text);
        p.Write((ulong)0);
        p.Write((uint)0);
        p.Write((uint)1);
        p.Write((uint)25);
        return p;
    }

    // Kept for the tests of job 45 until they use Client.Level.
    internal static void SetLevel(int level)
    {
        Client.Level(level);
    }

    static ChatForm OpenChat(int level)
    {
        Client.EnterWorld();
        Client.Level(level);
        Client.Click("MainView/ChatMini/OnClickChat");
        Client.Wait("ChatForm");
        return Client.Form<ChatForm>("ChatForm");
    }

    static void Send(string text)
    {
        Client.Type("ChatForm/bottomPart1/m_input_chat", text);
        Client.Click("ChatForm/OnClickSendMsg");
    }

    [Fact]
    public void ATeamLineIsSentAndTheServersLineShowsInTheList()
    {
        OpenChat(1);
        try
        {
            Assert.Contains("World chat opens at level 21.", Client.Screen());
            Assert.DoesNotContain("m_input_chat", Client.Screen());
            Client.Click("ChatForm/OnClickNotice");
            Client.Frames(2);
            Assert.DoesNotContain("m_input_chat", Client.Screen());
            Client.Click("ChatForm/OnClickTeam");
            Client.Frames(2);
            Client.Shows("input ChatForm/bottomPart1/m_input_chat");
            Send("hello team");
            Assert.True(Client.RunUntil(() => Client.ServerLog.Contains("CMSG_CHAT_MESSAGE") && Client.ServerLog.Contains(Packets.Hex("hello team")), 10), Client.ServerLog);
            Client.Receive(ChatLine(ChatDef.MessageType.tTeam, "Bob", 77, "hi there"));
            Client.Frames(4);
            string screen = Client.Screen();
            Assert.Contains("[Team]", screen);
            Assert.Contains("Bob", screen);
            Assert.Contains("hi there", screen);
        }
        finally
        {
            Client.Click("ChatForm/OnClickClose");
        }
        Assert.False(Client.IsOpen("ChatForm"));
    }

    [Fact]
    public void WorldChatAllowsOneLineInTenSecondsAndSoundCommandsStayLocal()
    {
        OpenChat(30);
        try
        {
            Assert.DoesNotContain("World chat opens at level 21.", Client.Screen());
            // The throttle counts from the engine's start, as Time.time does.
            Client.RunUntil(() => UnityEngine.Time.time > 10.5f, 30);
            Send("play ui_45 1");
            Send("first world line");
            Send("second world line");
            Assert.Equal("World chat allows one line every 10 seconds.", Client.Hint(true));
            Assert.True(Client.RunUntil(() => Client.ServerLog.Contains(Packets.Hex("first world line")), 10));
            Client.Flush();
            Assert.DoesNotContain(Packets.Hex("second world line"), Client.ServerLog);
            Assert.DoesNotContain(Packets.Hex("play ui_45 1"), Client.ServerLog);
        }
        finally
        {
            Client.Click("ChatForm/OnClickClose");
            Client.Level(1);
        }
    }

    [Fact]
    public void AfterFiveSameLinesNothingIsSentForAMinute()
    {
        OpenChat(1);
        try
        {
            Client.Click("ChatForm/OnClickGuild");
            for (int i = 0; i < 5; i++)
            {
                Send("spam spam");
            }
            Send("something else");
            Assert.StartsWith("You sent the same line too often. Wait", Client.Hint(true));
            Assert.Equal(5, Client.Count(Packets.Hex("spam spam")));
            Assert.DoesNotContain(Packets.Hex("something else"), Client.ServerLog);
        }
        finally
        {
            Client.Click("ChatForm/OnClickClose");
        }
    }

    [Fact]
    public void ALineOfAnotherChannelWaitsInItsOwnChannel()
    {
        OpenChat(1);
        try
        {
            Client.Click("ChatForm/OnClickTeam");
            Client.Receive(ChatLine(ChatDef.MessageType.tGang, "Guildie", 78, "guild news"));
            Client.Frames(4);
            Assert.DoesNotContain("guild news", Client.Screen());
            Client.Click("ChatForm/OnClickGuild");
            Client.Frames(4);
            Assert.Contains("guild news", Client.Screen());
        }
        finally
        {
            Client.Click("ChatForm/OnClickClose");
        }
    }

    [Fact]
    public void TheMiniChatFiltersFifthBoxDecidesWhetherWorldLinesAlsoShowUnderAll()
    {
        OpenChat(1);
        try
        {
            Client.Click("ChatForm/OnClickSetting");
            Client.Wait("MiniChatSetForm");
            MiniChatSetForm filter = Client.Form<MiniChatSetForm>("MiniChatSetForm");
            Assert.True(filter.miniChatSets[4].value);
            filter.miniChatSets[4].value = false;
            Client.Click("MiniChatSetForm/OnClickCullingWisper");
            Client.Click("MiniChatSetForm/OnClickClose");
            Assert.False(Client.IsOpen("MiniChatSetForm"));
            Client.Receive(ChatLine(ChatDef.MessageType.tServer, "Crier", 79, "market opens"));
            Client.Click("ChatForm/OnClickAll");
            Client.Frames(4);
            Assert.Contains("market opens", Client.Screen());
        }
        finally
        {
            GameSetting.Instance.m_miniChatCulling[4] = false;
            Client.Click("ChatForm/OnClickClose");
        }
    }
}
