using System.IO;
using Xunit;

// The client's scripts (scriptsclient.txt names them, the Graphml bundle holds them compiled), loaded
// through Automat's own path when the server runs one on the scene (SMSG_RUN_SCRIPT) or on a creature
// (SMSG_CREATURE_SCRIPT_START), and run by AutomatComponent through AutomatManager's commands.
public class AutomationTests
{
    static readonly ulong Herald = ObjectDef.MAKE_GUID((ulong)ObjectDef.OBJECT_TYPE.TYPE_NPC, 1042);

    // Script 101, run on the scene, has the elder say his line. Script 102, started on the elder and on
    // the herald in the same frame (both load it at once), waits half a second, has them speak, and once
    // the talk ends each reports its end with its own id (CMSG_CREATURE_SCRIPT_END, sent without a
    // sequence id).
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
        NpcTests.Spawn(Herald);
        try
        {
            int ends = Client.Count("CMSG_CREATURE_SCRIPT_END");
            foreach (ulong npc in new[] { NpcTests.Elder, Herald })
            {
                NetPacket start = Packets.Make(GAME_OPCODE.SMSG_CREATURE_SCRIPT_START, npc, 102u);
                start.Content.Seek(0, SeekOrigin.Begin);
                Hero.MyHero.GameServerSession.QueuePacket(start);
            }
            Client.Frames(5);
            Assert.False(Client.IsOpen("NpcChatForm"));
            Assert.True(Client.RunUntil(() => Client.IsOpen("NpcChatForm"), 5), "the elder's script did not speak");
            Client.Shows("NpcChatForm/leftName1: Elder Rowan", "You drove off the wolves. The village owes you.");
            // Each script shows the talk: both are read through.
            for (int i = 0; i < 10 && Client.IsOpen("NpcChatForm"); i++) Client.Click("NpcChatForm/OnClickNext");
            Assert.True(Client.RunUntil(() => Client.Count("CMSG_CREATURE_SCRIPT_END") >= ends + 2, 10), Client.ServerLog);
            Assert.Equal(1, Client.Count("CMSG_CREATURE_SCRIPT_END", "4 bytes: " + Packets.Hex(1025)));
            Assert.Equal(1, Client.Count("CMSG_CREATURE_SCRIPT_END", "4 bytes: " + Packets.Hex(1042)));
            Assert.Equal(0, Client.Count("CMSG_CREATURE_SCRIPT_END", "seq="));
        }
        finally
        {
            Client.CloseAll();
            UnitRuntimeTests.Remove(AppGame.Instance.GetGameObject(NpcTests.Elder));
            UnitRuntimeTests.Remove(AppGame.Instance.GetGameObject(Herald));
        }
    }
}
