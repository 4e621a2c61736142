/*
 * Drives the gacha tab of the activity form through the test client. The tests feed it hand-built
 * server packets, then check what the screen shows and which requests go out. WriteConfig lays
 * down a config block shared by two packets: Items puts the wheel's item reply ahead of it, and
 * Result puts a draw answer ahead of it. Both are stamped from the hero's server time. OpenWheel
 * must run first: it enters the world, gives an empty bag, opens the tab and checks that the items
 * were asked for, and Items must then answer before any draw is clicked. The handler's red flag,
 * prize list and draw log are read directly through Gacha.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using ZalleVik;

// The gacha tab of the activity form: its wheel, draws and draw-count prizes.
public class GachaTests
{
    /// <summary>
    /// Read anew at each use, so it follows whatever session the hero holds after EnterWorld.
    /// </summary>
    static GachaHandler Gacha { get { return Hero.MyHero.GameServerSession.m_GachaHandler; } }

    // start offset, one-draw price, free draws used, draws made, prizes taken ("1|")
    static void WriteConfig(NetPacket p, int start, uint price, uint freeUsed, uint times, string taken)
    {
        // Times are relative to the hero's server clock: the start is now plus the offset and the
        // end is a day (86400 seconds) after now. So the event is running unless the offset is
        // positive, as the 600-second case uses to get "Not started yet."
        uint now = Hero.MyHero.GameServerTime;
        // With the default price 10, the third and fifth fields become 10 and 90.
        foreach (uint v in new uint[] { (uint)(now + start), now + 86400, price, 2, price * 9, 2, 30, freeUsed, times, 0 })
        {
            p.Write(v);
        }
        // The taken prizes go as one string, such as "1|" for prize 1, which the claim test's
        // second reply uses to mark that prize as got.
        p.Write(taken);
        p.Write((uint)0);
        // Fourteen wheel entries follow, each an item id from 1000 to 1013 paired with 1.
        for (uint i = 0; i < 14; i++)
        {
            p.Write(1000 + i);
            p.Write((uint)1);
        }
    }

    // The wheel's items and the draw-count prizes, two by default (after 10 and 20 draws), of 5 of the item given, if any.
    static void Items(int start = -60, uint price = 10, uint freeUsed = 0, uint times = 0, string taken = "", uint prize = 0, uint prizes = 2)
    {
        NetPacket p = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_GACHA_GET_ITEMS_RESP);
        // The header's last field is the number of draw-count prizes, and it must match the count
        // of records the loop below writes.
        foreach (uint v in new uint[] { 1, 50, 100, 0, prizes })
        {
            p.Write(v);
        }
        for (uint id = 1; id <= prizes; id++)
        {
            // Each prize record is its id, then its draw threshold id*10 (prize 1 at 10 draws,
            // prize 2 at 20), a zero, the item and its count, then ten zero fields.
            p.Write(id);
            p.Write(id * 10);
            p.Write((uint)0);
            p.Write(prize);
            // With no item (prize 0) the count is zero too; the not-reached test passes 942001 and
            // so sees x5.
            p.Write(prize == 0 ? 0u : 5u);
            for (int i = 0; i < 10; i++)
            {
                p.Write((uint)0);
            }
        }
        // The config block comes after the prizes, so Items and Result share one layout for it.
        WriteConfig(p, start, price, freeUsed, times, taken);
        Client.Receive(p);
    }

    // A draw's answer: its error, luck, stage and results, then the config with the free draws used
    // and the draws made. A new packet each time: the session frees a packet once it is handled.
    static NetPacket Result(uint freeUsed, uint times, params int[] head)
    {
        NetPacket r = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_GACHA_RESULT);
        foreach (int v in head)
        {
            r.Write(v);
        }
        // A draw answer always carries the default event (started a minute ago, price 10, nothing
        // taken); only the free draws used and the draws made vary.
        WriteConfig(r, -60, 10, freeUsed, times, "");
        return r;
    }

    static void OpenWheel()
    {
        Client.EnterWorld();
        // A bag of 30 empty slots.
        NetPacket bag = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_ITEM_ARRANGE);
        // A slot count of 30 and no items, so the bag is empty when the wheel opens.
        bag.Write((uint)30);
        bag.Write((uint)0);
        bag.Write(0);
        Client.Receive(bag);
        ActivityList.OpenActivity(ACTIVITY_TYPE.ACTIVITY_GACHA);
        Client.Click("NewActivityForm/OnClickGacha");
        Client.Wait("GachaView");
        // The tab asks for its items on opening, and Items must answer that before any draw is
        // clicked.
        Assert.True(Client.Count("CMSG_GACHA_GET_ITEMS(") > 0, Client.Screen());
    }

    [Fact]
    public void AFreeDrawAsksTheServerAndAFailedDrawStopsTheWheel()
    {
        OpenWheel();
        Items();
        Assert.Contains("30/100", Client.Screen());
        Assert.Contains("Free draw", Client.Screen());
        // Only one-draw requests are counted here: a CMSG_GACHA whose payload is the int 0.
        int sent = Client.Count("CMSG_GACHA(", "bytes: " + Packets.Hex(0));
        Client.Click("NewActivityForm/GachaView/OnClickGachaOne");
        Assert.Equal(sent + 1, Client.Count("CMSG_GACHA(", "bytes: " + Packets.Hex(0)));
        GachaView view = Client.Form<GachaView>("GachaView");
        // bjObj is active from the click until the server's answer arrives.
        Assert.True(view.bjObj.activeSelf);
        // The answer: no crystal (3), no results, the config as it was.
        Client.Receive(Result(0, 0, 3, 0, 0, 0));
        Assert.False(view.bjObj.activeSelf);
        Assert.Contains("The conditions are not met yet.", Client.Shown());
        // The wheel stands again: a second click draws again.
        Client.Click("NewActivityForm/GachaView/OnClickGachaOne");
        Assert.Equal(sent + 2, Client.Count("CMSG_GACHA(", "bytes: " + Packets.Hex(0)));
        Client.Receive(Result(0, 0, 3, 0, 0, 0));
        Client.Shown();
        Client.CloseAll();
    }

    [Fact]
    public void AReopenedActivityFormOpensTheTabOfTheActivityListedNow()
    {
        Client.EnterWorld();
        ActivityList.OpenActivity(ACTIVITY_TYPE.ACTIVITY_FUND);
        Client.CloseAll();
        ActivityList.OpenActivity(ACTIVITY_TYPE.ACTIVITY_GACHA);
        Assert.True(Client.IsOpen("GachaView"), Client.Screen());
        Client.CloseAll();
    }

    [Fact]
    public void AWonDrawStopsTheWheelOnTheServersSlot()
    {
        OpenWheel();
        Items();
        Client.Click("NewActivityForm/GachaView/OnClickGachaOne");
        GachaView view = Client.Form<GachaView>("GachaView");
        // Won: luck +5 at stage 0, one result on slot 3.
        Client.Receive(Result(1, 1, 0, 5, 0, 1, 3, 0));
        // The result panel does not appear at once on the answer, so it is polled with RunUntil
        // rather than checked directly.
        Assert.True(Client.RunUntil(() => view.mGachaResultObj.activeSelf, 30), Client.Screen());
        Assert.Equal(3u, view.mIndex);
        Assert.Contains("Luck +5", Client.Screen());
        Client.CloseAll();
    }

    [Fact]
    public void ASlowFrameWhileTheWheelSpeedsUpDoesNotHangIt()
    {
        OpenWheel();
        Items();
        Client.Click("NewActivityForm/GachaView/OnClickGachaOne");
        GachaView view = Client.Form<GachaView>("GachaView");
        // A frame of a second and a half, as a busy device gives, while the step still shrinks.
        Assert.True(Task.Run(() => EngineLoop.RunFrame(1.5f)).Wait(5000), "the frame did not end");
        Client.Receive(Result(1, 1, 0, 5, 0, 1, 3, 0));
        Assert.True(Client.RunUntil(() => view.mGachaResultObj.activeSelf, 30), Client.Screen());
        Assert.Equal(3u, view.mIndex);
        Client.CloseAll();
    }

    [Theory]
    [InlineData(600, 0u, "OnClickGachaOne", "Not started yet.")]
    [InlineData(-60, 1u, "OnClickGachaTen", "Not enough Gold.")]
    public void ADrawThatCannotBeMadeSaysWhyAndSendsNothing(int start, uint freeUsed, string click, string why)
    {
        OpenWheel();
        Client.Money(CurrencyType.eGold, 0);
        // With gold at 0, the first case's event starts 600 seconds ahead. The second case has its
        // free draw used, so the ten-draw needs gold the hero lacks.
        Items(start, 10, freeUsed);
        int sent = Client.Count("CMSG_GACHA(");
        Client.Click("NewActivityForm/GachaView/" + click);
        Assert.Contains(why, Client.Shown());
        Assert.Equal(sent, Client.Count("CMSG_GACHA("));
        // A refusal may leave a message box open; it is confirmed so that CloseAll leaves no
        // dialog behind.
        if (Client.IsOpen("MessageBox"))
        {
            Client.Click("MessageBox/ButtonPanel/btn_confirm");
        }
        Client.CloseAll();
    }

    [Fact]
    public void ADrawCountPrizeIsRedUntilClaimed()
    {
        OpenWheel();
        // Ten draws made reach prize 1's threshold of 10 with nothing taken, which makes the
        // handler red.
        Items(-60, 10, 1, 10, "");
        Assert.True(Gacha.isRed);
        Client.Click("NewActivityForm/GachaView/mTimePrizeGrid/1000/OnClickGetPrize");
        // The claim request carries the prize id, 1 here.
        Assert.True(Client.Count("CMSG_GACHA_TIMES_PRIZE(", "bytes: " + Packets.Hex(1)) > 0);
        NetPacket got = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_GACHA_TIMES_PRIZE_RESP);
        // The reply is the prize id followed by its error code.
        got.Write((uint)1);
        got.Write((uint)ERR_CODE.ERR_UI_OP_SUCCEED);
        Client.Receive(got);
        Assert.False(Gacha.isRed);
        Assert.Contains((byte)1, Hero.MyHero.GetGachaConfigData().m_prizeHasGets);
        // A prize already taken ("1|") is not red again; a failed claim says why.
        Items(-60, 10, 1, 10, "1|");
        // The same ten draws, but "1|" marks prize 1 as taken and prize 2 needs 20, so nothing is
        // red.
        Assert.False(Gacha.isRed);
        NetPacket failed = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_GACHA_TIMES_PRIZE_RESP);
        failed.Write((uint)2);
        failed.Write((uint)ERR_CODE.ERR_VIP_NOT_ENOUGH);
        Client.Receive(failed);
        Assert.Contains("VIP level too low.", Client.Shown());
        Client.CloseAll();
    }

    [Fact]
    public void ADrawCountPrizeNotReachedYetShowsWhatItGives()
    {
        OpenWheel();
        // Zero draws made is below prize 1's threshold of 10, so the click shows what the prize
        // gives and sends no claim.
        Items(prize: 942001);
        int claims = Client.Count("CMSG_GACHA_TIMES_PRIZE(");
        Client.Click("NewActivityForm/GachaView/mTimePrizeGrid/1000/OnClickGetPrize");
        Client.Wait("ActivityRewardTips");
        Client.Shows("itemBoxGrid/1000/nameLabel0: Healing Draught", "itemBoxGrid/1000/numLabel0: x5");
        Assert.Equal(claims, Client.Count("CMSG_GACHA_TIMES_PRIZE("));
        Client.Click("ActivityRewardTips/OnClickClose");
        Assert.False(Client.IsOpen("ActivityRewardTips"));
        Client.CloseAll();
    }

    [Fact]
    public void AnEventWithNoDrawCountPrizesStillTurnsTheWheel()
    {
        OpenWheel();
        // The prize list as a new session holds it, and an event that sends none.
        Gacha.gachaTimesPrize.Clear();
        // With zero prizes the reply holds only the header and the config, and a draw must still
        // reach its result.
        Items(prizes: 0);
        Client.Click("NewActivityForm/GachaView/OnClickGachaOne");
        GachaView view = Client.Form<GachaView>("GachaView");
        Client.Receive(Result(1, 1, 0, 5, 0, 1, 3, 0));
        Assert.True(Client.RunUntil(() => view.mGachaResultObj.activeSelf, 30), Client.Screen());
        Client.CloseAll();
    }

    [Fact]
    public void TheBossDrawLogKeepsTheLastTen()
    {
        Client.EnterWorld();
        List<UIItemData> log = Gacha.m_gachaRecordList;
        NetPacket all = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_BOOS_GACHA_OPEN_RESP);
        // The open reply is a uint, then a byte count of records, each record a name and a uint.
        all.Write((uint)60);
        all.Write((byte)10);
        for (uint i = 0; i < 10; i++)
        {
            all.Write("p" + i);
            all.Write(i);
        }
        Client.Receive(all);
        NetPacket one = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_BOSS_GACHA_LOG);
        one.Write("new");
        one.Write((uint)99);
        Client.Receive(one);
        // Ten entries came in and one more was added: the oldest, p0, is dropped and the new one
        // goes to the end, so the list stays at ten.
        Assert.Equal(10, log.Count);
        Assert.Equal("p1", ((GachaRecord)log[0]).name);
        Assert.Equal("new", ((GachaRecord)log[9]).name);
    }
}
