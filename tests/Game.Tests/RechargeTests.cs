/*
 * Walks the first-charge and top-up screens against packets fed in by hand. The constructor enters
 * the world and Dispose closes every form, so each test starts from the main view. Tests count
 * sent requests before a click and use Client.Sent to confirm one more went out. Shop lists and
 * order replies come from Packets.Make, with the handler id first and the fields in wire order.
 */
using System;
using Xunit;
using ZalleVik;

public class RechargeTests : IDisposable
{
    public RechargeTests() { Client.EnterWorld(); }

    public void Dispose() { Client.CloseAll(); }

    [Fact]
    public void TheFirstChargeLeadsToAnOrderThatTheUnpaidStoreLeavesWithoutGold()
    {
        // Gold starts at 0 so the end of the test can show that the order reply added none.
        Client.Money(CurrencyType.eGold, 0);
        int infos = Client.Count("CMSG_FIRSTPAY_NAMELIST_GET");
        Client.Click("MainView/m_menu/OnClickFirstPay");
        Client.Wait("FirstChargeForm");
        Client.Sent("CMSG_FIRSTPAY_NAMELIST_GET", infos);
        Packets.Receive(OpCode.SMSG_GET_FIRST_PAY_INFO, 12, 1, "Alice");
        Assert.Contains("12 players have claimed this gift.", Client.Screen());
        Assert.Contains("playerName: Alice", Client.Screen());

        int lists = Client.Count("CMSG_ORDER_SHOP_GET_LIST");
        Client.Click("FirstChargeForm/OnClickGetReward");
        Client.Wait("NewPayForm");
        Client.Frames(2);
        Client.Sent("CMSG_ORDER_SHOP_GET_LIST", lists);
        // Two entries arrive: 7 at 60 tagged android and 8 at 30 tagged ios. Only the first must
        // appear in the grid.
        Client.Receive(Packets.Make(HandleID.eHandlePlayerShopGetListResp, 2u, 7u, 60u, 0u, 1u, "android", 8u, 30u, 0u, 2u, "ios"));
        Client.Frames(2);
        Assert.Contains("lblPrice: 60", Client.Screen());
        Assert.DoesNotContain("lblPrice: 30", Client.Screen());

        int orders = Client.Count("CMSG_ORDER_SHOP_CREATE_ORDER");
        Client.Click("NewPayForm/ChildContainer/PayShopView/ShopGrid/1000");
        Client.Click("NewPayForm/ChildContainer/PayShopView/OnClickBuyConfirm");
        Client.Sent("CMSG_ORDER_SHOP_CREATE_ORDER", orders);
        // The create-order request carries id 7, the entry that was picked.
        Assert.Contains(Packets.Hex(7), Client.ServerLog);
        Client.Receive(Packets.Make(HandleID.eHandlePlayerCreateOrder_R, 1u, (ushort)1, 7u, "order-7", 2));
        Client.Frames(10);
        // Ten frames after the order reply, gold is still 0 and the pay form stays open.
        Assert.Equal(0, Hero.MyHero.GetMoney(CurrencyType.eGold));
        Assert.True(Client.IsOpen("NewPayForm"));
    }

    [Fact]
    public void AnAmountBelowTheMinimumIsRefusedAndAPackThenOrdersAtItsOwnPrice()
    {
        Client.Click("MainView/m_menu/OnClickFirstPay");
        Client.Wait("FirstChargeForm");
        Client.Click("FirstChargeForm/OnClickGetReward");
        Client.Wait("NewPayForm");
        Client.Frames(2);
        Client.Receive(Packets.Make(HandleID.eHandlePlayerShopGetListResp, 1u, 7u, 60u, 0u, 1u, "android"));
        Client.Frames(2);
        int orders = Client.Count("CMSG_ORDER_SHOP_CREATE_ORDER");
        // 5 is below the minimum of 6 named in the tip, so confirm sends nothing. Picking the
        // entry afterwards fills in its price of 60 as the amount.
        Client.Type("NewPayForm/ChildContainer/PayShopView/BuyNUM", "5");
        Client.Click("NewPayForm/ChildContainer/PayShopView/OnClickBuyConfirm");
        Assert.Contains("tip: Top up at least 6.", Client.Message());
        Client.Click("NewPayForm/ChildContainer/PayShopView/ShopGrid/1000");
        Client.Shows("input NewPayForm/ChildContainer/PayShopView/BuyNUM: \"60\"");
        Client.Click("NewPayForm/ChildContainer/PayShopView/OnClickBuyConfirm");
        Client.Sent("CMSG_ORDER_SHOP_CREATE_ORDER", orders);
        Assert.Contains("bytes: " + Packets.Hex(7), Client.Last("CMSG_ORDER_SHOP_CREATE_ORDER"));
        // An ERR_TOO_LATE result in the reply must give the expired-order tip.
        Client.Receive(Packets.Make(HandleID.eHandlePlayerCreateOrder_R, 1u, (ushort)1, 7u, "order-8", (int)SHOP_ERR_RE.ERR_TOO_LATE));
        Assert.Contains("tip: The order has expired.", Client.Message());
    }

    [Fact]
    public void TheOneTimeTopUpTabShowsWhatIsLeftAndClaimsItsPrize()
    {
        // Registers the one-time top-up activity so the activity menu opens on its tab.
        ActivityList.Activities(ActivityList.Activity(5, 7, "First Top-up", 2));
        Client.Click("MainView/m_menu/OnClickActivity");
        Client.Wait("RechargeOneView");
        // item_box 9, the prize's box: 500 gold and 3 of item 942001.
        Client.Shows("RechargeOneView/lblTime: Left: 70/100", "RechargeOneView/m_get_button/Label: Claim",
            "RechargeOneView/gridReward/1000/m_lblName: Gold", "RechargeOneView/gridReward/1001/m_lblName: Healing Draught");
        int claims = Client.Count("CMSG_ACTIVITY_GET_PRIZE");
        Client.Click("NewActivityForm/RechargeOneView/OnClickGo");
        Client.Sent("CMSG_ACTIVITY_GET_PRIZE", claims);
        Assert.Contains(Packets.Hex(5, 5), Client.Last("CMSG_ACTIVITY_GET_PRIZE"));
    }
}
