using Xunit;
using ZalleVik;

// Wings (from the main view) and the class change of the bloodline tab in the character panel.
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

    // The bloodline's wing tab (module 3) opens above the module's level; the bloodline shows "Awaken" above
    // the belief module's (1).
    [Fact]
    public void TheBloodlinesWingTabOpensAboveItsLevel()
    {
        Items.World();
        Client.Click("MainView/OnClickHead");
        Client.Click("CharacterBagForm/OnClickBelieve");
        try
        {
            Client.Click("SystemBloodLineView/OnClickWing");
            Assert.Equal("Opens after level 1.", Client.Hint(true));
            Assert.False(Client.IsOpen("WingForm"));
            Level(2);
            Client.CloseAll();
            Client.Click("MainView/OnClickHead");
            Client.Click("CharacterBagForm/OnClickBelieve");
            Client.Shows("SystemBloodLineView/awaken: Awaken");
            int sent = Client.Count("CMSG_WING_QUERY(");
            Client.Click("SystemBloodLineView/OnClickWing");
            Client.Frames(2);
            Assert.True(Client.IsOpen("WingForm"), Client.Screen());
            Client.Sent("CMSG_WING_QUERY(", sent);
        }
        finally
        {
            Level(1);
            Client.CloseAll();
        }
    }

    static void Level(uint level)
    {
        NetPacket exp = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_PLAYER_GET_EXP);
        exp.Write(Hero.MyHero.Guid);
        exp.Write(0);
        exp.Write(0);
        exp.Write(false);
        exp.Write(level);
        Client.Receive(exp);
    }

    // The form reads the hero's main quest, which the server keeps in slot 0 of the quest log (a new
    // character gets the first); another test may have handed that one in, so the server sends it again.
    // Every advanced class of the hero's class is offered, the creator's view being gone in the world;
    // the change is refused below level 30 and without the class quest, then the picked class is sent.
    [Fact]
    public void AClassChangeWaitsForLevelThirtyAndTheClassQuestThenSendsThePickedClass()
    {
        Items.World();
        QuestLog main = Hero.MyHero.m_QuestLogs[0];
        Client.Receive(QuestTests.Accept(1001, 0));
        Client.Click("MainView/OnClickHead");
        Client.Click("CharacterBagForm/OnClickBelieve");
        try
        {
            Client.Shows("ChangeClassForm/classGrid/1000/notSelLbl: Berserker", "ChangeClassForm/classGrid/1001/notSelLbl: Guardian");
            Client.Click("ChangeClassForm/classGrid/1001");
            // spell_learn: the Guardian's first skills (class 32, level 1, learn type 0); a tap shows the tip.
            Client.Shows("ChangeClassForm/calssName: Guardian", "talentSpellGrid/1000/lbl_name: Shield Bash", "talentSpellGrid/1001/lbl_name: Bulwark");
            Client.Click("ChangeClassForm/talentSpellGrid/1001");
            Client.Shows("SkillTip/nameLbl: Bulwark", "SkillTip/desLbl: Raises the shield to take less damage.");
            int sent = Client.Count("CMSG_CHANGE_CLASS(");
            Client.Click("ChangeClassForm/OnClickOk");
            Assert.Equal("Reach level 30 and take the class quest first.", Client.Hint(true));
            Level(30);
            Client.Click("ChangeClassForm/OnClickOk");
            Assert.Equal("Reach level 30 and take the class quest first.", Client.Hint(true));
            Assert.Equal(sent, Client.Count("CMSG_CHANGE_CLASS("));

            // The class quest (condition 30) follows in the main quest's slot.
            Client.Receive(QuestTests.Accept(9801, 0));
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
            Hero.MyHero.m_QuestLogs[0] = main;
            Client.CloseAll();
        }
    }
}
