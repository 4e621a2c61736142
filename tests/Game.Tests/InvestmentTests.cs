using System;
using System.Text.RegularExpressions;
using Xunit;
using ZalleVik;

// Helpers of the activity tests.
static class ActivityList
{
    // The activity list as the server sends it, one activity of this show type running from a minute ago for
    // a day; then the main menu's activity button.
    public static void OpenActivity(ACTIVITY_TYPE type)
    {
        NetPacket p = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_ACTIVITY_GET_LIST_RESP);
        p.Write((uint)1);
        foreach (uint v in new uint[] { 7, 0, (uint)type, 0 })
        {
            p.Write(v);
        }
        foreach (string s in new[] { type.ToString(), "", "", "" })
        {
            p.Write(s);
        }
        p.Write((uint)0);
        p.Write((uint)0);
        ulong now = Hero.MyHero.GameServerTime;
        p.Write(now - 60);
        p.Write(now + 86400);
        p.Write(now + 86400);
        p.Write((uint)0);
        p.Write((uint)0);
        p.Write(false);
        p.Write((uint)0);
        Client.Receive(p);
        Client.Click("MainView/m_menu/OnClickActivity");
        Client.Frames(3);
    }

    // One activity of the server's list (GameSession.HandleActivityGetListResp) of this show type,
    // running from a minute ago for a day, personal with the value 30 of the top-up limit 100, and one
    // prize in this state for reaching 10: a box of 500 diamonds and 3 of item 942001.
    public static object[] Activity(uint id, uint showType, string name, uint prizeState)
    {
        ulong now = Hero.MyHero.GameServerTime;
        object[] box = { 9u, 0u, 0u, 500u, 0u, 0u, 2u, 0u, 0u, 942001u, 0u, 0u, 0u, 0u, 3u, 0u, 0u, 0u, 0u };
        return new object[] { id, 0u, showType, 0u, name, name + " for all", "", "Top up", 0u, 0u, now - 60, now + 86400, now + 86400, 100u, 0u, true, 30u, 0u, 1u, id, "Reach 10", 30u, 10u, prizeState, 9u, box };
    }

    public static void Activities(params object[][] activities)
    {
        Packets.Receive(GAME_OPCODE.SMSG_ACTIVITY_GET_LIST_RESP, (uint)activities.Length, activities);
    }
}

// The investment fund tab of the activity form, its plans and their paybacks.
public class InvestmentTests
{
    // No own investments; plan 3 (deposit, vip limit, start offset); paybacks 31 (day 1) and 32 (day 3).
    static void Config(uint deposit, uint vip, int start, params uint[] own)
    {
        uint now = Hero.MyHero.GameServerTime;
        NetPacket p = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_PLAYER_GET_INVEST_CONFIG_RESP);
        p.Write(own.Length > 0 ? 1 : 0);
        if (own.Length > 0)
        {
            p.Write((uint)3);
            p.Write(now - own[0] * 86400);
            p.Write((uint)(own.Length - 1));
            for (int i = 1; i < own.Length; i++)
            {
                p.Write(own[i]);
            }
        }
        p.Write((uint)1);
        foreach (uint v in new uint[] { 3, (uint)(now + start), now + 86400, 0, vip, 3, deposit, 800, 0 })
        {
            p.Write(v);
        }
        p.Write((uint)2);
        foreach (uint v in new uint[] { 31, 3, 1, 3, 50, 32, 3, 3, 3, 60 })
        {
            p.Write(v);
        }
        Client.Receive(p);
    }

    static void OpenPlan(uint deposit, uint vip = 0, int start = -60, params uint[] own)
    {
        Client.EnterWorld();
        ActivityList.OpenActivity(ACTIVITY_TYPE.ACTIVITY_FUND);
        Client.Click("NewActivityForm/OnClickInvestBack");
        Client.Wait("NewInvestBackView");
        Assert.True(Client.Count("CMSG_PLAYER_GET_INVEST_CONFIG(") > 0);
        Config(deposit, vip, start, own);
        Client.Click("NewActivityForm/NewInvestBackView/investBackGrid/1000");
        Client.Wait("NewBackDetailForm");
    }

    [Fact]
    public void APlayerBuysAPlanAfterConfirming()
    {
        OpenPlan(0);
        Assert.Contains("Day 3", Client.Screen());
        int sent = Client.Count("CMSG_PLAYER_INVEST(", "bytes: " + Packets.Hex(3));
        Client.Click("NewBackDetailForm/OnClickInvest");
        Client.Wait("MessageBox");
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        Assert.Equal(sent + 1, Client.Count("CMSG_PLAYER_INVEST(", "bytes: " + Packets.Hex(3)));
        NetPacket ok = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_PLAYER_INVEST_RESP);
        ok.Write((uint)TradingDef.RESULT_SUCCESS);
        Client.Receive(ok);
        Assert.Contains("Investment made.", Client.Shown());
        Client.CloseAll();
    }

    [Theory]
    [InlineData(100u, 0u, -60, "Not enough gold.")]
    [InlineData(0u, 5u, -60, "Needs VIP 5.")]
    [InlineData(0u, 0u, 600, "Not started yet.")]
    public void APlanThatCannotBeBoughtSaysWhyAndSendsNothing(uint deposit, uint vip, int start, string why)
    {
        OpenPlan(deposit, vip, start);
        int sent = Client.Count("CMSG_PLAYER_INVEST(");
        Client.Click("NewBackDetailForm/OnClickInvest");
        Assert.Contains(why, Client.Shown());
        Assert.Equal(sent, Client.Count("CMSG_PLAYER_INVEST("));
        Client.CloseAll();
    }

    [Fact]
    public void PaybacksAreClaimableFromTheirDayAndOnlyOnce()
    {
        // Invested a day ago (so day 2), payback 31 already taken.
        OpenPlan(0, 0, -60, 1, 31);
        Assert.False(Hero.MyHero.GameServerSession.m_InvestmentHandler.isRed);
        int sent = Client.Count("CMSG_PLAYER_GET_INVEST_BACK(");
        string screen = Client.Screen();
        Assert.Contains("Claimed", screen);
        Assert.Contains("1 more days", screen);
        Client.Click("NewBackDetailForm/backDetailGrid/1001");
        Assert.Equal(sent, Client.Count("CMSG_PLAYER_GET_INVEST_BACK("));
        Client.CloseAll();
        // Three days on, payback 32 is due: the fund gets its red dot and the claim goes out.
        OpenPlan(0, 0, -60, 3, 31);
        Assert.True(Hero.MyHero.GameServerSession.m_InvestmentHandler.isRed);
        Client.Click("NewBackDetailForm/backDetailGrid/1001");
        Assert.Equal(1, Client.Count("CMSG_PLAYER_GET_INVEST_BACK(", "bytes: " + Packets.Hex(32)));
        Client.CloseAll();
    }
}
