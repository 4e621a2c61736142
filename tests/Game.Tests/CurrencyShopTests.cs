/*
 * Drives the shop windows by clicks on the running client. Each test sets a balance, opens a shop,
 * feeds the server's goods list back as a received packet, and checks the prices shown, the
 * refusal tips and the buy or sell request sent. xUnit builds a new instance for each test, so the
 * constructor enters the world before every test and Dispose closes every form and zeroes bind
 * gold afterwards. Each test counts a request before the click that should send it, and
 * Client.Sent checks against that count that a new one went out.
 */
using System;
using System.Linq;
using Xunit;
using ZalleVik;

public class CurrencyShopTests : IDisposable
{
    public CurrencyShopTests() { Client.EnterWorld(); }

    public void Dispose() { Client.CloseAll(); Client.Money(CurrencyType.eBindGold, 0); }

    // Opens the gold shop from the main menu and answers its list request: goods, then the limit pairs.
    ShopGemView OpenGoldShop(uint good, params uint[] limits)
    {
        // Counting first lets Client.Sent check that opening the shop sent one more list request
        // than before.
        int lists = Client.Count("CMSG_PLAYER_GET_SHOP");
        Client.Click("MainView/m_menu/OnClickShop");
        Client.Wait("ShopGemView");
        Client.Sent("CMSG_PLAYER_GET_SHOP", lists);
        Assert.Contains(Packets.Hex((uint)ShopItem.ShopType.e_shop_normal), Client.ServerLog);
        // The list holds the shop type, 1, the good, and the number of limit pairs, with the pairs
        // appended. For example, OpenGoldShop(94301, 94301, 1) gives a pair count of 1 and the
        // pair (94301, 1).
        object[] fields = { (uint)ShopItem.ShopType.e_shop_normal, 1u, good, (uint)limits.Length / 2 };
        Packets.Receive(Opcodes.SMSG_GET_SHOPITEM_LISTBYTYPE, fields.Concat(limits.Cast<object>()).ToArray());
        Client.Frames(2);
        return Client.Form<ShopGemView>("ShopGemView");
    }

    [Fact]
    public void TheGoldShopChecksTheBalanceBeforeItSendsTheBuy()
    {
        Client.Money(CurrencyType.eGold, 0);
        ShopGemView shop = OpenGoldShop(94202);
        Assert.Contains("detail_Title: Jade Charm", Client.Screen());
        Assert.Contains("lblPrice: 300", Client.Screen());
        int buys = Client.Count("CMSG_BUY_ITEM");
        // With no gold, the client refuses the buy with a tip and sends nothing. At 600 gold, two
        // charms at 300 each cost exactly 600, so the second click sends the buy.
        Client.Click("ShopGemView/OnClickBuy");
        Assert.Contains("tip: Not enough gold.", Client.Message());
        Client.Money(CurrencyType.eGold, 600);
        Client.Type("ShopGemView/input", "2");
        Assert.Equal("600", shop.lbl_allPrice.text);
        Client.Click("ShopGemView/OnClickBuy");
        Client.Sent("CMSG_BUY_ITEM", buys);
        Assert.Contains(Packets.Hex(94202, 2), Client.ServerLog);
    }

    [Fact]
    public void ALimitedGoodSellsOnlyWhatIsLeftOfTheLimit()
    {
        Client.Money(CurrencyType.eGold, 1000);
        OpenGoldShop(94301, 94301, 1);
        Client.Type("ShopGemView/input", "2");
        int buys = Client.Count("CMSG_BUY_ITEM");
        Client.Click("ShopGemView/OnClickBuy");
        Assert.Contains("tip: That is more than you may still buy.", Client.Message());
        // Five frames give a late send time to appear, so an unchanged count shows that the
        // over-limit buy never went out.
        Client.Frames(5);
        Assert.Equal(buys, Client.Count("CMSG_BUY_ITEM"));
        // Reducing the count to 1 brings it within the limit of 1, so the same click now sends the
        // buy.
        Client.Click("ShopGemView/OnClickReduceNum");
        Client.Click("ShopGemView/OnClickBuy");
        Client.Sent("CMSG_BUY_ITEM", buys);
        Assert.Contains(Packets.Hex(94301, 1), Client.ServerLog);
    }

    [Fact]
    public void TheMallsPvpTabSellsArenaGoodsForArenaPoints()
    {
        Client.Money(CurrencyType.eArenaCurrency, 100);
        Client.Click("MainView/OnClickMall");
        Client.Wait("ShopView");
        int lists = Client.Count("CMSG_PLAYER_GET_SHOP");
        Client.Click("ShopView/OnClickPvpShop");
        Client.Wait("ShopPvpView");
        Client.Sent("CMSG_PLAYER_GET_SHOP", lists);
        // The list request ends with the arena shop type followed by one more byte, 00.
        Assert.EndsWith(Packets.Hex((uint)ShopItem.ShopType.e_shop_arena) + "00", Client.Last("CMSG_PLAYER_GET_SHOP"));
        Packets.Receive(Opcodes.SMSG_GET_SHOPITEM_LISTBYTYPE, (uint)ShopItem.ShopType.e_shop_arena, 1u, 94601u);
        Client.Frames(2);
        Client.Shows("ShopPvpView/ShopGrid/1000/lblName: Jade Charm", "ShopPvpView/lbl_title: Arena Shop", "ShopPvpView/lblMoney: 100");
        Client.Type("ShopPvpView/input", "3");
        // Three arena goods cost 120, which is 40 each, so 100 points are too few and 150 are
        // enough.
        Client.Shows("ShopPvpView/lbl_allPrice: 120");
        int buys = Client.Count("CMSG_BUY_ITEM");
        Client.Click("ShopPvpView/OnClickBuy");
        Assert.Contains("tip: Not enough arena tokens.", Client.Message());
        Client.Money(CurrencyType.eArenaCurrency, 150);
        Client.Click("ShopPvpView/OnClickBuy");
        Client.Sent("CMSG_BUY_ITEM", buys);
        Assert.EndsWith(Packets.Hex(94601, 3), Client.Last("CMSG_BUY_ITEM"));
    }

    // The diamond shop's list: Healing Draught at 30, and Jade Charm at 60, up 2.50%.
    static void DiamondList()
    {
        // Two goods follow the leading 2, and the 250 is what the sale tab shows as 2.50%.
        Packets.Receive(Opcodes.SMSG_VENDER_GET_ITEM_LIST, 2u, 942001u, 10, 30u, 0, 5u, 942002u, 10, 60u, 250, 0u, 0u);
    }

    [Fact]
    public void TheDiamondShopBuysThePickedGoodAndItsSaleTabSellsATypedCount()
    {
        Client.Money(CurrencyType.eBindGold, 100);
        // Four Jade Charms in the bag give the Owned count and cap how many the sale tab will
        // sell.
        Items.Bag(931, 942002, 20, 4);
        Client.Click("MainView/m_menu/OnClickTrade");
        Client.Wait("DiamondShopView");
        DiamondList();
        // The type and sub-type grids choose what itemBuyGrid lists: sub-type 1000 shows the
        // Healing Draught and 1001 shows the Jade Charm.
        Client.Click("DiamondShopView/itemTypeGrid/1000");
        Client.Click("DiamondShopView/itemTypeGrid/1000/subTypeGrid/1000");
        Client.Shows("DiamondShopView/itemBuyGrid/1000/lblName: Healing Draught", "DiamondShopView/itemBuyGrid/1000/lblPrice: 30");
        Client.Click("DiamondShopView/itemTypeGrid/1000/subTypeGrid/1001");
        Client.Click("DiamondShopView/itemBuyGrid/1000");
        Client.Shows("DiamondShopView/itemBuyGrid/1000/lblName: Jade Charm", "DiamondShopView/itemHasNum: Owned: 4");
        int buys = Client.Count("CMSG_SHOP_DIAMOND_BUY");
        Client.Click("DiamondShopView/OnClickBuy");
        Client.Sent("CMSG_SHOP_DIAMOND_BUY", buys);
        Assert.EndsWith(Packets.Hex(942002), Client.Last("CMSG_SHOP_DIAMOND_BUY"));

        Client.Click("TradeMainView/OnClickDiamondSale");
        DiamondList();
        Client.Shows("DiamondShopView/itemName: Jade Charm", "DiamondShopView/itemPriceWaveLbl: 2.50%", "DiamondShopView/itemCurPrice: 60");
        // Typing 9 while owning 4 is cut back to 4, and the price follows as 4 × 60 = 240.
        Client.Type("DiamondShopView/itemChangeNum", "9");
        Client.Shows("input DiamondShopView/itemChangeNum: \"4\"", "DiamondShopView/itemCurPrice: 240");
        int sales = Client.Count("CMSG_SHOP_DIAMOND_SELL");
        Client.Click("DiamondShopView/OnClickSale");
        Client.Sent("CMSG_SHOP_DIAMOND_SELL", sales);
        // The sell request ends with the 20 given to Items.Bag and the count 4.
        Assert.EndsWith(Packets.Hex(20, 4), Client.Last("CMSG_SHOP_DIAMOND_SELL"));
    }

    [Fact]
    public void TheTradeWindowOpensOnTheDiamondShopsListEachTime()
    {
        // Two rounds show that the list request goes out on every opening, not only the first.
        for (int i = 0; i < 2; i++)
        {
            int asks = Client.Count("CMSG_VENDER_SHOP_GET_LIST_DIAMOND");
            Client.Click("MainView/m_menu/OnClickTrade");
            Client.Wait("DiamondShopView");
            Client.Sent("CMSG_VENDER_SHOP_GET_LIST_DIAMOND", asks);
            Client.CloseAll();
        }
    }
}
