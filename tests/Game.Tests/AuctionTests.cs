/*
 * Exercises the trade window's gold shop and the trade-status replies by clicking through the
 * forms and feeding hand-built server replies. OpenGoldShop opens the trade window and turns it to
 * the gold shop. Search types a name, picks the first preview and sends a search. Listing then
 * answers that search with a single listing, which the buy, paging, watch and listing tests click
 * on. Each test starts in the world with the bag set by Items.Bag, and Dispose closes every form.
 */
using System;
using Xunit;
using ZalleVik;

// The trade window's gold shop (the auction house) and the player-trade replies.
public class AuctionTests : IDisposable
{
    public AuctionTests() { Client.EnterWorld(); Items.Bag(); }

    public void Dispose() { Client.CloseAll(); }

    // The trade window from the main menu, turned to the gold shop, which starts on its search panel.
    static GoldShopBuyView OpenGoldShop()
    {
        Client.Click("MainView/m_menu/OnClickTrade");
        Client.Wait("TradeMainView");
        Client.Click("TradeMainView/OnClickGoldShop");
        Client.Wait("GoldShopBuyView");
        return Client.Form<GoldShopBuyView>("GoldShopBuyView");
    }

    // Searches the gold shop for the first item whose name holds the text.
    static GoldShopBuyView Search(string text)
    {
        GoldShopBuyView shop = OpenGoldShop();
        Client.Type("GoldShopBuyView/searchInput", text);
        // Picking the preview row puts the full item name in the input, as the first test checks
        // with "Elixir of Might".
        Client.Click("GoldShopBuyView/searchPreviewGrid/1000");
        int asks = Client.Count("CMSG_AH_GET_AUCTION");
        Client.Click("GoldShopBuyView/OnClickSearch");
        Client.Sent("CMSG_AH_GET_AUCTION", asks);
        return shop;
    }

    // A search reply (HandleGetAuction) for a player (0: anyone) with one listing of the total found:
    // the auction record, the seconds left and the item.
    static void Listing(uint player, uint total, uint auction, uint item, uint count, uint price)
    {
        // The record carries the auction id, the item, the count and the price twice, then the
        // seller name and 3600 seconds left. The item written after it gets the guid 5000 plus the
        // auction id.
        object[] record = { auction, item, count, 1u, 1u, price, price, 77u, 0u, 0u, 0u, 0u, 0u, "Ann", "", 0u, "", 3600 };
        NetPacket p = Packets.Make(NetWorkOpDef.OP_AUCTION_NPC_RESP, true, false, true, player, total, 1, record);
        Items.Write(p, 5000 + auction, item, 0, count, 0);
        Client.Receive(p);
        // The two frames let the form rebuild its grids from the reply before a test reads the
        // screen.
        Client.Frames(2);
    }

    [Fact]
    public void AnItemFoundByNameIsBoughtOutOfItsListing()
    {
        GoldShopBuyView shop = Search("Elixir");
        Assert.Equal("Elixir of Might", shop.searchInput.value);
        Listing(0, 1, 31, Items.Elixir, 3, 120);
        Assert.Contains("itemGrid/1000/lblName: Elixir of Might", Client.Screen());
        Assert.Contains("pageLbl: 1/1", Client.Screen());

        Client.Click("GoldShopBuyView/OnClickBuyForm");
        Client.Click("GoldShopBuyView/OnBtnAdd");
        // The buy form starts at 1 and OnBtnAdd makes it 2, so the total is 2 × 120 = 240.
        Assert.Equal("240", shop.totalPrice.text);
        int buys = Client.Count("CMSG_AH_BN_AUCTION(");
        Client.Click("GoldShopBuyView/OnClickBuy");
        Client.Sent("CMSG_AH_BN_AUCTION(", buys);
        // The buy request ends with the auction id 31 and the quantity 2.
        Assert.EndsWith(Packets.Hex(31, 2), Client.Last("CMSG_AH_BN_AUCTION("));
        int asks = Client.Count("CMSG_AH_GET_AUCTION");
        // With the result 1800, the purchase is reported in a tip and the shop asks for the
        // listings again.
        PvpNet.Receive(NetWorkOpDef.OP_AUCTION_ITEM_BN_RESP, 1800, 2u, Items.Elixir, 240u);
        Assert.Contains("tip: You bought 2 Elixir of Might for 240 gold.", Client.Message());
        Client.Sent("CMSG_AH_GET_AUCTION", asks);
    }

    [Fact]
    public void ACategoryListsItsAuctionItemsAndPickingOneAsksForItsListings()
    {
        OpenGoldShop();
        Client.Click("GoldShopBuyView/itemTypeGrid/1001");
        Client.Click("GoldShopBuyView/itemTypeGrid/1001/subTypeGrid/1000");
        Assert.Contains("itemGrid/1000/lblName: Red Potion", Client.Screen());
        Assert.Contains("itemGrid/1001/lblName: Elixir of Might", Client.Screen());
        int asks = Client.Count("CMSG_AH_GET_AUCTION");
        Client.Click("GoldShopBuyView/itemGrid/1001");
        Client.Sent("CMSG_AH_GET_AUCTION", asks);
        Assert.Contains(Packets.Hex(1, Items.Elixir), Client.Last("CMSG_AH_GET_AUCTION"));
    }

    [Fact]
    public void TheBuyQuantityStaysWithinTheListingAndAFullBagBuysNothing()
    {
        GoldShopBuyView shop = Search("Elixir");
        Listing(0, 1, 32, Items.Elixir, 3, 120);
        Client.Click("GoldShopBuyView/OnClickBuyForm");
        Client.Type("GoldShopBuyView/selectNum", "9");
        // Typing 9 against a listing of 3 and pressing add leaves the quantity at the listing's 3,
        // so the total is 3 × 120 = 360.
        Client.Click("GoldShopBuyView/OnBtnAdd");
        Assert.Equal("3", shop.selectNum.value);
        Assert.Equal("360", shop.totalPrice.text);

        // Items.BagOf(0) leaves no room in the bag, so the buy stops on the client with a hint.
        Items.BagOf(0);
        int buys = Client.Count("CMSG_AH_BN_AUCTION(");
        Client.Click("GoldShopBuyView/OnClickBuy");
        Assert.Contains("Your bag is full.", Client.Screen());
        Client.Frames(5);
        // The five frames give any delayed request time to appear; none may.
        Assert.Equal(buys, Client.Count("CMSG_AH_BN_AUCTION("));
    }

    [Fact]
    public void PagingAsksForTheNextPageOfTheSameItemUntilTheLast()
    {
        Search("Elixir");
        // A total of 20 at eight per page makes three pages, since ceil(20 / 8) = 3.
        Listing(0, 20, 33, Items.Elixir, 1, 50);
        Assert.Contains("pageLbl: 1/3", Client.Screen());
        for (uint page = 1; page < 3; page++)
        {
            int asks = Client.Count("CMSG_AH_GET_AUCTION");
            Client.Click("GoldShopBuyView/OnClickNext");
            Client.Sent("CMSG_AH_GET_AUCTION", asks);
            // Page 1 asks from offset 8 and page 2 from offset 16, each for eight entries of the
            // same item.
            Assert.Contains(Packets.Hex(page * 8, 8), Client.Last("CMSG_AH_GET_AUCTION"));
            Assert.Contains(Packets.Hex(1, Items.Elixir), Client.Last("CMSG_AH_GET_AUCTION"));
        }
        int before = Client.Count("CMSG_AH_GET_AUCTION");
        Client.Click("GoldShopBuyView/OnClickNext");
        Client.Frames(5);
        // On the last page, Next sends nothing.
        Assert.Equal(before, Client.Count("CMSG_AH_GET_AUCTION"));
    }

    [Fact]
    public void AWatchedListingIsAskedForAgainAndThenOffersToUnwatch()
    {
        GoldShopBuyView shop = Search("Elixir");
        Listing(0, 1, 34, Items.Elixir, 1, 50);
        Assert.Equal("Watch", shop.focusBtnLbl.text);
        int follows = Client.Count("CMSG_AH_FOLLOW(");
        Client.Click("GoldShopBuyView/OnClickFocus");
        Client.Sent("CMSG_AH_FOLLOW(", follows);
        // The first byte is 1 to watch and 0 to unwatch, followed by the auction id 34.
        Assert.EndsWith("01" + Packets.Hex(34), Client.Last("CMSG_AH_FOLLOW("));
        int queries = Client.Count("CMSG_AH_FOLLOW_QUERY");
        PvpNet.Receive(NetWorkOpDef.OP_AUCTION_FOCUS_RESP, 1800u, true);
        Assert.Contains("tip: Added to your watch list.", Client.Message());
        // A successful watch reply shows a tip and then queries the watch list again.
        Client.Sent("CMSG_AH_FOLLOW_QUERY", queries);

        // The watch list reply holds listing 34. Once the search is answered again, the form finds
        // the listing in the watch list and turns its button to Unwatch.
        NetPacket p = Packets.Make(NetWorkOpDef.OP_AUCTION_GET_FOCUS_RESP, 1, new object[] { 34u, Items.Elixir, 1u, 1u, 1u, 50u, 50u, 77u, 0u, 0u, 0u, 0u, 0u, "Ann", "", 0u, "", 3600 });
        Items.Write(p, 5034, Items.Elixir, 0, 1, 0);
        Client.Receive(p);
        Listing(0, 1, 34, Items.Elixir, 1, 50);
        Assert.Equal("Unwatch", shop.focusBtnLbl.text);
        Client.Click("GoldShopBuyView/OnClickFocus");
        Client.Sent("CMSG_AH_FOLLOW(", follows + 1);
        Assert.EndsWith("00" + Packets.Hex(34), Client.Last("CMSG_AH_FOLLOW("));
    }

    [Fact]
    public void TheHerosNewListingRefreshesOnlyTheHerosOwnListAndARefusedOneSaysWhy()
    {
        Search("Elixir");
        Listing(0, 1, 35, Items.Elixir, 1, 50);
        int asks = Client.Count("CMSG_AH_GET_AUCTION");
        PvpNet.Receive(NetWorkOpDef.OP_AUCTION_ITEM_ADD_RESP, 1800, 0, Items.Potion, 4u);
        Client.Sent("CMSG_AH_GET_AUCTION", asks);
        // The refresh asks for the hero's own listings and names PvpNet.Me in the request.
        Assert.Contains(Packets.Hex(0, 18, 0, 0, PvpNet.Me) + "01", Client.Last("CMSG_AH_GET_AUCTION"));
        Listing(PvpNet.Me, 1, 36, Items.Potion, 4, 20);
        // The search result on screen stays as it was; the new listing 36 lands only in the hero's
        // list held by the auction handler.
        Assert.Contains("itemGrid/1000/lblName: Elixir of Might", Client.Screen());
        Assert.Equal(36u, GameSession.Instance.m_AuctionHandler.m_auctionMerchandiseHero[0].m_auction.id);

        asks = Client.Count("CMSG_AH_GET_AUCTION");
        // With the result 1817, the listing is refused: a tip appears and no refresh request is
        // sent.
        PvpNet.Receive(NetWorkOpDef.OP_AUCTION_ITEM_ADD_RESP, 1817, 0, Items.Potion, 4u);
        Assert.Contains("tip: That item cannot be auctioned.", Client.Message());
        Assert.Equal(asks, Client.Count("CMSG_AH_GET_AUCTION"));
    }

    [Fact]
    public void ATradePartnersRefusalIsShownAndAConfirmationIsReadSilently()
    {
        // A confirm-down status opens no message box.
        PvpNet.Receive(GAME_OPCODE.SMSG_TRADE_STATUS, 77UL, (int)PlayerTradeMsg.MSG_TYPE_CONFIRMDOWN, true);
        Assert.False(Client.IsOpen("MessageBox"));
        PvpNet.Receive(GAME_OPCODE.SMSG_TRADE_STATUS, 77UL, (int)PlayerTradeMsg.MSG_TYPE_ERRORCODE, (int)PlayerTradeErr.Status_OppoRefuse);
        Assert.Contains("The other player refused to trade.", Client.Screen());
        // Each error opens its own box, so the forms are closed between them and each text is
        // checked alone.
        Client.CloseAll();
        PvpNet.Receive(GAME_OPCODE.SMSG_TRADE_STATUS, 77UL, (int)PlayerTradeMsg.MSG_TYPE_ERRORCODE, (int)PlayerTradeErr.Status_OppoBusy);
        Assert.Contains("That cannot be done right now.", Client.Screen());
        Client.CloseAll();
        PvpNet.Receive(GAME_OPCODE.SMSG_BUY_SLIVER_BY_GOLD_RESP, 1u);
        Assert.Contains("tip: Not enough gold.", Client.Message());
    }
}
