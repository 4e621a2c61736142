using Xunit;
using ZalleVik;

// Job 11: wings (from the main view) and the class change of the bloodline tab in the character panel.
public class ClassChangeTests
{
    [Fact]
    public void TheWingFormShowsTheServersWingAndAsksToUpgradeIt()
    {
        Items.World();
        Client.Click("MainView/OnClickWing");
        try
        {
            Assert.Contains("CMSG_WING_QUERY", Client.Last("CMSG_WING_QUERY("));
            NetPacket wing = NetPacket.CreateNetPacket((ushort)Command.SC_PLAYER_WING_QUERY_ID);
            wing.Write(Hero.MyHero.Guid);
            wing.Write(3u);
            wing.Write(1u);
            wing.Write(100u);
            wing.Write(40u);
            for (int i = 0; i < 7; i++)
            {
                wing.Write(0u);
            }
            Client.Receive(wing);
            Client.Frames(1);
            Assert.Contains("WingForm/lblWingLevel: 3", Client.Screen());
            Assert.Contains("WingForm/lblShield: 40/100", Client.Screen());

            Client.Click("WingForm/OnClickUpdate");
            Assert.Contains("CMSG_WING_UPGRADE", Client.Last("CMSG_WING_UPGRADE("));
            NetPacket refused = NetPacket.CreateNetPacket((ushort)Command.SC_PLAYER_WING_UPDATE_ID);
            refused.Write(4);
            Client.Receive(refused);
            Assert.Contains("You do not have enough for that.", Client.Screen());
        }
        finally
        {
            Hero.MyHero.WingId = 0;
            Client.CloseAll();
        }
    }

    static void Level(uint level)
    {
        NetPacket exp = NetPacket.CreateNetPacket((ushort)GAME_OPCODE.SMSG_PLAYER_GET_EXP);
        exp.Write(Hero.MyHero.Guid);
        exp.Write(0);
        exp.Write(0);
        exp.Write(false);
        exp.Write(level);
        Client.Receive(exp);
    }

    [Fact]
    public void AClassChangeWaitsForLevelThirtyThenSendsThePickedClass()
    {
        Items.World();
        // The class quest (condition 30) in the hero's first quest slot.
        NetPacket quest = NetPacket.CreateNetPacket((ushort)NetPacketType.SER_QUEST_ACCEPT_RESPONSE);
        quest.Write(9801u);
        quest.Write(0u);
        quest.Write(0u);
        quest.Write((byte)0);
        quest.Write(0u);
        quest.Write(0u);
        Client.Receive(quest);
        Client.Click("MainView/OnClickHead");
        Client.Click("CharacterBagForm/OnClickBelieve");
        try
        {
            // Every class is offered: the creator's view is gone once the hero is in the world.
            Assert.Contains("ChangeClassForm/classGrid/0/notSelLbl: Berserker", Client.Screen());
            Client.Click("ChangeClassForm/classGrid/1");
            // spell_learn: the Guardian's first skills (class 32, level 1, learn type 0); a tap shows the tip.
            Client.Shows("ChangeClassForm/calssName: Guardian", "talentSpellGrid/0/lbl_name: Shield Bash", "talentSpellGrid/1/lbl_name: Bulwark");
            Client.Click("ChangeClassForm/talentSpellGrid/1");
            Client.Shows("SkillTip/nameLbl: Bulwark", "SkillTip/desLbl: Raises the shield to take less damage.");
            int sent = Client.Count("CMSG_CHANGE_CLASS(");
            Client.Click("ChangeClassForm/OnClickOk");
            Assert.Contains("Reach level 30 and take the class quest first.", Client.Screen());
            Assert.Equal(sent, Client.Count("CMSG_CHANGE_CLASS("));

            Level(30);
            Client.Click("ChangeClassForm/OnClickOk");
            Assert.EndsWith("20000000", Client.Last("CMSG_CHANGE_CLASS("));
            NetPacket changed = NetPacket.CreateNetPacket((ushort)Command.SC_CHARACTER_CAHNGE_CLASS_RESP_ID);
            changed.Write(true);
            Client.Receive(changed);
            Assert.Contains("Your class has changed.", Client.Screen());
        }
        finally
        {
            Level(1);
            Hero.MyHero.RemoveQuestLog(0, false);
            Client.CloseAll();
        }
    }
}
