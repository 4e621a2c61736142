using System;
using Xunit;
using ZalleVik;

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

    [Fact]
    public void AnExchangeTakesTheCountPickedAndTheMultiExchangeListsItsCosts()
    {
        Client.Money(CurrencyType.eSilver, 1000);
        Jobs.Activities(Jobs.Activity(3, 10, "Swap Fair", 1), Jobs.Activity(4, 11, "Big Swap", 1));
        Client.Click("MainView/m_menu/OnClickActivity");
        Client.Wait("NewExchangeView");
        object[] none = { 0u, 0u, 0u, 0u, 0u, 0u };
        Packets.Receive(GAME_OPCODE.SMSG_TREASURE_GET_ITEMS_RESP, 2u,
            31u, "Charm Swap", 0u, 0u, 5u, 0u, 0u, 0u, 300u, 0u, none, 0u, 0u, 942002u, 3u, none,
            32u, "Big Swap", 0u, 0u, 0u, 0u, 0u, 0u, 100u, 1u, 942001u, 2u, none, 943001u, 1u, none);
        Client.Shows("oneExchangeGrid/0/lbl_name_reward: Jade Charm", "oneExchangeGrid/0/lbl_num_need: 300", "lbl_des: Swap Fair for all");
        Client.Click("NewActivityForm/NewExchangeView/oneExchangeGrid/0/OnClickExchange");
        Client.Wait("ActivityUseForm");
        Assert.Contains("ActivityUseForm/lbl_tip: 3", Client.Screen());
        Client.Click("ActivityUseForm/OnClickAddNum");
        Client.Click("ActivityUseForm/OnClickConfirm");
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        Assert.Contains("8 bytes: " + Packets.Hex(31, 2), Client.Last("CMSG_TREASURE_CHANGE"));
        Client.Click("NewActivityForm/OnClickMulExchange");
        Client.Shows("mulExchangeGrid/0/itemGrid/0/lbl_num_req: 1000/100", "mulExchangeGrid/0/itemGrid/1/lbl_num_req: 0/2");
    }
}
