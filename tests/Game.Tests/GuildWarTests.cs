using System;
using System.Text.RegularExpressions;
using Xunit;

// Guild war declarations from the guild panel and the territory (manor) fights.
public class GuildWarTests : IDisposable
{
    readonly uint m_Now;

    public GuildWarTests() { Client.EnterWorld(); m_Now = Hero.MyHero.GameServerTime; }

    public void Dispose() { Client.CloseAll(); Client.Stand(); Manors(); PvpNet.LeaveGuild(); Hero.MyHero.GameServerTime = m_Now; }

    // The server's time: a day of the week of May 2024 (6 is a Monday) at the hour given.
    static void Time(int day, int hour, int minute = 0)
    {
        Hero.MyHero.GameServerTime = UnityHelper.DateTimeToUnixTimestamp(new DateTime(2024, 5, day, hour, minute, 0));
    }

    static void OpenWars(byte title, uint money)
    {
        PvpNet.JoinGuild(3, title, money);
        int lists = Client.Count("CMSG_GANG_REQUEST_LIST");
        Client.Click("MainView/OnClickSocial");
        Client.Click("SystemGangView/OnClickGangFightDeclareView");
        Client.Wait("GangFightDeclareForm");
        Client.Sent("CMSG_GANG_REQUEST_LIST", lists);
        Assert.EndsWith("04000000", Client.Last("CMSG_GANG_REQUEST_LIST"));
    }

    static void ListRivals()
    {
        int lists = Client.Count("CMSG_GANG_REQUEST_LIST");
        Client.Click("GangFightDeclareForm/OnClickGauntletApplyList");
        Client.Sent("CMSG_GANG_REQUEST_LIST", lists);
        Assert.EndsWith("01000000", Client.Last("CMSG_GANG_REQUEST_LIST"));
        PvpNet.Receive(MSG_ID.MSG_GANG_BASEINFO_RESP, (uint)eGangListFilter.eTypeNoInGauntletAndGauntleted, (byte)1, PvpNet.Gang(8, "Bears", 2, "Bob", 20));
    }

    [Fact]
    public void TheMasterDeclaresWarOnAGuildFromTheRivalList()
    {
        OpenWars(1, 20000);
        ListRivals();
        Assert.Contains("applyInfoGrid/1000/name: Bears", Client.Screen());
        Client.Click("GangFightDeclareForm/applyInfoGrid/1000/OnClickFightDeclare");
        Client.Wait("MessageBox");
        Assert.Contains("Declare war on Bears?", Client.Screen());
        int wars = Client.Count("CMSG_GANG_WRITE_GAUNTLET");
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        Client.Sent("CMSG_GANG_WRITE_GAUNTLET", wars);
        Assert.EndsWith("08000000", Client.Last("CMSG_GANG_WRITE_GAUNTLET"));

        PvpNet.Receive(MSG_ID.MSG_GANG_WRITE_GAUNTLET_RESP, (uint)ErrorCode.ERR_SUCCESS, 8u);
        Assert.Contains("War has been declared.", Client.Screen());
        Assert.DoesNotContain("applyInfoGrid/1000/name: Bears", Client.Screen());
        Assert.True(Client.Form<GangFightDeclareForm>("GangFightDeclareForm").noApplyInfo.activeSelf);
    }

    [Theory]
    [InlineData(3, 20000u, "Only the guild master or deputy can declare war.")]
    [InlineData(2, 9000u, "The guild does not have enough funds.")]
    public void AWarIsDeclaredOnlyByOfficersOfAGuildWithTheFunds(int title, uint money, string message)
    {
        OpenWars((byte)title, money);
        ListRivals();
        Client.Click("GangFightDeclareForm/applyInfoGrid/1000/OnClickFightDeclare");
        int wars = Client.Count("CMSG_GANG_WRITE_GAUNTLET");
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        Assert.Contains(message, Client.Screen());
        Assert.Equal(wars, Client.Count("CMSG_GANG_WRITE_GAUNTLET"));
    }

    [Fact]
    public void TheWarListPutsGuildsAtWarWithOursFirst()
    {
        OpenWars(1, 20000);
        object[] rival = PvpNet.Gang(9, "Owls", 2, "Cy", 10);
        rival[14] = "7:100:";
        PvpNet.Receive(MSG_ID.MSG_GANG_BASEINFO_RESP, (uint)eGangListFilter.eTypeGauntAll, (byte)2, PvpNet.Gang(8, "Bears", 5, "Bob", 20), rival);
        string screen = Client.Screen();
        Assert.Contains("DeclareInfoGrid/1000/name: Owls", screen);
        Assert.Contains("DeclareInfoGrid/1001/name: Bears", screen);
        Assert.Equal("zd_camp_2", Client.Form<GangFightDeclareForm>("GangFightDeclareForm").DeclareInfoGrid.transform.Find("1000/flagObj").GetComponent<UISprite>().spriteName);
    }

    // A war message costs 20 war books: short of them, the exchange opens on the books missing.
    [Fact]
    public void AWarMessageShortOfWarBooksOpensTheirExchange()
    {
        OpenWars(1, 20000);
        object[] rival = PvpNet.Gang(9, "Owls", 2, "Cy", 10);
        rival[14] = "7:100:";
        PvpNet.Receive(MSG_ID.MSG_GANG_BASEINFO_RESP, (uint)eGangListFilter.eTypeGauntAll, (byte)1, rival);
        Client.Click("GangFightDeclareForm/DeclareInfoGrid/1000/OnClickFightBook");
        Client.Type("GangFightDeclareForm/fightBookInput", "See you at the gate");
        Client.Money(CurrencyType.eDiamondItem, 5);
        Client.Money(CurrencyType.eGold, 30);
        int books = Client.Count("CMSG_GANG_GAUNTLET_MSG");
        Client.Click("GangFightDeclareForm/OnClickSendFightBook");
        Assert.Contains("tip: Not enough bound gold.", Client.Shown());
        Client.Shows("input BuyWnd/BuyNUM: \"15\"", "BuyWnd/BuyPrice: 15Gold");
        Assert.Equal(books, Client.Count("CMSG_GANG_GAUNTLET_MSG"));
    }

    // A guild's bid for manor 0 as ManorBid.PacketTo reads it, on server 1.
    static object[] Bid(uint gangId, string name)
    {
        return new object[] { 0u, 1u, gangId, 0u, name, 3u, 10u, 500u, 0u, 0u, 1u };
    }

    // The manor reply: nothing owned, no bids, no prize, then the battles (manor id, its battle).
    static void Manors(params object[] battles)
    {
        ManorReply(0u, battles);
    }

    // The same in the week of the territory battles (week 1) or outside it (0).
    static void ManorReply(uint week, object[] battles)
    {
        object[] none = { 0u, "", 0u, 0u };
        object[] list = new object[battles.Length / 4 * 2];
        for (int i = 0; i < battles.Length; i += 4)
        {
            object[] b = (object[])battles[i + 1], a = (object[])battles[i + 2];
            list[i / 2] = battles[i];
            list[i / 2 + 1] = new object[] { battles[i], b, a, 1u, battles[i + 3], 0u, 0u, 0u, none, none, none, 0u, 0u };
        }
        PvpNet.Receive(MSG_ID.MSG_GANG_MANOR_RESP, Bid(0, ""), week, 0u, 0u, 0u, 0u, (uint)(battles.Length / 4), list);
    }

    // In Saturday's first battle (module_config 67, 19:00-19:30) a defender's fight button asks to enter the territory,
    // the server hands over the territory server and takes the hero to the territory map (map type 10), where the main
    // view hides its left side with the quest tracker, its task toggle and bag and keeps the commander button and the skill
    // bar, and the world map its area map and territory buttons; back in town they show again, and the territory map,
    // closed by the map change on its battle's panel, opens again.
    [Fact]
    public void OnTheTerritoryMapTheMainViewHidesItsLeftSideTaskToggleAndBag()
    {
        Time(11, 19, 10);
        PvpNet.JoinGuild(3, 3);
        Client.Click("MainView/OnClickWorldMap");
        Client.Click("WorldMap/OnClickLingDiMap");
        Client.Wait("TerritoryFightForm");
        ManorReply(1u, new object[] { 2u, Bid(7, "Wolves"), Bid(8, "Bears"), 1u });
        Client.Click("TerritoryFightForm/mainObj/mapScroll/mapGrid/1001");
        Client.Shows("fightStartTitle: Red Pass", "fightBtnLbl: Enter (0/20)");
        int enters = Client.Count("CMSG_ENTER_MANOR");
        Client.Click("TerritoryFightForm/OnClickFight");
        Client.Sent("CMSG_ENTER_MANOR", enters);
        Assert.EndsWith("02000000", Client.Last("CMSG_ENTER_MANOR"));
        string port = Regex.Match(Client.ServerLog, @"game session on 127\.0\.0\.1:(\d+)").Groups[1].Value;
        PvpNet.Receive(MSG_ID.MSG_GET_ENTER_MANOR_RESP, 0u, 0u, "127.0.0.1", uint.Parse(port), "key");
        Assert.True(Hero.MyHero.m_bCross);
        MainView view;
        try
        {
            DungeonTests.Enter(9601, "leaguewar", "Territories");
            Packets.Receive(GAME_OPCODE.SMSG_GANG_BATTLE_INFO_SIMPLE_RESP, (ushort)3, (ushort)0, 0f, (ushort)1, (ushort)0, 0f, 0u, 0u, 0u, PvpNet.Me);
            view = Client.Form<MainView>("MainView");
            Assert.False(view.gbLeftContent.activeInHierarchy || view.m_ShowHide.activeInHierarchy || view.menuBag.activeInHierarchy);
            Assert.DoesNotContain("[QuestTable]", Client.Screen());
            Assert.True(view.commanderBtnObj.activeInHierarchy && view.spellGroupObj.activeInHierarchy);
            Client.Click("MainView/OnClickWorldMap");
            WorldMapView map = Client.Form<WorldMapView>("WorldMap");
            Assert.False(map.btnAreaMap.activeInHierarchy || map.btnLingdi.activeInHierarchy);
        }
        finally
        {
            Hero.MyHero.DisConnectCrossServer();
            Client.CloseAll();
            DungeonTests.Enter(1, "map01", "Green Valley");
            Hero.MyHero.IsAutoAction = false;
        }
        view = Client.Form<MainView>("MainView");
        Assert.True(view.gbLeftContent.activeInHierarchy && view.m_ShowHide.activeInHierarchy && view.menuBag.activeInHierarchy);
        Client.Click("MainView/OnClickWorldMap");
        WorldMapView world = Client.Form<WorldMapView>("WorldMap");
        Assert.True(world.btnAreaMap.activeInHierarchy && world.btnLingdi.activeInHierarchy);
        Client.Click("WorldMap/OnClickLingDiMap");
        Client.Wait("TerritoryFightForm");
    }

    // module_config 66 is the sign-up, Monday to Friday; 67-71 are Saturday's battle slots from 19:00.
    [Fact]
    public void OutsideTheSignUpTheTerritoryViewListsTheWeeksBattlesBySlotThenTerritory()
    {
        Time(11, 12);
        int asks = Client.Count("CMSG_MANOR_GANG");
        Client.Click("MainView/m_menu/OnClickTerritoryCombat");
        Client.Sent("CMSG_MANOR_GANG", asks);
        Manors(5u, Bid(1, "Kings"), Bid(2, "Owls"), 2u, 4u, Bid(3, "Elks"), Bid(4, "Bats"), 1u, 3u, Bid(5, "Cats"), Bid(6, "Dogs"), 1u);
        Client.Wait("TerritoryFightInfoView");
        Client.Frames(2);
        string screen = Client.Screen();
        Assert.Contains("FightGangGrid/1000/attackGangName: Dogs", screen);
        Assert.Contains("FightGangGrid/1001/attackGangName: Bats", screen);
        Assert.Contains("FightGangGrid/1002/attackGangName: Owls", screen);
    }

    [Fact]
    public void AMemberCannotLeaveWhileItsGuildHasAnUndecidedManorBattle()
    {
        PvpNet.JoinGuild(3, 3);
        Manors(5u, Bid(7, "Wolves"), Bid(2, "Owls"), 1u);
        Client.Click("MainView/OnClickSocial");
        Client.Click("SystemGangView/OnClickGangMemberView");
        Client.Wait("GangMemberForm");
        int quits = Client.Count("CMSG_GANG_QUIT");
        Client.Click("GangMemberForm/OnClickExit");
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        Assert.Contains("You cannot leave the guild during a territory battle.", Client.Screen());
        Assert.Equal(quits, Client.Count("CMSG_GANG_QUIT"));
    }

    // During the sign-up the territory button opens the sign-up view, and on the world map's territory map the
    // master bids for a territory with at least its lowest bid; on Saturday bidding is closed.
    [Fact]
    public void DuringTheSignUpTheMasterBidsForATerritory()
    {
        Time(6, 12);
        PvpNet.JoinGuild(3, 1, 900000);
        Client.Click("MainView/m_menu/OnClickTerritoryCombat");
        Client.Wait("TerritoryJoinView");
        NpcTests.InItsPlace(1045);
        // The sign-up view sends the hero to the territory envoy (the NPC of the territory sign-up), whose button
        // opens the territory map.
        Client.Click("TerritoryJoinView/OnClickLeaveForLingdi");
        Assert.True(Client.RunUntil(() => Client.IsOpen("NpcView"), 20), "the hero did not reach the territory envoy:\n" + Client.Screen());
        Client.Shows("NpcView/m_curNpcName: Territory Envoy>>", "NpcView/gbBtnGuide/grideBtn/1000/lbl_name: Territories");
        Client.Click("NpcView/gbBtnGuide/grideBtn/1000");
        Bids();
        Client.Shows("TerritoryFightForm/mainObj/timeRemain: Sign-up ends in 11:5", "ensureSelectMoneyBtnLbl: Place Bid");
        Client.Click("TerritoryFightForm/OnClickEnsureMoney");
        Assert.Equal("The lowest bid is 50k.", Client.Hint(true));
        Client.CloseAll();

        Time(11, 12);
        OpenBid();
        Client.Shows("TerritoryFightForm/mainObj/timeRemain: Battle starts Saturday 19:00", "ensureSelectMoneyBtnLbl: Bidding Closed");
        Client.Click("TerritoryFightForm/OnClickEnsureMoney");
        Assert.Equal("Bidding is not open now.", Client.Hint(true));
    }

    // The territory map, from the world map, in the week of the territory battles, and the bids for its first
    // territory (none yet).
    static void OpenBid()
    {
        Client.Click("MainView/OnClickWorldMap");
        Client.Click("WorldMap/OnClickLingDiMap");
        Bids();
    }

    static void Bids()
    {
        Client.Wait("TerritoryFightForm");
        PvpNet.Receive(MSG_ID.MSG_GANG_MANOR_RESP, Bid(0, ""), 1u, 0u, 0u, 0u, 0u, 0u);
        Client.Click("TerritoryFightForm/mainObj/mapScroll/mapGrid/1000");
        Client.Click("TerritoryFightForm/OnClickOpenPriceDetail");
        PvpNet.Receive(MSG_ID.MSG_GET_MANOR_BID_LIST_RESP, 1u, 0u);
    }

    [Fact]
    public void TheWorldMapsTerritoryMapShowsATerritoryPickedOnIt()
    {
        PvpNet.JoinGuild(3, 1);
        Client.Click("MainView/OnClickWorldMap");
        int asks = Client.Count("CMSG_MANOR_GANG");
        Client.Click("WorldMap/OnClickLingDiMap");
        Client.Wait("TerritoryFightForm");
        Client.Sent("CMSG_MANOR_GANG", asks);
        Manors();
        Client.Click("TerritoryFightForm/mainObj/mapScroll/mapGrid/1000");
        Client.Shows("baseInfoObj/selectMapName: Ford of Reeds", "baseInfoObj/selectMapOutputNum: 300/day", "baseInfoObj/defenderInfo: Defender: none");
        Client.Click("TerritoryFightForm/mainObj/mapScroll/mapGrid/1000");
        Assert.DoesNotContain("selectMapName", Client.Screen());
    }
}
