using System;
using Xunit;
using ZalleVik;

// The limited-time events of the main menu's activity button, as the server lists them.
public class EventTests : IDisposable
{
    public EventTests() { Client.EnterWorld(); }

    public void Dispose() { Client.CloseAll(); }

    [Fact]
    public void WithNoEventRunningTheFormStaysShut()
    {
        ActivityList.Activities();
        Client.Click("MainView/m_menu/OnClickActivity");
        Assert.False(Client.IsOpen("NewActivityForm"));
        Assert.Contains("tip: Not started yet.", Client.Message());
    }

    // The left list of events slides in from the left as the form opens, and the form counts as moving
    // until it has settled back where it stands.
    [Fact]
    public void TheLeftListSlidesInAsTheFormOpens()
    {
        ActivityList.Activities(ActivityList.Activity(3, 10, "Swap Fair", 1));
        Client.Click("MainView/m_menu/OnClickActivity");
        NewActivityForm form = Client.Form<NewActivityForm>("NewActivityForm");
        UnityEngine.Transform left = form.transform.Find("Left");
        Assert.Equal(-750f, left.localPosition.x);
        Assert.True(form.IsRunAnim());
        Assert.True(Client.RunUntil(() => !form.IsRunAnim(), 5), "the slide did not end");
        Assert.Equal(UnityEngine.Vector3.zero, left.localPosition);
    }

    // The server's two events give the form its exchange and multi-exchange tabs; an exchange takes the
    // count picked, within what the hero's silver pays for, and is refused once the silver runs short.
    [Fact]
    public void TheServersEventsBecomeTabsAndAnExchangeTakesTheCountPickedUntilTheSilverRunsShort()
    {
        Client.Money(CurrencyType.eSilver, 1000);
        ActivityList.Activities(ActivityList.Activity(3, 10, "Swap Fair", 1), ActivityList.Activity(4, 11, "Big Swap", 1));
        Client.Click("MainView/m_menu/OnClickActivity");
        Client.Wait("NewExchangeView");
        object[] none = { 0u, 0u, 0u, 0u, 0u, 0u };
        Packets.Receive(GAME_OPCODE.SMSG_TREASURE_GET_ITEMS_RESP, 2u,
            31u, "Charm Swap", 0u, 0u, 5u, 0u, 0u, 0u, 300u, 0u, none, 0u, 0u, 942002u, 3u, none,
            32u, "Big Swap", 0u, 0u, 0u, 0u, 0u, 0u, 100u, 1u, 942001u, 2u, none, 943001u, 1u, none);
        Client.Shows("Grid/10/lblActivityExchangeName: Swap Fair", "Grid/11/lblActivityMulExchangeName: Big Swap",
            "oneExchangeGrid/1000/lbl_name_reward: Jade Charm", "oneExchangeGrid/1000/lbl_num_need: 300", "lbl_des: Swap Fair for all");
        Client.Click("NewActivityForm/NewExchangeView/oneExchangeGrid/1000/OnClickExchange");
        Client.Wait("ActivityUseForm");
        Assert.Contains("ActivityUseForm/lbl_tip: 3", Client.Screen());
        Client.Click("ActivityUseForm/OnClickAddNum");
        Client.Click("ActivityUseForm/OnClickConfirm");
        Client.Click("MessageBox/ButtonPanel/btn_confirm");
        Assert.Contains("8 bytes: " + Packets.Hex(31, 2), Client.Last("CMSG_TREASURE_CHANGE"));
        Client.Money(CurrencyType.eSilver, 200);
        Client.Click("NewActivityForm/NewExchangeView/oneExchangeGrid/1000/OnClickExchange");
        Assert.False(Client.IsOpen("ActivityUseForm"));
        Assert.Equal("Not enough items.", Client.Hint(true));
        Client.Click("NewActivityForm/OnClickMulExchange");
        Client.Shows("mulExchangeGrid/1000/itemGrid/1000/lbl_num_req: 200/100", "mulExchangeGrid/1000/itemGrid/1001/lbl_num_req: 0/2");
    }
    // The daily top-up tab shows its event at once: the hero's top-up so far, the details and the prize rows.
    [Fact]
    public void TheDailyTopUpTabShowsTheEventAndItsPrizes()
    {
        ActivityList.Activities(ActivityList.Activity(3, 10, "Swap Fair", 1), ActivityList.Activity(8, 5, "Daily Top-up", 1));
        Client.Click("MainView/m_menu/OnClickActivity");
        Client.Wait("NewActivityForm");
        Client.Click("NewActivityForm/OnClickOneExchange");
        Client.Wait("NewExchangeView");
        Client.Click("NewActivityForm/OnClickDailyRecharge");
        Client.Wait("NewRechargeView");
        Client.Shows("NewRechargeView/lblMoney: Topped up: 30", "NewRechargeView/Grid/lblcontent: Details: Daily Top-up for all",
            "NewRechargeView/lblTime: Resets every day.");
        Client.Frames(40);
        Assert.True(Client.IsOpen("NewRechargeView"));
    }

    // A tap on the left list's consume-rank row (show type 15) switches to its tab: the server's rank list
    // fills its rows, and its prize row, for "Rank 1-3", names the winner and shows its button and prizes.
    [Fact]
    public void TheLeftListSwitchesToTheConsumeRankWithItsRanksAndPrizes()
    {
        object[] rank = ActivityList.Activity(2, 15, "Big Spender", 1);
        rank[20] = "Rank 1-3";
        ActivityList.Activities(ActivityList.Activity(1, 5, "Daily Top-up", 1), rank);
        Client.Click("MainView/m_menu/OnClickActivity");
        Client.Wait("NewRechargeView");
        int asks = Client.Count("CMSG_GET_RANKINGLIST(", "bytes: " + Packets.Hex(13));
        Client.Click("NewActivityForm/Left/Grid/15");
        Client.Wait("ConsumeRewardRandView");
        Assert.Equal(asks + 1, Client.Count("CMSG_GET_RANKINGLIST(", "bytes: " + Packets.Hex(13)));
        // rank, guid, level, class, amount, 0, 0; name, guild; then the hero's rank and amount.
        Packets.Receive(GAME_OPCODE.SMSG_GET_RANKINGLIST_RESP, 13, 0u, 0, 2,
            1u, 200u, 30u, 1u, 900u, 0u, 0u, "Alice", "", 2u, 201u, 30u, 1u, 700u, 0u, 0u, "Bob", "", 2u, 700u);
        Client.Shows("gridRank/1000/name: Alice", "gridRank/1000/fight: 900", "gridRank/1001/name: Bob", "ConsumeRewardRandView/lblMyRank: 2",
            "gridReward/1000/playerName: Player: Alice", "gridReward/1000/rankDes: Rank 1-3", "gridReward/1000/m_get_button/Label: Not reached",
            "gridReward/1000/m_prize_item_grid/1000/m_lblName: Gold");
    }
}
