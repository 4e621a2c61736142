/*
 * Opens the character panel and its PK and points subforms from the main view, drives them with
 * server packets and checks their labels. The class has no constructor or Dispose. Each test
 * therefore starts from Items.World, and in its finally block it puts back what it changed and
 * closes every form. The things put back are the level, the bag, the PK mode, the currencies and
 * the rating flags.
 */
using Xunit;

// The character panel, opened from the hero's head on the main view.
public class CharacterPanelTests
{
    [Fact]
    public void ThePanelShowsTheHeroAndFollowsItsExperienceAndLevel()
    {
        Items.World();
        Client.Click("MainView/OnClickHead");
        try
        {
            string screen = Client.Screen();
            Assert.Contains("CharacterForm/lbl_character_name: " + Hero.MyHero.Name, screen);
            Assert.Contains("CharacterForm/lbl_hp: 100 / 100", screen);

            // SMSG_SELF_VALUE_UPDATE: 16 fields, the mask bits of 14 and 15, then their values.
            NetPacket values = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_SELF_VALUE_UPDATE);
            values.Write((ushort)16);
            values.Write((byte)0);
            values.Write((byte)0xC0);
            // Field 14 takes 30 and field 15 takes 100, which the panel shows as current and
            // needed experience.
            values.Write(30u);
            values.Write(100u);
            Client.Receive(values);
            Client.Frames(1);
            Assert.Contains("CharacterForm/lbl_exp: 30 / 100", Client.Screen());

            // SMSG_PLAYER_GET_EXP: a gain that reaches the next level pops the level-up box.
            NetPacket exp = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_PLAYER_GET_EXP);
            exp.Write(Hero.MyHero.Guid);
            // The packet is sent to the hero's guid and ends with level 2; both the box and the
            // main view show that level.
            exp.Write(80);
            exp.Write(0);
            exp.Write(true);
            exp.Write(2u);
            Client.Receive(exp);
            Client.Frames(1);
            screen = Client.Screen();
            Assert.Contains("LevelUpForm/num: 2", screen);
            Assert.Contains("LevelUpForm/labelname: " + Hero.MyHero.Name, screen);
            Assert.Contains("MainView/PlayerLevel: 2", screen);
        }
        finally
        {
            // Resets the level that the packet raised, for tests that expect level 1.
            Hero.MyHero.SetI32Value(UNIT_FIELDS.UNIT_FIELD_LEVEL, 1);
            Client.CloseAll();
        }
    }

    // The worn weapon (slot 2) shows in its row until the server moves it to the bag.
    [Fact]
    public void TheGearRowEmptiesWhenTheGearIsTakenOff()
    {
        Items.World();
        Items.Bag(901, Items.Sword, 2, 1);
        Client.Click("MainView/OnClickHead");
        try
        {
            Client.Shows("CharacterForm/m_equipSlotGrid/1002/itemDisObj/m_lblName: Iron Sword");
            // Moves item 901 out of slot 2 and into slot 20, after which the weapon's row
            // disappears from the panel.
            Packets.Receive(Opcodes.SMSG_SWAP_ITEM_SLOT, 901UL, 2u, 0UL, 20u);
            Client.Frames(2);
            Assert.DoesNotContain("m_equipSlotGrid/1002/", Client.Screen());
        }
        finally
        {
            // Items.Bag() puts the bag back for the tests that follow.
            Items.Bag();
            Client.CloseAll();
        }
    }

    [Fact]
    public void APkModeIsSentOnceAndShownOnTheMainView()
    {
        Items.World();
        Client.Click("MainView/OnClickHead");
        Client.Click("CharacterBagForm/OnClickPKMode");
        Client.Wait("CharacterPKForm");
        try
        {
            int sent = Client.Count("CMSG_CHANGE_PKMODE(");
            // The second click on the same toggle sends nothing more.
            Client.Click("CharacterPKForm/Toggle4");
            Client.Click("CharacterPKForm/Toggle4");
            Assert.Equal(sent + 1, Client.Count("CMSG_CHANGE_PKMODE("));
            Assert.EndsWith("01000000", Client.Last("CMSG_CHANGE_PKMODE("));
            Assert.Contains("MainView/lblGameMode: Justice", Client.Screen());
        }
        finally
        {
            // Puts the mode back to Toggle0's, so later tests do not see Justice on the main view.
            Client.Click("CharacterPKForm/Toggle0");
            Client.CloseAll();
        }
    }

    // The points tab: the demon and arena points the hero holds, and the master points that the tab asks
    // the server for.
    [Fact]
    public void ThePointsTabShowsThePointsHeldAndAsksForTheMasterPoints()
    {
        Items.World();
        Client.Money(CurrencyType.eDemonScore, 120);
        Client.Money(CurrencyType.eArenaCurrency, 45);
        Client.Click("MainView/OnClickHead");
        try
        {
            int sent = Client.Count("CMSG_MASTER_INFO(");
            Client.Click("CharacterBagForm/OnClickCharPoint");
            Client.Shows("CharPointView/lbl_demonMoney: 120", "CharPointView/lbl_areaMoney: 45", "CharPointView/lbl_teacherMoney: 0");
            Client.Sent("CMSG_MASTER_INFO(", sent);
            // The tenth value, 66, is the master points that the tab shows.
            Packets.Receive(GAME_OPCODE.SMSG_MASTER_INFO_RESP, 0u, false, 0u, (byte)0, 0u, (byte)0, 0u, (byte)0, 0u, 66u, 0u, 0u);
            Client.Frames(2);
            Client.Shows("CharPointView/lbl_teacherMoney: 66");
        }
        finally
        {
            // The same reply with 0 there clears the master points the client holds.
            Packets.Receive(GAME_OPCODE.SMSG_MASTER_INFO_RESP, 0u, false, 0u, (byte)0, 0u, (byte)0, 0u, (byte)0, 0u, 0u, 0u, 0u);
            Client.Money(CurrencyType.eDemonScore, 0);
            Client.Money(CurrencyType.eArenaCurrency, 0);
            Client.CloseAll();
        }
    }

    [Fact]
    public void ReachingLevelThreeAsksForARatingOnce()
    {
        Items.World();
        // Turns on the rating prompt, which EvaluateForm needs in order to open.
        AppGame.Instance.m_UnityPlugin.isEvalShow = true;
        try
        {
            Client.Money(CurrencyType.eSilver, 700);
            // This exp gain ends at level 3; EvaluateForm must open within the RunUntil limit and
            // show the silver set above.
            Packets.Receive(GAME_OPCODE.SMSG_PLAYER_GET_EXP, Hero.MyHero.Guid, 80, 0, true, 3u);
            Assert.True(Client.RunUntil(() => Client.IsOpen("EvaluateForm"), 10), Client.Screen());
            Client.Shows("EvaluateForm/currencyNum1: 700");
            Client.Click("EvaluateForm/OnClickReturn");
            Assert.False(Client.IsOpen("EvaluateForm"));
            // Closing the form records that the rating was asked for, which the finally block
            // clears again.
            Assert.True(GameSetting.Instance.m_isEvaluate);
        }
        finally
        {
            AppGame.Instance.m_UnityPlugin.isEvalShow = false;
            GameSetting.Instance.m_isEvaluate = false;
            Client.Money(CurrencyType.eSilver, 0);
            Hero.MyHero.SetI32Value(UNIT_FIELDS.UNIT_FIELD_LEVEL, 1);
        }
    }
}
