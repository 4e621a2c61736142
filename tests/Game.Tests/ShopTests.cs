/*
 * Exercises the client's shop forms: the mall tabs, buy-form pricing and quantity limits, the
 * black-market refresh, the mentor and diamond shops, and the rift restock prompt. xUnit builds a
 * fresh instance per test. The constructor enters the world, and Dispose closes all forms and
 * zeroes bound gold, which the black-market test sets. Server lists come in through
 * Packets.Receive with fields in wire order. Sends are checked by counting requests before a click
 * and matching their hex bodies in the server log.
 */
using System;
using System.Linq;
using Xunit;
using ZalleVik;

public class ShopTests : IDisposable
{
    public ShopTests() { Client.EnterWorld(); }

    public void Dispose() { Client.CloseAll(); Client.Money(CurrencyType.eBindGold, 0); }

    [Fact]
    public void TheMallShowsTheGoodsTheServerListsAndBuyingSendsTheRequest()
    {
        int lists = Client.Count("CMSG_PLAYER_GET_SHOP");
        Client.Click("MainView/OnClickMall");
        Client.Wait("ShopView");
        Client.Sent("CMSG_PLAYER_GET_SHOP", lists);
        // A normal-shop list with one good, 94201.
        Packets.Receive(Opcodes.SMSG_GET_SHOPITEM_LISTBYTYPE, (uint)ShopItem.ShopType.e_shop_normal, 1u, 94201u, 0u);
        Client.Frames(2);
        Assert.Contains("Healing Draught", Client.Screen());
        Assert.Contains("lblPrice: 50", Client.Screen());

        int buys = Client.Count("CMSG_BUY_ITEM");
        Client.Click("ShopView/ShopNormalView/ShopGrid/1000");
        Client.Wait("BuyWnd");
        Client.Click("BuyWnd/OnClickBuyConfirm");
        Client.Sent("CMSG_BUY_ITEM", buys);
        // The buy request must hold good 94201 with count 1.
        Assert.Contains(Packets.Hex(94201, 1), Client.ServerLog);
        Packets.Receive(Opcodes.SMSG_BUY_RESP, 518u, 1u);
        Assert.Contains("tip: Not enough silver.", Client.Message());
    }

    // The buy form prices the good it opens on, whatever count the one before it left.
    [Fact]
    public void TheBuyFormPricesTheGoodItOpensOn()
    {
        Client.Click("MainView/OnClickMall");
        Client.Wait("ShopView");
        Packets.Receive(Opcodes.SMSG_GET_SHOPITEM_LISTBYTYPE, (uint)ShopItem.ShopType.e_shop_normal, 2u, 94201u, 94301u, 0u);
        Client.Frames(2);
        Client.Click("ShopView/ShopNormalView/ShopGrid/1000");
        Client.Wait("BuyWnd");
        // Each opening resets the count to 1 and prices the good in its own currency: 50 silver
        // for 94201 and 40 gold for 94301.
        Client.Shows("BuyWnd/lblGoodsName: Healing Draught x1", "BuyWnd/BuyPrice: 50silver");
        Client.Click("BuyWnd/OnClickClose");
        Client.Click("ShopView/ShopNormalView/ShopGrid/1001");
        Client.Wait("BuyWnd");
        Client.Shows("BuyWnd/lblGoodsName: Sun Stone x1", "BuyWnd/BuyPrice: 40gold");
    }

    [Fact]
    public void AGoldPriceAboveTheBalanceOffersTheTopUpAndSendsNothing()
    {
        // 299 gold is short of good 942002's price. Confirm must close the form and offer a
        // top-up, and ten frames later no buy request has gone out.
        Client.Money(CurrencyType.eGold, 299);
        BuyForm form = (BuyForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY);
        form.Show(942002);
        int buys = Client.Count("CMSG_BUY_ITEM");
        Client.Click("BuyWnd/OnClickBuyConfirm");
        Assert.False(Client.IsOpen("BuyWnd"));
        Assert.Contains("Not enough gold. Top up now?", Client.Message());
        Client.Frames(10);
        Assert.Equal(buys, Client.Count("CMSG_BUY_ITEM"));
    }

    [Fact]
    public void ATypedQuantityIsHeldToWhatTheBalanceBuysPricedAndSent()
    {
        // 175 silver at 50 each buys 3, which is 150 silver with 25 left over. So the typed 9 is
        // clamped to 3 and the price follows.
        Client.Money(CurrencyType.eSilver, 175);
        Client.Click("MainView/OnClickMall");
        Client.Wait("ShopView");
        Packets.Receive(Opcodes.SMSG_GET_SHOPITEM_LISTBYTYPE, (uint)ShopItem.ShopType.e_shop_normal, 1u, 94201u, 0u);
        Client.Frames(2);
        Client.Click("ShopView/ShopNormalView/ShopGrid/1000");
        Client.Wait("BuyWnd");
        Client.Shows("Max 3");
        Client.Type("BuyWnd/BuyNUM", "9");
        Client.Shows("input BuyWnd/BuyNUM: \"3\"", "BuyWnd/BuyPrice: 150silver");
        int buys = Client.Count("CMSG_BUY_ITEM");
        Client.Click("BuyWnd/OnClickBuyConfirm");
        Client.Sent("CMSG_BUY_ITEM", buys);
        Assert.Contains(Packets.Hex(94201, 3), Client.Last("CMSG_BUY_ITEM"));

        Client.Click("ShopView/ShopNormalView/ShopGrid/1000");
        Client.Wait("BuyWnd");
        // An empty quantity gives a tip and sends nothing, so the count stays one above the
        // earlier buy.
        Client.Type("BuyWnd/BuyNUM", "");
        Client.Click("BuyWnd/OnClickBuyConfirm");
        Assert.Contains("tip: Enter a quantity.", Client.Message());
        Assert.Equal(buys + 1, Client.Count("CMSG_BUY_ITEM"));
    }

    [Fact]
    public void ABoughtGoodClosesTheBuyFormAndKeepsItsLimit()
    {
        BuyForm form = (BuyForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY);
        form.Show(942001);
        // Result 500 closes the form and records a limit of 3 for good 94201 in the normal shop's
        // limit table. Result 1413 must show its own tip.
        Packets.Receive(Opcodes.SMSG_BUY_RESP, 500u, 942001u, 2u, 94201u, 1u, true, (uint)ShopItem.ShopType.e_shop_normal, 94201u, 3u);
        Assert.False(Client.IsOpen("BuyWnd"));
        Assert.Equal(3u, GameSession.Instance.m_ItemHandler.m_ShopNormalLimitDic[94201]);
        Packets.Receive(Opcodes.SMSG_BUY_RESP, 1413u);
        Assert.Contains("tip: The exchange shop has too few left.", Client.Message());
    }

    [Fact]
    public void TheVipTabShowsTheVipGoodsAndThePvpTabOpensBesideIt()
    {
        Client.Click("MainView/OnClickMall");
        Client.Wait("ShopView");
        // The VIP list arrives before the tab opens, so the tab must show goods from that earlier
        // answer.
        Packets.Receive(Opcodes.SMSG_GET_SHOPITEM_LISTBYTYPE, (uint)ShopItem.ShopType.e_shop_vip, 1u, 94202u, 0u, 0u);
        Client.Click("ShopView/OnClickVIPShop");
        Client.Wait("ShopVipView");
        Assert.Contains("ShopVipView/ShopGrid/1000/lblName: Jade Charm", Client.Screen());
        Client.Click("ShopView/OnClickPvpShop");
        Client.Wait("ShopPvpView");
        Assert.False(Client.IsOpen("ShopVipView"));
    }

    // The mentor shop, from the character panel's points tab: the goods of shop type 10 that the server
    // lists, priced in mentor points.
    [Fact]
    public void TheMentorShopShowsTheGoodsTheServerListsForMentorPoints()
    {
        Client.Click("MainView/OnClickHead");
        Client.Click("CharacterBagForm/OnClickCharPoint");
        int lists = Client.Count("CMSG_PLAYER_GET_SHOP");
        Client.Click("CharPointView/OnClickShopMasterView");
        Client.Wait("ShopPvpView");
        Client.Sent("CMSG_PLAYER_GET_SHOP", lists);
        // The request body ends with the mentor shop type followed by a 00 byte.
        Assert.EndsWith(Packets.Hex((uint)ShopItem.ShopType.e_shop_shisheng) + "00", Client.Last("CMSG_PLAYER_GET_SHOP"));
        Packets.Receive(Opcodes.SMSG_GET_SHOPITEM_LISTBYTYPE, (uint)ShopItem.ShopType.e_shop_shisheng, 2u, 94501u, 94502u);
        Client.Frames(2);
        Client.Shows("ShopPvpView/lbl_title: Mentor Shop", "ShopPvpView/ShopGrid/1000/lblName: Forge Stone", "ShopPvpView/ShopGrid/1000/lblPrice: 20",
            "ShopPvpView/ShopGrid/1001/lblName: Dragon Fang", "ShopPvpView/ShopGrid/1001/lblPrice: 300");
    }

    [Fact]
    public void TheBlackMarketShowsTheListTheMallAsksForAndARefreshCostsBoundGold()
    {
        Client.Money(CurrencyType.eBindGold, 10);
        int mark = Client.Mark();
        Client.Click("MainView/OnClickMall");
        Client.Wait("ShopView");
        // Just opening the mall asks for the mystery list, with two 00 bytes after the type.
        Assert.Contains(Packets.Hex((uint)ShopItem.ShopType.e_shop_mystery) + "0000", Client.Since(mark, (int)Opcodes.CMSG_GET_SHOPITEM_LISTBYTYPE));
        Packets.Receive(Opcodes.SMSG_GET_SHOPITEM_LISTBYTYPE, (uint)ShopItem.ShopType.e_shop_mystery, 1u, 94202u, 3600u, 3u, 20u, 0u);
        Client.Click("ShopView/OnClickBlackShop");
        Client.Wait("ShopBlackView");
        Client.Shows("ShopBlackView/ShopGrid/1000/lblName: Jade Charm", "ShopBlackView/m_refreshLabel: 20");
        int lists = Client.Count("CMSG_PLAYER_GET_SHOP");
        // 10 bound gold is short of the refresh cost of 20 that the label shows, so a tip appears
        // and nothing is sent. With 30, the request goes out ending in 0001 instead of 0000.
        Client.Click("ShopBlackView/OnClickRefreshShop");
        Assert.Contains("tip: Not enough bound gold.", Client.Message());
        Client.Money(CurrencyType.eBindGold, 30);
        Client.Click("ShopBlackView/OnClickRefreshShop");
        Client.Sent("CMSG_PLAYER_GET_SHOP", lists);
        Assert.EndsWith(Packets.Hex((uint)ShopItem.ShopType.e_shop_mystery) + "0001", Client.Last("CMSG_PLAYER_GET_SHOP"));
    }

    // The server's notice of the rift trial's tries asks for its buy (VIP service 9), which the answer echoes.
    [Fact]
    public void ARiftRestockAsksOnceEnteredAndItsDoNotAskAgainBoxBuysAndIsKept()
    {
        int mark = Client.Mark();
        // The notice on its own makes the client check VIP service 9.
        Packets.Receive(GAME_OPCODE.SMSG_NOTIFY_SECRET_REWARD_TIMES);
        Assert.Contains("bytes: " + Packets.Hex(9), Client.Since(mark, (int)GAME_OPCODE.CMSG_CHECK_VIP_BUY_TIMES));
        // The same answer is fed twice: the first opens no box and the second does. With 1 of 3
        // buys used, the box reads 2/3 left.
        object[] check = { true, 1u, 3u, 9u, 50u, (uint)CurrencyType.eGold, 942001u };
        Packets.Receive(GAME_OPCODE.SMSG_CHECK_VIP_BUY_TIMES_RESP, check);
        Assert.False(Client.IsOpen("MessageBoxHaveToggle"));
        Packets.Receive(GAME_OPCODE.SMSG_CHECK_VIP_BUY_TIMES_RESP, check);
        Client.Wait("MessageBoxHaveToggle");
        Client.Shows("Description: Spend 50 gold to buy one more rift entry? Buys left: 2/3", "togLab: Don't ask again today");
        // Ticking the toggle before confirming puts the hero's name into heroNamesSecret, which
        // the last assert checks.
        Client.Click("MessageBoxHaveToggle/toggles/tog");
        int buys = Client.Count("CMSG_BUY_VIP_TIMES");
        Client.Click("MessageBoxHaveToggle/ButtonPanel/btn_confirm");
        Client.Sent("CMSG_BUY_VIP_TIMES", buys);
        Assert.Contains(Packets.Hex(9), Client.Last("CMSG_BUY_VIP_TIMES"));
        Assert.Contains(Hero.MyHero.Name, GameSetting.Instance.heroNamesSecret);
    }

    // shop_binddiamond: the diamond shop's tabs are the table's main types.
    [Fact]
    public void TheDiamondShopsTabsComeFromItsTable()
    {
        Client.Click("MainView/m_menu/OnClickTrade");
        Client.Wait("TradeMainView");
        Client.Click("TradeMainView/OnClickDiamondShop");
        Packets.Receive(Opcodes.SMSG_VENDER_GET_ITEM_LIST, 1u, 942001u, 10, 30u, 0, 5u, 0u);
        DiamondShopView shop = Client.Form<DiamondShopView>("DiamondShopView");
        Assert.Equal(new uint[] { 1, 2 }, shop.itemTypeGrid.DataProvider.Select(t => ((ShopDiamondType)t).mainType));
        // A main type opens its sub types; the first, then the second, fills the goods to buy.
        Client.Click("DiamondShopView/itemTypeGrid/1000");
        Client.Click("DiamondShopView/itemTypeGrid/1000/subTypeGrid/1000");
        Assert.Equal(new uint[] { 942001, 9620001 }, shop.itemBuyGrid.DataProvider.Select(g => ((ShopBindDiamond)g).itemid));
        Client.Click("DiamondShopView/itemTypeGrid/1000/subTypeGrid/1001");
        Assert.Equal(new uint[] { 942002 }, shop.itemBuyGrid.DataProvider.Select(g => ((ShopBindDiamond)g).itemid));
    }
}
