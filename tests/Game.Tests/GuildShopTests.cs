using System;
using Xunit;
using ZalleVik;

// The guild shop (GangBuildShopForm, opened by the guild steward's button), paid in the
// member's guild contribution, with per-member buy limits.
public class GuildShopTests : IDisposable
{
    internal static readonly ulong Steward = ObjectDef.MAKE_GUID((ulong)ObjectDef.OBJECT_TYPE.TYPE_NPC, 8198);

    // The hero enters his guild's map from the guild panel; the server places the guild's NPCs there.
    internal static void EnterGuildMap()
    {
        Client.Click("MainView/OnClickSocial");
        Client.Wait("GangForm");
        Client.Click("GangForm/OnClickEnterMapInstance");
        Assert.True(Client.RunUntil(() => Hero.MyHero.mapInfo.id == 8 && !Client.IsOpen("LoadingForm") && AppGame.Instance.GetGameObject(Steward) != null, 30),
            "the guild's map with its steward did not load:\n" + Client.Screen());
        // The guild's map is no dungeon: the main menu shows, and no dungeon panel with its leave button.
        MainView main = Client.Form<MainView>("MainView");
        Assert.True(main.m_menu.gameObject.activeSelf);
        Assert.False(main.instanceInfo.gameObject.activeSelf);
    }

    // The guild steward (npc_prototype 8198) in the guild's map: his dialog's guide button opens the form.
    internal static void OpenFromSteward(string button, string form)
    {
        EnterGuildMap();
        NpcTests.Talk(Steward);
        Client.Shows("NpcView/gbBtnGuide/grideBtn/1000/lbl_name: Guild Shop", "NpcView/gbBtnGuide/grideBtn/1001/lbl_name: Guild Quests",
            "NpcView/gbBtnGuide/grideBtn/1006/lbl_name: Guild Chariot", "NpcView/gbBtnGuide/grideBtn/1007/lbl_name: Farewell");
        Client.Click("NpcView/gbBtnGuide/grideBtn/" + button);
        Client.Wait(form);
        Assert.False(Client.IsOpen("NpcView"));
    }

    // Back to the start map, out of the guild.
    internal static void LeaveSteward()
    {
        Client.CloseAll();
        Client.Stand();
        FreightTests.Enter(1, 1);
        PvpNet.LeaveGuild();
    }

    public GuildShopTests()
    {
        Client.EnterWorld();
        PvpNet.JoinGuild(3, 3);
        int lists = Client.Count("CMSG_PLAYER_GET_SHOP");
        OpenFromSteward("1000", "GangBuildShopForm");
        Client.Sent("CMSG_PLAYER_GET_SHOP", lists);
        // Two goods, restocking in 3725 s; the hero has bought 2 of the first one's 5.
        PvpNet.Receive(Opcodes.SMSG_GET_SHOPITEM_LISTBYTYPE, 4u, 2u, 94401u, 94402u, 3725ul, 1u, 94401u, 2u);
    }

    public void Dispose() { LeaveSteward(); }

    [Fact]
    public void AMemberBuysGoodsWithinItsLimitForContribution()
    {
        Assert.EndsWith("0400000000", Client.Last("CMSG_PLAYER_GET_SHOP"));
        Assert.Contains("CMSG_PLAYER_GANG_SHOP_OPEN", Client.ServerLog);
        string screen = Client.Screen();
        Assert.Contains("GangBuildShopForm/sellItemLimit: 3/5 left", screen);
        Assert.Contains("GangBuildShopForm/lblTime: 01:02:0", screen);
        Client.Click("GangBuildShopForm/OnClickAdd");
        Client.Click("GangBuildShopForm/OnClickAdd");
        Client.Click("GangBuildShopForm/OnClickAdd");
        Assert.Equal("3", Client.Form<GangBuildShopForm>("GangBuildShopForm").selItemNum.value);
        Assert.Contains("GangBuildShopForm/selItemPrice: 90", Client.Screen());

        Client.Click("GangBuildShopForm/OnClickBuy");
        Client.Wait("MessageBox");
        int buys = Client.Count("CMSG_BUY_ITEM");
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        Client.Sent("CMSG_BUY_ITEM", buys);
        Assert.EndsWith("c170010003000000", Client.Last("CMSG_BUY_ITEM"));
    }

    [Fact]
    public void TypedAmountsAreCutToTheLimitAndCostsAboveTheContributionAreRefused()
    {
        GangBuildShopForm shop = Client.Form<GangBuildShopForm>("GangBuildShopForm");
        Client.Type("GangBuildShopForm/selItemNum", "9");
        Assert.Equal("3", shop.selItemNum.value);

        Client.Click("GangBuildShopForm/ShopGrid/1001");
        Client.Type("GangBuildShopForm/selItemNum", "2");
        int buys = Client.Count("CMSG_BUY_ITEM");
        Client.Click("GangBuildShopForm/OnClickBuy");
        Assert.Contains("Not enough guild contribution.", Client.Screen());
        Assert.False(Client.IsOpen("MessageBox"));
        Assert.Equal(buys, Client.Count("CMSG_BUY_ITEM"));
    }
}

// The guild quest board (GangBuildQuestForm, opened by the guild steward's button).
public class GuildQuestTests : IDisposable
{
    public GuildQuestTests() { Client.EnterWorld(); PvpNet.JoinGuild(3, 3); }

    public void Dispose() { GuildShopTests.LeaveSteward(); }

    // Quest 1004 at four stars (quest_star doubles its rewards), not taken, with finished quests and
    // the day's quota.
    static void Board(byte finished, uint quota)
    {
        GuildShopTests.OpenFromSteward("1001", "GangBuildQuestForm");
        PvpNet.Receive(MSG_ID.MSG_GET_GANG_QUEST_RESP, (byte)1, 1004u | 4u << 20, finished, 0u, quota);
    }

    [Fact]
    public void AMemberTakesAQuestFromTheBoard()
    {
        Board(1, 5);
        // gang_level_config 201, the hall at level 1: a reward bonus of 10% on top of the four stars' double.
        Client.Shows("GangBuildQuestForm/gangBuildName: Quest Hall Lv.1", "GangBuildQuestForm/currHighLevel: Highest quest star: 1",
            "GangBuildQuestForm/currFinishNum: Quests left today: 4/5", "GangBuildQuestForm/currAddState: Quest rewards +10%",
            "gangQuestGrid/1000/questName: Guild Patrol", "gangQuestGrid/1000/rewardGrid/1000/m_lblNumber: 110");
        Assert.Contains("gangQuestGrid/1000/BtnLbl: Accept", Client.Screen());
        int takes = Client.Count("CMSG_QUEST_ACCEPT");
        Client.Click("GangBuildQuestForm/gangQuestGrid/1000/OnClickAccept");
        Client.Sent("CMSG_QUEST_ACCEPT", takes);
        Assert.False(Client.IsOpen("GangBuildQuestForm"));
    }

    [Fact]
    public void TheDaysQuotaStopsAnotherQuestAndAFourStarQuestIsNotRefreshedAwayUnasked()
    {
        Board(5, 5);
        int takes = Client.Count("CMSG_QUEST_ACCEPT"), refreshes = Client.Count("CMSG_QUEST_REFRESH_GANG");
        Client.Click("GangBuildQuestForm/gangQuestGrid/1000/OnClickAccept");
        Assert.Contains("No more guild quests today.", Client.Screen());
        Assert.Equal(takes, Client.Count("CMSG_QUEST_ACCEPT"));
        // A refresh costs the hall's 20 gold: short of it, the board says so and opens the exchange
        // of gold; nothing is asked and nothing is sent.
        Client.Money(CurrencyType.eGold, 19);
        Client.Shows("GangBuildQuestForm/refreshNeedMoney: 20");
        Client.Click("GangBuildQuestForm/OnClickRefresh");
        Assert.Contains("tip: Not enough gold.", Client.Shown());
        Client.Shows("BuyWnd/lblGoodsName: Gold x1");
        Assert.False(Client.IsOpen("MessageBox"));
        Assert.Equal(refreshes, Client.Count("CMSG_QUEST_REFRESH_GANG"));
        Client.Click("BuyWnd/OnClickClose");
        Client.Money(CurrencyType.eGold, 20);
        Client.Frames(40);
        Client.Click("GangBuildQuestForm/OnClickRefresh");
        Client.Wait("MessageBox");
        Assert.Contains("A quest of four stars or more is still on the board. Refresh it anyway?", Client.Screen());
        Assert.Equal(refreshes, Client.Count("CMSG_QUEST_REFRESH_GANG"));
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        Client.Sent("CMSG_QUEST_REFRESH_GANG", refreshes);
    }
}
