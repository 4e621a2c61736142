using System;
using Xunit;

public class EventTests : IDisposable
{
    public EventTests() { Client.EnterWorld(); }

    public void Dispose() { Client.CloseAll(); }

    static void Activities(params string[] names)
    {
        NetPacket p = Packets.Make((ushort)GAME_OPCODE.SMSG_ACTIVITY_GET_LIST_RESP, (uint)names.Length);
        for (int i = 0; i < names.Length; i++)
        {
            foreach (object f in new object[] { (uint)(i + 1), 1u, 3u, 0u, names[i], "Top up to win", "", "", 0u, 0u, 0UL, ulong.MaxValue, ulong.MaxValue, 0u, 0u, false, 0u })
            {
                Packets.Write(p, f);
            }
        }
        Client.Receive(p);
    }

    [Fact]
    public void TheEventsTheServerListsOpenTheEventForm()
    {
        Activities("Spring Gift");
        Client.Click("MainView/m_menu/OnClickActivity");
        Client.Wait("NewActivityForm");
        Assert.Contains("Spring Gift", Client.Screen());
    }

    [Fact]
    public void WithNoEventRunningTheFormStaysShut()
    {
        Activities();
        Client.Click("MainView/m_menu/OnClickActivity");
        Assert.False(Client.IsOpen("NewActivityForm"));
        Assert.Contains("tip: Not started yet.", Client.Message());
    }
}
