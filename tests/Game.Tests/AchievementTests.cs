/*
 * Drives the client through its adventure book, achievement list, title and demon-rank screens.
 * Each test sets hero values or feeds server packets through Packets.Receive, clicks UI paths, and
 * then checks screen text, widget states or how many client packets of a given name were sent. A
 * send is checked by counting that packet before and after a click, so a click that must be
 * refused leaves the count unchanged. Most tests end with Client.CloseAll, which closes the
 * windows they opened.
 */
using Xunit;
using ZalleVik;

// The adventure book, achievements and titles (designations).
public class AchievementTests
{
    // The hero's adventure value: the chapter reached, and a bit (2 << (chapter - 1)) per claimed chapter.
    static void Adventure(uint reached, uint claimed)
    {
        // The reached chapter fills the low 16 bits and the claimed bits the high 16; Adventure(2,
        // 2 << 1) writes 2 | 4 << 16 = 0x40002. The shift binds tighter than |, so no parentheses
        // are needed.
        Client.SelfValue((uint)Hero.SelfField.ADVENTURE_CAPTER, reached | claimed << 16);
    }

    static AdventureCapterSlot Chapter(int index)
    {
        // The cast uses as, so a grid child that is not an AdventureCapterSlot gives null, and the
        // caller's member access then throws.
        return Client.Form<AdventureBookView>("AdventureBook").capterGrid.getComponentsInChildren()[index] as AdventureCapterSlot;
    }

    static bool Claimable(int index)
    {
        // A chapter counts as claimable when its reward button's BoxCollider is enabled, not when
        // the button is visible.
        return Chapter(index).btnGetReward.GetComponent<UnityEngine.BoxCollider>().enabled;
    }

    static void Update(uint condition, uint num, uint achievement)
    {
        // Sends the condition, its current count and the achievement id, in that order, as one
        // progress update.
        Packets.Receive(GAME_OPCODE.SMSG_ACHIEVEMENT_ONE_UPDATE, condition, num, achievement);
    }

    [Fact]
    public void APlayerClaimsTheRewardOfAReachedAdventureChapter()
    {
        Client.EnterWorld();
        Adventure(2, 0);
        Client.Click("MainView/OnClickAchievement");
        Client.Wait("AdventureBook");
        Assert.Contains("Chapter two: into the woods.", Client.Screen());
        Assert.True(Claimable(1));
        Assert.True(Chapter(2).gbLock.activeSelf);
        Assert.False(Claimable(2));
        // Grid child 1001 is index 1, which holds chapter two, so its claim must send
        // CMSG_ADVENTURE_CAPTER_REWARD carrying 2.
        int sent = Client.Count("CMSG_ADVENTURE_CAPTER_REWARD(", "bytes: " + Packets.Hex(2));
        Client.Click("SystemAchievementView/AdventureBook/capterGrid/1001/OnClickGetReward");
        Assert.Equal(sent + 1, Client.Count("CMSG_ADVENTURE_CAPTER_REWARD(", "bytes: " + Packets.Hex(2)));
        // The next slot's lock is already gone after the click, before any server reply.
        Assert.False(Chapter(2).gbLock.activeSelf);
        // Claimed, with 100 silver; then the hero's value marks chapter 2 claimed.
        Packets.Receive(GAME_OPCODE.SMSG_ADVENTURE_CAPTER_REWARD_RESP, 2u, 0u, (byte)1, (byte)0, 1u, 100u);
        // Only after the claimed bits include chapter 2 (2 << 1 = 4) does slot 1 show the reward
        // as taken and stop being claimable, while slot 0 is still claimable.
        Adventure(2, 2 << 1);
        Assert.True(Chapter(1).gbRewardGot.activeSelf);
        Assert.False(Claimable(1));
        Assert.True(Claimable(0));
        Client.CloseAll();
    }

    /// <summary>
    /// Condition 1 counts up, so 5 shows the tip and 4 does not. Condition 2 counts down, so 50
    /// shows it and 150 does not.
    /// </summary>
    [Theory]
    [InlineData(1u, 5u, 101u, "Leveling")]
    [InlineData(1u, 4u, 101u, null)]
    [InlineData(2u, 50u, 201u, "Arena")]
    [InlineData(2u, 150u, 201u, null)]
    public void AnAchievementsTipShowsOnceItsTargetIsReachedAndCountdownsCountDown(uint condition, uint num, uint achievement, string title)
    {
        Items.World();
        Update(condition, num, achievement);
        Assert.Equal(title != null, Client.IsOpen("AchievementTipView"));
        if (title != null)
        {
            Assert.Contains("AchievementTipView/title: " + title, Client.Screen());
            // Once the tip is open, it must close by itself within RunUntil's limit of 10.
            Assert.True(Client.RunUntil(() => !Client.IsOpen("AchievementTipView"), 10));
        }
    }

    [Fact]
    public void OnlyAReachedAchievementIsClaimedAndItsScoreCounts()
    {
        Items.World();
        // Only the second update reaches its target, which leaves one claimable and one unreached
        // achievement.
        Update(2, 150, 201);
        Update(1, 5, 101);
        Client.RunUntil(() => !Client.IsOpen("AchievementTipView"), 10);
        Client.Click("MainView/OnClickHead");
        Client.Click("CharacterBagForm/OnClickAchivement");
        Client.Wait("NewAchievementView");
        Client.Click("NewAchievementView/mainClassGrid/1002");
        // The first entry of category 1002 is not reached, so clicking it must leave the count of
        // CMSG_ACHIEVEMENT_FINISHED unchanged.
        int sent = Client.Count("CMSG_ACHIEVEMENT_FINISHED(");
        Client.Click("NewAchievementView/achievementGrid/1000");
        Assert.Equal(sent, Client.Count("CMSG_ACHIEVEMENT_FINISHED("));
        Client.Click("NewAchievementView/mainClassGrid/1001");
        Assert.Contains("Claim", Client.Screen());
        Client.Click("NewAchievementView/achievementGrid/1000");
        // Under category 1001 the reached entry shows Claim, and clicking it sends exactly one
        // request carrying 101.
        Assert.Equal(sent + 1, Client.Count("CMSG_ACHIEVEMENT_FINISHED(", "bytes: " + Packets.Hex(101)));
        uint score = Hero.MyHero.achievementScore;
        // A successful reply for 101 must add 10 to the score, announce it and leave "Reach level
        // 10." on screen.
        Packets.Receive(GAME_OPCODE.SMSG_ACHIEVEMENT_FINISHED_RESP, true, 101u, 102u);
        Assert.Equal(score + 10, Hero.MyHero.achievementScore);
        Assert.Contains("Achievement score +10.", Client.Shown());
        Assert.Contains("Reach level 10.", Client.Screen());
        // The overview's progress counts the claimed one in its category (the grid's custom sort runs on
        // each refill).
        Client.Click("NewAchievementView/mainClassGrid/1000");
        Client.Click("NewAchievementView/ShowTotalPro");
        Client.Shows("NewAchievementView/lblperPro0: 1/2");
        // A failed reply is shown as a full bag.
        Packets.Receive(GAME_OPCODE.SMSG_ACHIEVEMENT_FINISHED_RESP, false);
        Assert.Contains("Your bag is full.", Client.Shown());
        Client.CloseAll();
    }

    [Fact]
    public void OnlyAnOwnedTitleIsWornAndALostOneIsTakenOff()
    {
        Client.EnterWorld();
        // The packet's last argument of 1 grants title 2; the same packet with 0 later takes it
        // away.
        Packets.Receive(GAME_OPCODE.SMSG_PLAYER_ADD_TITLE, 2u, 0u, 0u, 1);
        Client.Click("MainView/OnClickHead");
        Client.Click("CharacterForm/OnClickShowTitle");
        Client.Wait("NewDesignationView");
        int sent = Client.Count("CMSG_PLAYER_TITLE(");
        Client.Click("NewDesignationView/titleGrid/1000");
        Client.Click("NewDesignationView/OnClickSetTitle");
        // The title in slot 1000 is not owned, so setting it must send nothing.
        Assert.Equal(sent, Client.Count("CMSG_PLAYER_TITLE("));
        Client.Click("NewDesignationView/titleGrid/1001");
        Assert.Contains("Arena Star", Client.Screen());
        Client.Click("NewDesignationView/OnClickSetTitle");
        // Slot 1001 holds the owned title 2, and setting it sends its id.
        Assert.Equal(sent + 1, Client.Count("CMSG_PLAYER_TITLE(", "bytes: " + Packets.Hex(2)));
        Packets.Receive(GAME_OPCODE.SMSG_PLAYER_TITLE_RESP, 2u, 0, (byte)0);
        Assert.Equal(2u, Hero.MyHero.m_currtitle);
        // Losing the worn title removes it and also resets m_currtitle to 0.
        Packets.Receive(GAME_OPCODE.SMSG_PLAYER_ADD_TITLE, 2u, 0u, 0u, 0);
        Assert.False(Hero.MyHero.HaveTitle(2));
        Assert.Equal(0u, Hero.MyHero.m_currtitle);
        Client.CloseAll();
    }

    [Fact]
    public void TheNextDemonRankIsBoughtOnlyWithEnoughDemonScore()
    {
        Client.EnterWorld();
        Adventure(1, 0);
        Client.SelfValue(21, 1);
        Client.SelfValue(Hero.GetMoneyField(11), 50);
        Client.Click("MainView/OnClickAchievement");
        Client.Click("SystemAchievementView/OnClickDesignation");
        Client.Wait("DesignationForm");
        // The money field read through Hero.GetMoneyField(11) holds 50 of the 100 needed for the
        // next rank.
        Assert.Contains("50/100", Client.Screen());
        int sent = Client.Count("CMSG_DEMON_HONOR_LEVELUP(");
        Client.Click("SystemAchievementView/DesignationForm/titleGrid/1001/OnClickUpLv");
        Assert.Contains("Not enough demon score.", Client.Shown());
        Assert.Equal(sent, Client.Count("CMSG_DEMON_HONOR_LEVELUP("));
        // Raising the value to 150 passes CanUPTitle, and the same click then sends exactly one
        // level-up request.
        Client.SelfValue(Hero.GetMoneyField(11), 150);
        Assert.True(DesignationForm.CanUPTitle());
        Client.Click("SystemAchievementView/DesignationForm/titleGrid/1001/OnClickUpLv");
        Assert.Equal(sent + 1, Client.Count("CMSG_DEMON_HONOR_LEVELUP("));
        Client.CloseAll();
    }

    // The achievement view's hunter-mark tab is the equipment view's star form: each part's mark and the
    // next mark's cost.
    [Fact]
    public void TheAchievementViewsMarkTabShowsEachPartsMark()
    {
        Client.EnterWorld();
        Client.Click("MainView/OnClickAchievement");
        Client.Click("SystemAchievementView/OnClickEquipStar");
        Client.Frames(2);
        // Part 1005 has no mark yet, and the first cost entry names demon score as its currency.
        Client.Shows("SystemAchievementView/ChildContainer/CharacterStarForm/equipGrid/1005/starLevelName: No mark",
            "CharacterStarForm/rewardGrid/1000/m_lblName: Demon score");
        Client.CloseAll();
    }

    [Fact]
    public void TheDemonScoreTipNamesItsCurrency()
    {
        Client.EnterWorld();
        Client.Click("MainView/OnClickAchievement");
        Client.Click("SystemAchievementView/OnClickDesignation");
        Client.Wait("DesignationForm");
        // The currency button beside the rank opens MoneyTips, which names the currency in lower
        // case.
        Client.Click("SystemAchievementView/DesignationForm/titleGrid/1001/OnClickMoneyDes");
        Client.Wait("MoneyTips");
        Assert.Contains("MoneyTips/name: demon score", Client.Screen());
        Client.CloseAll();
    }
}
