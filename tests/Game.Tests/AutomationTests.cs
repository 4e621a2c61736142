using Xunit;

// N12: the client's scripts (scriptsclient.txt names them, the Graphml bundle holds them compiled), loaded
// through Automat's own path when the server runs one on the scene (SMSG_RUN_SCRIPT) or on a creature
// (SMSG_CREATURE_SCRIPT_START), and run by AutomatComponent through AutomatManager's commands.
public class AutomationTests
{
    // Script 101, run on the scene, has the elder say his line. Script 102, run on the elder himself,
    // waits half a second, has him speak, and once the talk ends reports its end with the elder's id
    // (CMSG_CREATURE_SCRIPT_END, sent without a sequence id).
    [Fact]
    public void TheServersScriptsLoadFromTheBundleAndTheEldersOwnReportsItsEnd()
    {
        Client.EnterWorld();
        Packets.Receive(GAME_OPCODE.SMSG_RUN_SCRIPT, 101u);
        Assert.True(Client.RunUntil(() => Client.IsOpen("NpcChatForm"), 5), "the script did not run");
        Client.Shows("NpcChatForm/leftDailog1: The wolves grow bolder every night.");
        Client.Click("NpcChatForm/OnClickNext");
        Assert.False(Client.IsOpen("NpcChatForm"));

        NpcTests.SpawnElder();
        try
        {
            int ends = Client.Count("CMSG_CREATURE_SCRIPT_END");
            Packets.Receive(GAME_OPCODE.SMSG_CREATURE_SCRIPT_START, NpcTests.Elder, 102u);
            Client.Frames(5);
            Assert.False(Client.IsOpen("NpcChatForm"));
            Assert.True(Client.RunUntil(() => Client.IsOpen("NpcChatForm"), 5), "the elder's script did not speak");
            Client.Shows("NpcChatForm/leftName1: Elder Rowan", "You drove off the wolves. The village owes you.");
            for (int i = 0; i < 3; i++) Client.Click("NpcChatForm/OnClickNext");
            Client.Sent("CMSG_CREATURE_SCRIPT_END", ends);
            string end = Client.Last("CMSG_CREATURE_SCRIPT_END");
            Assert.EndsWith("4 bytes: " + Packets.Hex(1025), end);
            Assert.DoesNotContain("seq=", end);
        }
        finally
        {
            Client.CloseAll();
            UnitRuntimeTests.Remove(AppGame.Instance.GetGameObject(NpcTests.Elder));
        }
    }
}
