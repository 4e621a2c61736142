/*
 * Feeds the client SMSG_NOTICE_RT packets and checks where each notice appears, based on its type
 * flags: the scrolling banner, the chat's notice channel, or both. Banner notices take turns, and
 * a later one waits until the current one has scrolled off.
 */
using Xunit;
using ZalleVik;

// Server notices in the scrolling banner and in the chat's notice channel.
public class NoticeTests
{
    static NetPacket Notice(uint type, string text)
    {
        NetPacket p = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_NOTICE_RT);
        // The type is a set of flags that can be combined, as the first test does.
        p.Write(type);
        p.Write(text);
        return p;
    }

    [Fact]
    public void TickerNoticesScrollOneAfterAnother()
    {
        Client.EnterWorld();
        Client.Receive(Notice(SystemNotice.SYSTEM_NOTICE_TYPE_TICKET_NOTICE | SystemNotice.SYSTEM_NOTICE_TYPE_CHAT_NOTICE, "Server restarts\nin 5 minutes"));
        Client.Wait("ScrollingNewsForm");
        // The banner shows the line break in the text as a space.
        Assert.Contains("Server restarts in 5 minutes", Client.Screen());
        Client.Receive(Notice(SystemNotice.SYSTEM_NOTICE_TYPE_TICKET_NOTICE, "Double exp tonight"));
        // The second notice is queued and does not show while the first is still scrolling.
        Assert.DoesNotContain("Double exp tonight", Client.Screen());
        Assert.True(Client.RunUntil(() => Client.Screen().Contains("Double exp tonight"), 60), Client.Screen());
        Assert.DoesNotContain("Server restarts", Client.Screen());
        // Once its scroll ends, the second notice leaves the screen as well.
        Assert.True(Client.RunUntil(() => !Client.Screen().Contains("Double exp tonight"), 60));
    }

    [Fact]
    public void AChatNoticeShowsInTheChatsNoticeChannel()
    {
        Client.EnterWorld();
        Client.Receive(Notice(SystemNotice.SYSTEM_NOTICE_TYPE_CHAT_NOTICE, "Guild wars start at eight"));
        // The Replace removes the chat-line form of the notice, so the assert fails only if the
        // text shows anywhere else, for example on the banner.
        Assert.DoesNotContain("Guild wars start at eight", Client.Screen().Replace("[Notice] Notice: Guild wars start at eight", ""));
        Client.Click("MainView/ChatMini/OnClickChat");
        Client.Wait("ChatForm");
        Client.Click("ChatForm/OnClickNotice");
        Client.Frames(4);
        // The screen is read before closing, and the asserts below check the copy.
        string screen = Client.Screen();
        Client.Click("ChatForm/OnClickClose");
        Assert.Contains("[Notice]", screen);
        Assert.Contains("Guild wars start at eight", screen);
        Assert.Contains("Notices cannot be answered.", screen);
    }
}
