/*
 * Tests the chat form and the main view's mini chat by typing, clicking and feeding chat packets
 * built by ChatLine. OpenChat enters the world at a chosen level and opens the form. Send types a
 * line and presses send. Tap clicks a label where a word shows, to follow its link. Tests look for
 * the hex of sent text in the server log and for shown text on the screen. Each test closes the
 * chat and puts back the level or filter box it changed.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;
using ZalleVik;

// The chat form, opened from the main view's mini chat; lines sent and lines the server sends.
public class ChatTests
{
    /// <summary>
    /// Builds a server chat line from the channel, sender name, sender guid and text, followed by
    /// four fixed trailing values that are the same for every line.
    /// </summary>
    internal static NetPacket ChatLine(ChatDef.MessageType type, string from, ulong guid, string text)
    {
        NetPacket p = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_CHAT_MESSAGE);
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

    static ChatForm OpenChat(int level)
    {
        Client.EnterWorld();
        // The level decides what the form allows; world chat stays closed below level 21.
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
            // At level 1 the world channel shows the level hint instead of an input, and the
            // notice channel has no input either. Only the team channel gives one.
            Assert.Contains("World chat opens at level 21.", Client.Screen());
            Assert.DoesNotContain("m_input_chat", Client.Screen());
            Client.Click("ChatForm/OnClickNotice");
            Client.Frames(2);
            Assert.DoesNotContain("m_input_chat", Client.Screen());
            Client.Click("ChatForm/OnClickTeam");
            Client.Frames(2);
            Client.Shows("input ChatForm/bottomPart1/m_input_chat");
            Send("hello team");
            // Both the chat packet's name and the hex of the text must appear in the log before
            // the RunUntil limit.
            Assert.True(Client.RunUntil(() => Client.ServerLog.Contains("CMSG_CHAT_MESSAGE") && Client.ServerLog.Contains(Packets.Hex("hello team")), 10), Client.ServerLog);
            // Three words after "play" with no volume number are a line like any other.
            Send("play the game");
            Assert.True(Client.RunUntil(() => Client.ServerLog.Contains(Packets.Hex("play the game")), 10), Client.ServerLog);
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
        // Level 30 is above the world chat's level 21, so the input is open.
        OpenChat(30);
        try
        {
            Assert.DoesNotContain("World chat opens at level 21.", Client.Screen());
            // The throttle counts from the engine's start, as Time.time does.
            Client.RunUntil(() => UnityEngine.Time.time > 10.5f, 30);
            // A line made of "play", a name and a volume is taken as a sound command and never
            // sent. The next line is the first to count against the throttle, and the one after
            // it, within 10 seconds, is refused.
            Send("play ui_45 1");
            Send("first world line");
            Send("second world line");
            Assert.Equal("World chat allows one line every 10 seconds.", Client.Hint(true));
            Assert.True(Client.RunUntil(() => Client.ServerLog.Contains(Packets.Hex("first world line")), 10));
            // Flush lets any pending send reach the log before the lines that must be absent are
            // checked.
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
            // The five identical lines are all sent; after them, even a different line is held
            // back.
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
            // A guild line that arrives while the team channel is shown is kept for the guild
            // channel, and it shows only once that channel is picked.
            Client.Receive(ChatLine(ChatDef.MessageType.tGang, "Guildie", 78, "guild news"));
            Client.Frames(4);
            Assert.DoesNotContain("msg: guild news", Client.Screen());
            Client.Click("ChatForm/OnClickGuild");
            Client.Frames(4);
            Assert.Contains("msg: guild news", Client.Screen());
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
            // Unchecking the fifth box and pressing its culling button stores the choice; the
            // finally block sets m_miniChatCulling[4] back.
            filter.miniChatSets[4].value = false;
            Client.Click("MiniChatSetForm/OnClickCullingWisper");
            Client.Click("MiniChatSetForm/OnClickClose");
            Assert.False(Client.IsOpen("MiniChatSetForm"));
            // With the box unchecked, this server line still appears under All.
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
    // A tap on a label at the place where the text shows (one character is a font size wide).
    static void Tap(UILabel label, string text)
    {
        // column is the word's index in the text with NGUI symbols stripped, plus 1. The tap lands
        // half a character into that column and half a font size below the top-left corner. For
        // example, at index 4 with font size 20, x is (5 + 0.5) × 20 = 110 past the corner.
        int column = NGUIText.StripSymbols(label.text).IndexOf(text) + 1;
        Vector3[] corners = label.localCorners;
        Vector3 at = new Vector3(corners[1].x + (column + 0.5f) * label.fontSize, corners[1].y - label.fontSize * 0.5f, 0f);
        // UICamera.Click must report that the label took the click.
        Assert.True(UICamera.Click(label.gameObject, label.transform.TransformPoint(at)));
        Client.Frames(1);
    }

    // The lines of the channels that the mini-chat filter lets through show on the main view, the
    // latest three.
    [Fact]
    public void TheMiniChatShowsTheLatestLinesOfTheChannelsItsFilterLetsThrough()
    {
        OpenChat(1);
        try
        {
            Client.Click("ChatForm/OnClickSetting");
            Client.Wait("MiniChatSetForm");
            // With the team box unchecked, team lines stay off the mini chat.
            Client.Form<MiniChatSetForm>("MiniChatSetForm").miniChatSets[3].value = false;
            Client.Click("MiniChatSetForm/OnClickCullingTeam");
            Client.Click("MiniChatSetForm/OnClickClose");
            Client.Click("ChatForm/OnClickClose");
            // Five lines arrive and one is a team line, so four are let through: guild, world,
            // whisper and guild. Only the latest three show, so the first guild line drops off.
            Client.Receive(ChatLine(ChatDef.MessageType.tGang, "Ann", 81, "raid at nine"));
            Client.Receive(ChatLine(ChatDef.MessageType.tTeam, "Bob", 77, "wait for me"));
            Client.Receive(ChatLine(ChatDef.MessageType.tServer, "Cid", 82, "selling ore"));
            Client.Receive(ChatLine(ChatDef.MessageType.tWhisper, "Dee", 83, "psst"));
            Client.Receive(ChatLine(ChatDef.MessageType.tGang, "Ann", 81, "bring potions"));
            Client.Frames(2);
            Client.Shows("MainView/ChatMini/m_lblChat: [World] Cid: selling ore", "[Whisper] Dee: psst", "[Guild] Ann: bring potions");
            Assert.DoesNotContain("raid at nine", Client.Screen());
            Assert.DoesNotContain("wait for me", Client.Screen());
        }
        finally
        {
            GameSetting.Instance.m_miniChatCulling[3] = false;
            Client.CloseAll();
        }
    }

    // A line's item link asks the server for the item, its player link opens the sender's menu, its NPC
    // link walks to the NPC and talks to him, and in the Wolf Den, a map with no door, walks nowhere; an
    // emote and an item of the bag go into the input and are sent with the line.
    [Fact]
    public void ALinesItemPlayerOrNpcLinkIsTappedAndAnEmoteOrABagItemGoesIntoTheLine()
    {
        ChatForm chat = OpenChat(1);
        try
        {
            // The bag holds guid 1, a stack of three Red Potions in the first bag slot, which the
            // sent line later carries as [url=1].
            Items.Bag(1, Items.Potion, ItemDef.BAG_SLOT_START, 3);
            Client.Click("ChatForm/OnClickTeam");
            ulong item = ObjectDef.MAKE_GUID(6, 4242);
            ulong bob = ObjectDef.MAKE_GUID(ObjectDef.TYPE_PLAYER, 77);
            // The line carries three links: a coloured item link, a player link on Bob's guid and
            // the NPC link npc_1025.
            Client.Receive(ChatLine(ChatDef.MessageType.tTeam, "Bob", bob, "[url=" + item + "][A335EE][Jade Charm][-][/url] from [url=" + bob + "][Bob][/url] or ask [url=npc_1025][Elder][/url]"));
            Client.Frames(4);
            // Single needs exactly one row holding "Jade Charm", so the line must not show twice.
            UILabel line = chat.mainChatMsgGrid.GetComponentsInChildren<ChatItemSlot>().Single(r => r.msg.text.Contains("Jade Charm")).msg;
            int asked = Client.Count("CMSG_ITEM_GET_INFO(");
            Tap(line, "Jade Charm");
            Client.Sent("CMSG_ITEM_GET_INFO(", asked);
            // The item request names 4242, the number the item guid was built from.
            Assert.Contains(Packets.Hex(4242, 0), Client.Last("CMSG_ITEM_GET_INFO("));

            Client.Click("ChatForm/m_GridFaceExpression/1000");
            // Face 1000 inserts the text #f01.
            Assert.Equal("#f01", chat.m_input_chat.value);
            Client.Click("ChatForm/OnClickShowBag");
            Client.Click("ChatForm/insertGrid/1000");
            Client.Wait("GameTips");
            Client.Click("GameTips/OnShow");
            // The bag item goes in as its name in brackets, and a second insert after typed text
            // goes at the end of the input.
            Assert.Equal("#f01[Red Potion]", chat.m_input_chat.value);
            Client.Type("ChatForm/bottomPart1/m_input_chat", "#f01[Red Potion] or");
            Client.Click("ChatForm/OnClickShowBag");
            Client.Click("ChatForm/insertGrid/1000");
            Client.Wait("GameTips");
            Client.Click("GameTips/OnShow");
            Assert.Equal("#f01[Red Potion] or[Red Potion]", chat.m_input_chat.value);
            Client.Click("ChatForm/OnClickSendMsg");
            // On sending, each inserted name leaves as a link on the bag guid 1.
            Assert.True(Client.RunUntil(() => Client.ServerLog.Contains(Packets.Hex("#f01[url=1][")), 10), Client.ServerLog);
            Assert.Contains(Packets.Hex(" or[url=1]["), Client.ServerLog);

            Tap(line, "Bob");
            Client.Wait("PlayerMenuForm");
            Client.Shows("PlayerMenuForm/lblName: Bob");

            NpcTests.SpawnElder();
            int talks = Client.Count("CMSG_QUEST_GET_QUESTS");
            // Tapping the Elder closes the chat and talks to him, which asks for his quests.
            Tap(line, "Elder");
            Assert.False(Client.IsOpen("ChatForm"));
            Client.Sent("CMSG_QUEST_GET_QUESTS", talks);

            Client.CloseAll();
            DungeonTests.Enter(9011, "wolfden", "Wolf Den");
            Client.Click("MainView/ChatMini/OnClickChat");
            Client.Wait("ChatForm");
            Client.Click("ChatForm/OnClickTeam");
            Client.Frames(4);
            line = chat.mainChatMsgGrid.GetComponentsInChildren<ChatItemSlot>().Single(r => r.msg.text.Contains("Jade Charm")).msg;
            // In the Wolf Den the same tap must log no exception and must leave the move target at
            // 0.
            Assert.DoesNotContain("[Exception]", MainViewTests.Logged(() => Tap(line, "Elder")));
            Assert.Equal(0u, Hero.MyHero.MyMoveToAction.NpcId);
        }
        finally
        {
            Client.CloseAll();
            Client.Stand();
            // Returns to map 1 only if the hero is elsewhere, which also covers a failure before
            // the Wolf Den.
            if (Hero.MyHero.mapInfo.id != 1)
            {
                DungeonTests.Enter(1, "map01", "Green Valley");
                Hero.MyHero.IsAutoAction = false;
            }
            // Calls NpcTests' Dispose for the NPC placed by SpawnElder.
            new NpcTests().Dispose();
        }
    }
}
