using System;
using Xunit;
using ZalleVik;

// The guild buildings, opened from the guild panel: the main hall and the other buildings.
public class GuildBuildingTests : IDisposable
{
    public GuildBuildingTests() { Client.EnterWorld(); }

    public void Dispose() { GuildShopTests.LeaveSteward(); }

    static void OpenBuildings()
    {
        Client.Click("MainView/OnClickSocial");
        Client.Wait("GangForm");
        Client.Click("GangForm/OnClickGangBuild");
        Client.Wait("MainBuildForm");
        Client.Frames(2);
    }

    // The armoury's upgrade button, in the chariot form, walks the hero to the hall keeper (npc 8243), beside
    // whom the other buildings' view opens on the armoury and shows its upgrade button.
    [Fact]
    public void ABuildingsUpgradeWalksToTheHallKeeperWhoseViewUpgradesThatBuilding()
    {
        PvpNet.JoinGuild(3, 1, 100);
        GuildShopTests.OpenFromSteward("1006", "GangBuildChariotForm");
        Client.Click("GangBuildChariotForm/OnClickFindNpc");
        Assert.True(Client.RunUntil(() => Client.IsOpen("OtherBuildForm"), 30), "the armoury's upgrade did not open:\n" + Client.Screen());
        GangUpdateOtherView view = Client.Form<GangUpdateOtherView>("OtherBuildForm");
        Assert.True(view.updateBtn.activeSelf && !view.findNpcBtn.activeSelf, Client.Screen());
        // gang_level_config 1501 and 1502: the armoury's level, bombs and speed, and what level 2 costs against
        // the guild's 100 funds (needed/held).
        Client.Shows("buildGrid/1014/nameLevel: Armoury Lv.1/3", "OtherBuildForm/attrGrid/1000/name: Armoury level",
            "OtherBuildForm/attrGrid/1002/nextAtt: 4 m/s", "OtherBuildForm/needObj/needGrid/1000/m_lblNumber: 500/100");
        int ups = Client.Count("CMSG_GANG_BUILD_LEVELUP");
        Client.Click("OtherBuildForm/OnClickUpdate");
        Assert.Contains("tip: Not enough guild funds.", Client.Shown());
        Assert.Equal(ups, Client.Count("CMSG_GANG_BUILD_LEVELUP"));
        // The guild's funds come again with its building levels, which refill the open list from its first row.
        PvpNet.JoinGuild(3, 1);
        Client.Click("OtherBuildForm/Scroll/buildGrid/1014");
        Client.Click("OtherBuildForm/OnClickUpdate");
        Client.Sent("CMSG_GANG_BUILD_LEVELUP", ups);
        Assert.EndsWith("070000000f02000000", Client.Last("CMSG_GANG_BUILD_LEVELUP"));

        // Arrow Tower VI (type 12, gang_level_config 1201 and 1202): its own stats and cost, refused while the guild
        // holds no Forge Stones, sent once it holds the two needed.
        PvpNet.Receive(MSG_ID.MSG_GANG_DONATE_ITEMSUCC_RESP, 9630001u, 0u);
        Client.Click("OtherBuildForm/Scroll/buildGrid/1011");
        Client.Shows("buildGrid/1011/nameLevel: Arrow Tower VI Lv.1/3", "OtherBuildForm/attrGrid/1000/name: Max HP",
            "OtherBuildForm/attrGrid/1000/nextAtt: 8000", "OtherBuildForm/needObj/needGrid/1000/m_lblNumber: 2/0", "OtherBuildForm/needObj/needGrid/1001/m_lblNumber: 800/5000");
        Client.Click("OtherBuildForm/OnClickUpdate");
        Assert.Contains("The guild has too little Forge Stone.", Client.Shown());
        Assert.Equal(ups + 1, Client.Count("CMSG_GANG_BUILD_LEVELUP"));
        PvpNet.Receive(MSG_ID.MSG_GANG_DONATE_ITEMSUCC_RESP, 9630001u, 2u);
        Client.Click("OtherBuildForm/OnClickUpdate");
        Client.Sent("CMSG_GANG_BUILD_LEVELUP", ups + 1);
        Assert.EndsWith("070000000c02000000", Client.Last("CMSG_GANG_BUILD_LEVELUP"));

        // The reply and the server's new levels (tower VI at 2, VIII at 3) show in the open list: tower VI's upgrade
        // asks for level 3 (1202: four stones), and tower VIII, at its top level, shows no upgrade button and no cost.
        PvpNet.Receive(MSG_ID.MSG_GANG_BUILD_LEVLE_UP_RESP, (byte)12);
        Assert.Contains("The building has been upgraded.", Client.Screen());
        object[] levels = new object[16];
        for (int i = 0; i < levels.Length; i++) levels[i] = (ushort)(i == 0 || i == 14 ? 3 : i == 12 ? 2 : 1);
        PvpNet.Receive(MSG_ID.MSG_GANG_BUILD_INFO, levels, (byte)0);
        PvpNet.Receive(MSG_ID.MSG_GANG_DONATE_ITEMSUCC_RESP, 9630001u, 4u);
        Client.Shows("buildGrid/1011/nameLevel: Arrow Tower VI Lv.2/3", "buildGrid/1013/nameLevel: Arrow Tower VIII Lv.3/3");
        Client.Click("OtherBuildForm/Scroll/buildGrid/1011");
        Client.Shows("OtherBuildForm/needObj/needGrid/1000/m_lblNumber: 4/4", "OtherBuildForm/needObj/needGrid/1001/m_lblNumber: 1500/5000");
        Client.Click("OtherBuildForm/OnClickUpdate");
        Client.Sent("CMSG_GANG_BUILD_LEVELUP", ups + 2);
        Assert.EndsWith("070000000c03000000", Client.Last("CMSG_GANG_BUILD_LEVELUP"));
        Client.Click("OtherBuildForm/Scroll/buildGrid/1013");
        Assert.False(view.updateBtn.activeInHierarchy || view.findNpcBtn.activeInHierarchy, Client.Screen());
        Assert.DoesNotContain("needGrid/", Client.Screen());
    }

    // The hall's red dot and its upgrade count the same buildings, types 1 to 15: Lv.3 needs a total of 10,
    // which fifteen buildings at Lv.1 reach. The other buildings' button to the hall walks to the hall
    // keeper, beside whom the hall's view shows its upgrade button.
    [Fact]
    public void TheMasterUpgradesTheMainHallBesideTheHallKeeper()
    {
        PvpNet.JoinGuild(3, 1);
        OpenBuildings();
        string screen = Client.Screen();
        Assert.Contains("MainBuildForm/nameAndLevel: Main Hall Lv.3", screen);
        Assert.Contains("MainBuildForm/needObj/needLevel: Other buildings need a total level of 10.", screen);
        Assert.Contains("MainBuildForm/needObj/needGrid1/1000/m_lblNumber: 3000/5000", screen);
        // The hall caps each building: the towers too.
        Client.Shows("MainBuildForm/attributeGrid3/1003/name: Arrow Tower I: ", "MainBuildForm/attributeGrid3/1003/currAtt: Max Lv.3",
            "MainBuildForm/attributeGrid3/1010/name: Arrow Tower VIII: ", "MainBuildForm/attributeGrid3/1010/nextAtt: Max Lv.3");
        Assert.True(Client.Form<GangBuildMainForm>("GangBuildMainForm").gbRedMainBuild.activeSelf);
        Assert.True(Client.Form<GangUpdateMainView>("MainBuildForm").findNpcBtn.activeSelf);
        Client.Click("GangBuildMainForm/OnClickOtherBuild");
        Client.Wait("OtherBuildForm");
        Client.Click("OtherBuildForm/OnClickGoToNpc");
        Assert.True(Client.RunUntil(() => Client.IsOpen("MainBuildForm") && Client.Form<GangUpdateMainView>("MainBuildForm").updateBtn.activeSelf, 30),
            "the hall's upgrade did not open:\n" + Client.Screen());
        Assert.Equal(8u, Hero.MyHero.mapInfo.id);
        int ups = Client.Count("CMSG_GANG_BUILD_LEVELUP");
        Client.Click("MainBuildForm/OnClickUpdate");
        Client.Sent("CMSG_GANG_BUILD_LEVELUP", ups);
        Assert.EndsWith("070000000004000000", Client.Last("CMSG_GANG_BUILD_LEVELUP"));
        PvpNet.Receive(MSG_ID.MSG_GANG_BUILD_LEVLE_UP_RESP, (byte)0);
        Assert.Contains("The building has been upgraded.", Client.Screen());
        // The server's new levels show in the open view, whose upgrade then asks for level 5, the top, where the
        // view shows no cost.
        PvpNet.JoinGuild(4, 1);
        Client.Shows("MainBuildForm/nameAndLevel: Main Hall Lv.4", "needObj/needLevel: Other buildings need a total level of 12.",
            "needObj/needGrid1/1000/m_lblNumber: 4000/5000");
        Client.Click("MainBuildForm/OnClickUpdate");
        Assert.EndsWith("070000000005000000", Client.Last("CMSG_GANG_BUILD_LEVELUP"));
        PvpNet.Receive(MSG_ID.MSG_GANG_BUILD_LEVLE_UP_RESP, (byte)0);
        PvpNet.JoinGuild(5, 1);
        Client.Shows("MainBuildForm/nameAndLevel: Main Hall Lv.5");
        Assert.DoesNotContain("needObj/", Client.Screen());
    }

    [Theory]
    [InlineData(3, 3u, 5000u, 1, "Only the guild master or deputy can upgrade the main hall.")]
    [InlineData(3, 1u, 5000u, 0, "Raise the other buildings first.")]
    [InlineData(3, 2u, 2000u, 1, "Not enough ")]
    [InlineData(5, 1u, 9000u, 1, "The main hall is at its highest level.")]
    public void TheMainHallUpgradeIsRefusedWithTheFirstUnmetCondition(uint level, uint title, uint money, int others, string message)
    {
        PvpNet.JoinGuild(level, (byte)title, money, (ushort)others);
        OpenBuildings();
        int ups = Client.Count("CMSG_GANG_BUILD_LEVELUP");
        Client.Click("MainBuildForm/OnClickUpdate");
        Assert.Contains(message, Client.Screen());
        Assert.Equal(ups, Client.Count("CMSG_GANG_BUILD_LEVELUP"));
    }

    [Fact]
    public void NoOtherBuildingGoesPastTheLevelTheMainHallAllows()
    {
        PvpNet.JoinGuild(1, 1);
        OpenBuildings();
        Client.Click("GangBuildMainForm/OnClickOtherBuild");
        Client.Wait("OtherBuildForm");
        // The buildings from the banquet hall to the armoury: fifteen rows, building n in row n-1.
        Client.Shows("buildGrid/1000/nameLevel: Banquet Hall Lv.1/1", "buildGrid/1003/nameLevel: Guild Vault Lv.1/1", "buildGrid/1014/nameLevel: Armoury Lv.1/1");
        Assert.DoesNotContain("buildGrid/1015/", Client.Screen());
        int ups = Client.Count("CMSG_GANG_BUILD_LEVELUP");
        Client.Click("OtherBuildForm/OnClickUpdate");
        Assert.Contains("Upgrade the main hall first.", Client.Screen());
        Client.CloseAll();

        PvpNet.JoinGuild(3, 1);
        OpenBuildings();
        Client.Click("GangBuildMainForm/OnClickOtherBuild");
        Client.Wait("OtherBuildForm");
        Assert.Contains("buildGrid/1000/nameLevel: Banquet Hall Lv.1/3", Client.Screen());
        Client.Click("OtherBuildForm/Scroll/buildGrid/1000");
        Client.Click("OtherBuildForm/OnClickUpdate");
        Client.Sent("CMSG_GANG_BUILD_LEVELUP", ups);
        Assert.EndsWith("070000000102000000", Client.Last("CMSG_GANG_BUILD_LEVELUP"));
        Client.CloseAll();

        // Every building has three levels, so a level 5 hall caps it at 3.
        PvpNet.JoinGuild(5, 1, 5000, 3);
        OpenBuildings();
        Client.Click("GangBuildMainForm/OnClickOtherBuild");
        Client.Wait("OtherBuildForm");
        Client.Shows("buildGrid/1000/nameLevel: Banquet Hall Lv.3/3", "buildGrid/1014/nameLevel: Armoury Lv.3/3");
    }

    [Fact]
    public void TheTowersListTheirLevelsAndTheTowerFormShowsTheOnePicked()
    {
        PvpNet.JoinGuild(3, 1, 5000, 2);
        // Five Forge Stones in the hero's bag, three in the guild's.
        Items.Bag(900, 9630001, 0, 5);
        PvpNet.Receive(MSG_ID.MSG_GANG_DONATE_ITEMSUCC_RESP, 9630001u, 3u);
        OpenBuildings();
        Client.Click("GangBuildMainForm/OnClickGuardConfig");
        Client.Wait("GuardListForm");
        Client.Frames(2);
        Client.Shows("gbMainform/guardBuildGrid/1000/name: Arrow Tower I Lv.2", "gbMainform/guardBuildGrid/1004/name: Arrow Tower V Lv.2",
            "GuardListForm/lblinfo0: Arrow Tower I Lv.2", "gbMainform/gridAttr/1000/lblName: Max HP:", "gbMainform/gridAttr/1000/lblValue: +8000");

        // The second tower's button walks the hero into the guild's map to the hall keeper, who opens that tower's form.
        Client.Click("GuardListForm/gbMainform/guardBuildGrid/1001/OnClickOpenForm");
        Assert.True(Client.RunUntil(() => Client.IsOpen("GuardUpdateForm"), 30), "the tower form did not open:\n" + Client.Screen());
        Assert.Equal(8u, Hero.MyHero.mapInfo.id);
        // gang_level_config 802 and 803: what level 3 adds to the tower's creature, and what level 2 costs
        // against the guild's funds and stones (needed/held).
        Client.Shows("GuardUpdateForm/level: Arrow Tower II Lv.2", "guardAttrGrid/1000/lblName: Max HP:", "guardAttrGrid/1000/lblValue: +4000",
            "guardNeedGrid/1000/m_lblNumber: 4/3", "guardNeedGrid/1001/m_lblNumber: 1500/5000");
        // The master's skill view offers the arrow skills of spell_learn, one a group.
        Client.Click("GuardUpdateForm/OnClickSpellEquipObj");
        Client.Shows("spellCanEquipGrid/1000/lblName: Fire Arrows", "spellCanEquipGrid/1001/lblName: Frost Arrows", "spellCanEquipGrid/1001/lblLv: Lv.1/2");
        Client.Click("GangBuildGuardForm/OnClickGuardList");
        Client.Wait("GuardListForm");
    }

    [Fact]
    public void TheArmouryShowsTheChariotsOutAndSendsOneWhileThereIsRoom()
    {
        PvpNet.JoinGuild(3, 1);
        int asks = Client.Count("(466) ");
        GuildShopTests.OpenFromSteward("1006", "GangBuildChariotForm");
        Client.Sent("(466) ", asks);
        Packets.Receive((GAME_OPCODE)Command.SC_GET_CHARIOT_INFORESP_ID, 2u, 2u, 1u, 1u, "Ram", (byte)ChariotState.CHARIOT_STATE_RUN);
        Client.Shows("GangBuildChariotForm/lblCurrFightNum: Chariots: 2/2", "GangBuildChariotForm/lblFightInfo: Ram is on the move.");
        // gang_level_config 1501, the armoury at level 1: its chariot, limit and speed.
        Client.Shows("GangBuildChariotForm/lblName: Lv.1 War Chariot", "GangBuildChariotForm/lblFightNum: Chariot limit: 1", "GangBuildChariotForm/lblSpeed: Speed: 3");
        Client.Click("GangBuildChariotForm/OnClickConfirm");
        Client.Shows("The chariot limit has been reached.");
        Packets.Receive((GAME_OPCODE)Command.SC_GET_CHARIOT_INFORESP_ID, 2u, 1u, 1u, 0u);
        int sends = Client.Count("(461) ");
        Client.Click("GangBuildChariotForm/OnClickConfirm");
        Client.Sent("(461) ", sends);
        Assert.False(Client.IsOpen("GangBuildChariotForm"));
    }
}
