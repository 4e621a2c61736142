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

    // The hero's level, as the server's value update sets it (unit field 42).
    internal static void SetLevel(int level)
    {
        NetPacket p = NetPacket.CreateNetPacket((ushort)GAME_OPCODE.SMSG_VALUE_UPDATE);
        p.Write(Hero.MyHero.Guid);
        p.Write((ushort)43);
        foreach (byte b in new byte[] { 0, 0, 0, 0, 0, 4 })
        {
            p.Write(b);
        }
        p.Write((uint)level);
        Client.Receive(p);
        Assert.Equal(level, Hero.MyHero.Level);
    }

    // How the server stand-in prints a string it does not decode: its bytes in hex.
    internal static string Hex(string text)
    {
        return BitConverter.ToString(Encoding.UTF8.GetBytes(text)).Replace("-", "").ToLowerInvariant();
    }

    // The text of the hint bubble (HintUILayer.PopMsgBox), cleared when asked.
    internal static string Hint(bool clear = false)
    {
        BubblingBoxOnlyOne[] boxes = HintUILayer.Instance.GetComponentsInChildren<BubblingBoxOnlyOne>(true);
        if (boxes.Length == 0)
        {
            return string.Empty;
        }
        string text = boxes[0].tipsLabel.text;
        if (clear)
        {
            boxes[0].tipsLabel.text = string.Empty;
        }
        return text;
    }

    static ChatForm OpenChat(int level)
    {
        Client.EnterWorld();
        SetLevel(level);
        Client.Click("MainView/ChatMini/OnClickChat");
        Client.Wait("ChatForm");
        return Client.Form<ChatForm>("ChatForm");
    }

    static void Send(string text)
    {
        Client.Type("ChatForm/m_input_chat", text);
        Client.Click("ChatForm/OnClickSendMsg");
    }

    [Fact]
    public void ATeamLineIsSentAndTheServersLineShowsInTheList()
    {
        OpenChat(1);
        try
        {
            Assert.Contains("World chat opens at level 21.", Client.Screen());
            Client.Click("ChatForm/OnClickTeam");
            Send("hello team");
            Assert.True(Client.RunUntil(() => Client.ServerLog.Contains("CMSG_CHAT_MESSAGE") && Client.ServerLog.Contains(Hex("hello team")), 10), Client.ServerLog);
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
            Assert.Equal("World chat allows one line every 10 seconds.", Hint(true));
            Assert.True(Client.RunUntil(() => Client.ServerLog.Contains(Hex("first world line")), 10));
            Client.Frames(10);
            Assert.DoesNotContain(Hex("second world line"), Client.ServerLog);
            Assert.DoesNotContain(Hex("play ui_45 1"), Client.ServerLog);
        }
        finally
        {
            Client.Click("ChatForm/OnClickClose");
            SetLevel(1);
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
            Assert.StartsWith("You sent the same line too often. Wait", Hint(true));
            Client.Frames(10);
            string sent = Client.ServerLog;
            int count = 0;
            for (int at = sent.IndexOf(Hex("spam spam")); at >= 0; at = sent.IndexOf(Hex("spam spam"), at + 1))
            {
                count++;
            }
            Assert.Equal(5, count);
            Assert.DoesNotContain(Hex("something else"), sent);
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
