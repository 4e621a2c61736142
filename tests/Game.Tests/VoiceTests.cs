/*
 * Checks the voice channel the client keeps from team invites and from the channel-info packet.
 * Packets are built by hand, fed through Client.Receive, and VoiceHandler.Instance.VoiceChannel is
 * read after each step. The channel is state on a shared instance, so the second test empties it
 * at its end.
 */
using Xunit;
using ZalleVik;

// The team voice channel that the team packets carry, and the "speaking" tip.
public class VoiceTests
{
    /// <summary>
    /// Writes the invite fields in the order the client reads them: sender guid, name, a true flag,
    /// then the channel.
    /// </summary>
    static NetPacket Invite(ulong from, string name, string channel)
    {
        NetPacket p = NetPacket.CreateNetPacket((ushort)OpCode.SMSG_INVITE_REQUEST);
        p.Write(from);
        p.Write(name);
        p.Write(true);
        p.Write(channel);
        return p;
    }

    [Fact]
    public void AnInvitesChannelIsKeptUntilRefusedAndTheServersChannelIsJoined()
    {
        Client.EnterWorld();
        Client.Receive(Invite(99, "Ann", "room-7"));
        Client.Wait("MessageBox");
        Assert.Contains("Ann invites you to a team.", Client.Screen());
        Assert.Equal("room-7", VoiceHandler.Instance.VoiceChannel);
        // Refusing empties the kept channel. The reply then reaches the server log within
        // RunUntil's limit of 10.
        Client.Click("MessageBox/ButtonPanel/btn_cancel");
        Assert.False(Client.IsOpen("MessageBox"));
        Assert.Equal(string.Empty, VoiceHandler.Instance.VoiceChannel);
        Assert.True(Client.RunUntil(() => Client.ServerLog.Contains("CMSG_TEAM_INVITE_RESPON"), 10), Client.ServerLog);

        NetPacket channel = NetPacket.CreateNetPacket((ushort)OpCode.SMSG_CHANNEL_INFO);
        channel.Write("room-9");
        // A channel-info packet sets the channel directly, with no invite involved.
        Client.Receive(channel);
        Assert.Equal("room-9", VoiceHandler.Instance.VoiceChannel);

        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_SPEAK_TIP);
        Client.Wait("SpeakTipView");
        Client.Click("SpeakTipView/OnClickClose");
        Assert.False(Client.IsOpen("SpeakTipView"));
    }

    [Fact]
    public void TheHerosOwnInviteOnlyShowsAHintButStillSetsTheChannel()
    {
        Client.EnterWorld();
        // Hint(true) is called before the invite, and Hint() is read right after it.
        Client.Hint(true);
        Client.Receive(Invite(Hero.MyHero.Guid, Hero.MyHero.Name, "room-own"));
        Assert.Equal("The invitation was sent.", Client.Hint());
        Assert.False(Client.IsOpen("MessageBox"));
        Assert.Equal("room-own", VoiceHandler.Instance.VoiceChannel);
        VoiceHandler.Instance.VoiceChannel = string.Empty;
    }
}
