/*
 * Drives the bag's exchange tab, the experience shop and the paragon points tab by clicks, with
 * server replies fed in through PvpNet.Receive and Client.Receive. The constructor enters the
 * world before each test, and Dispose closes every form and sets the level back to 1, because the
 * paragon tests raise it to 5. OpenBloodline reaches a tab of the bloodline view, OpenExchange
 * fills the bag and silver before opening the exchange form, and Paragon and SelfValue write the
 * server's state. Each request is counted before its click so that Client.Sent can see one more go
 * out.
 */
using System;
using Xunit;
using ZalleVik;

// The bag's item exchange, the exp exchange and the paragon points.
public class ExchangeTests : IDisposable
{
    const uint StarShard = 1380001, AddPoint = 10400101;

    public ExchangeTests() { Client.EnterWorld(); }

    public void Dispose() { Client.CloseAll(); Client.Level(1); }

    // The character panel's bloodline tab, turned to the tab its method opens.
    static void OpenBloodline(string tab)
    {
        Client.Click("MainView/OnClickHead");
        Client.Wait("CharacterBagForm");
        Client.Click("CharacterBagForm/OnClickBelieve");
        Client.Wait("SystemBloodLineView");
        Client.Click("SystemBloodLineView/" + tab);
    }

    // The paragon points the server holds: those left, then the six spent.
    static void Paragon(uint left, params uint[] spent)
    {
        // For example, Paragon(3, 1, 0, 0, 0, 0, 0) sends 1, 0, 3 points left and a count of 6,
        // then the six spent values.
        object[] fields = { 1u, 0u, left, (uint)spent.Length };
        PvpNet.Receive(GAME_OPCODE.SMSG_GET_PARAGON_INFO_RESP, fields, Array.ConvertAll(spent, v => (object)v));
    }

    // The bag's exchange tab, with the elixirs and silver given; it opens on the first exchange
    // (two elixirs and 100 silver for a star shard).
    static ItemExchangeForm OpenExchange(uint elixirs, int silver)
    {
        Items.Bag(901, Items.Elixir, 20, elixirs);
        Client.Money(CurrencyType.eSilver, (uint)silver);
        Client.Click("MainView/OnClickBagView");
        Client.Wait("SystemInventoryView");
        Client.Click("SystemInventoryView/OnClickCompose");
        Client.Wait("ItemExchangeForm");
        Client.Frames(3);
        return Client.Form<ItemExchangeForm>("ItemExchangeForm");
    }

    [Fact]
    public void TheBagExchangesMaterialsAndSilverForAStarShard()
    {
        OpenExchange(5, 1000);
        // 5 elixirs at 2 each allow 2 exchanges and 1000 silver at 100 each allow 10, so the
        // smaller number, 2, is the limit.
        Assert.Contains("lbl_allCanNum: You can exchange 2.", Client.Screen());
        Assert.Contains("lblSucRate: Success 100%", Client.Screen());
        Assert.Contains("gridGoldExNeed/1000/m_lblNumber: 1000/100", Client.Screen());
        Assert.Contains("gridGoldExNeed/1001/m_lblNumber: 5/2", Client.Screen());
        Client.Type("ItemExchangeForm/input", "2");
        // Typing 2 doubles both needs, to 200 silver and 4 elixirs.
        Assert.Contains("gridGoldExNeed/1000/m_lblNumber: 1000/200", Client.Screen());
        Assert.Contains("gridGoldExNeed/1001/m_lblNumber: 5/4", Client.Screen());
        int asks = Client.Count("CMSG_MONEY_EXCHANGE");
        Client.Click("ItemExchangeForm/OnClickGoldExchang");
        Client.Sent("CMSG_MONEY_EXCHANGE", asks);
        // The request ends with 1 and then the count 2.
        Assert.EndsWith(Packets.Hex(1, 2), Client.Last("CMSG_MONEY_EXCHANGE"));
        PvpNet.Receive(Opcodes.SMSG_MONEYEXCHANGE, 0u, 2u, StarShard);
        Assert.Contains("You got 2 Star Shard.", Client.Message());
    }

    [Fact]
    public void ExperienceIsTradedForTheGoodTheExpShopLists()
    {
        Client.Money(CurrencyType.eExp, 800);
        int lists = Client.Count("CMSG_PLAYER_GET_SHOP");
        OpenBloodline("OnClickBeliefExchange");
        Client.Wait("BeliefExchangeView");
        Client.Sent("CMSG_PLAYER_GET_SHOP", lists);
        Assert.Contains(Packets.Hex((uint)ShopItem.ShopType.e_shop_exp_change), Client.Last("CMSG_PLAYER_GET_SHOP"));
        // The exp shop lists one good, 95001, whose cost of 500 is shown against the 800
        // experience held.
        PvpNet.Receive(Opcodes.SMSG_GET_SHOPITEM_LISTBYTYPE, (uint)ShopItem.ShopType.e_shop_exp_change, 1u, 95001u, 3600u, 0u);
        Assert.Contains("lbl_costPrice: 500", Client.Screen());
        Assert.Contains("lbl_ownExp: 800", Client.Screen());
        int buys = Client.Count("CMSG_BUY_ITEM");
        Client.Click("BeliefExchangeView/OnClickExpExchang");
        Client.Sent("CMSG_BUY_ITEM", buys);
        Assert.Contains(Packets.Hex(95001, 1), Client.Last("CMSG_BUY_ITEM"));
    }

    [Fact]
    public void ParagonPointsAreSpreadAndSavedAndTheServerIsAskedAgain()
    {
        Client.Level(5);
        int asks = Client.Count("CMSG_GET_PARAGON_INFO");
        OpenBloodline("OnClickMaxLevel");
        Client.Wait("MaxLevelForm");
        Client.Sent("CMSG_GET_PARAGON_INFO", asks);
        Paragon(3, 1, 0, 0, 0, 0, 0);
        Assert.Contains("lblRemainPoint: 3", Client.Screen());
        // Four clicks on three points: the fourth finds none left, so the second value ends at 3,
        // not 4, giving the saved 1, 3, 0, 0, 0, 0.
        for (int i = 0; i < 4; i++) Client.Click("MaxLevelForm/OnClickAdd2");
        Assert.Contains("lblRemainPoint: 0", Client.Screen());
        int saves = Client.Count("CMSG_SET_PARAGON_INFO");
        Client.Click("MaxLevelForm/OnClickSave");
        Client.Sent("CMSG_SET_PARAGON_INFO", saves);
        Assert.EndsWith(Packets.Hex(1, 3, 0, 0, 0, 0), Client.Last("CMSG_SET_PARAGON_INFO"));
        asks = Client.Count("CMSG_GET_PARAGON_INFO");
        // A set reply makes the client ask for the points again.
        PvpNet.Receive(GAME_OPCODE.SMSG_SET_PARAGON_INFO_RESP, 2u);
        Client.Sent("CMSG_GET_PARAGON_INFO", asks);
    }

    [Fact]
    public void ShortMaterialsOpenTheirGuideAndShortSilverOffersTheMissingBundles()
    {
        // One elixir is short of the two needed, so the guide for that elixir opens instead of a
        // request being sent.
        OpenExchange(1, 1000);
        int asks = Client.Count("CMSG_MONEY_EXCHANGE");
        Client.Click("ItemExchangeForm/OnClickGoldExchang");
        Client.Wait("ItemGuideView");
        Assert.Contains("lblItemName: Elixir of Might", Client.Screen());
        Client.CloseAll();

        // Silver short of the 100 needed opens the buy window instead of sending, here offering 2.
        OpenExchange(5, 50);
        Client.Money(CurrencyType.eGoldStock, 2);
        Client.Click("ItemExchangeForm/OnClickGoldExchang");
        Client.Wait("BuyWnd");
        Assert.Equal("2", Client.Form<BuyForm>("BuyWnd").BuyNUM.value);
        // The 502 reply shows the bag-full message and closes the buy window, and no exchange
        // request was sent at any point.
        PvpNet.Receive(Opcodes.SMSG_MONEYEXCHANGE, 502u);
        Assert.Contains("Your bag is full.", Client.Message());
        Assert.False(Client.IsOpen("BuyWnd"));
        Assert.Equal(asks, Client.Count("CMSG_MONEY_EXCHANGE"));
    }

    [Fact]
    public void TheExpExchangeStopsAtItsDailyCapAndAtTooLittleExperience()
    {
        Client.Money(CurrencyType.eExp, 100);
        OpenBloodline("OnClickBeliefExchange");
        Client.Wait("BeliefExchangeView");
        PvpNet.Receive(Opcodes.SMSG_GET_SHOPITEM_LISTBYTYPE, (uint)ShopItem.ShopType.e_shop_exp_change, 1u, 95001u, 3600u, 0u);
        int buys = Client.Count("CMSG_BUY_ITEM");
        Client.Click("BeliefExchangeView/OnClickExpExchang");
        // 100 experience is below the 500 cost, so the client refuses with a tip.
        Assert.Contains("tip: Your level or experience is too low.", Client.Message());
        // Setting eatShopAddId to 3 reaches the day's cap, and it is set back to 0 at the end of
        // the test.
        SelfValue((uint)enAttrType.eatShopAddId, 3);
        Client.Frames(2);
        Assert.Contains("lbl_hasExchange: Exchanged 3 times today.", Client.Screen());
        Client.Click("BeliefExchangeView/OnClickExpExchang");
        Assert.Contains("tip: No exchanges are left today.", Client.Message());
        // Five frames give a late send time to appear before the count is compared.
        Client.Frames(5);
        Assert.Equal(buys, Client.Count("CMSG_BUY_ITEM"));
        SelfValue((uint)enAttrType.eatShopAddId, 0);
    }

    // A self value as SMSG_SELF_VALUE_UPDATE sets it: the mask up to the field, then the value.
    static void SelfValue(uint field, int value)
    {
        // Worked example: field 10 passes 11 to Make, then writes mask byte 0 as 0 and byte 1 as 1
        // << 2 = 4, then the value.
        NetPacket p = Packets.Make(GAME_OPCODE.SMSG_SELF_VALUE_UPDATE, (ushort)(field + 1));
        for (uint b = 0; b <= field / 8; b++) p.Write((byte)(b == field / 8 ? 1 << (int)(field % 8) : 0));
        p.Write(value);
        Client.Receive(p);
    }

    [Fact]
    public void BoughtParagonPointsAreUsedAtOnceAndThePointsAskedForAgain()
    {
        Client.Level(5);
        OpenBloodline("OnClickMaxLevel");
        Client.Wait("MaxLevelForm");
        Client.Click("SystemBloodLineView/OnClickBeliefExchange");
        Client.Wait("BeliefExchangeView");
        Items.Bag(921, AddPoint, 20, 2);
        int uses = Client.Count("CMSG_ITEM_USE("), asks = Client.Count("CMSG_GET_PARAGON_INFO");
        // A buy reply for the exp shop's good makes the client use the AddPoint items and ask for
        // the paragon points again.
        PvpNet.Receive(Opcodes.SMSG_BUY_RESP, 500u, 0u, 0u, 95001u, 0u, true, (uint)ShopItem.ShopType.e_shop_exp_change, 95001u, 1u);
        Client.Sent("CMSG_ITEM_USE(", uses);
        // The use request ends with 2, the count given to Items.Bag, then a zero byte.
        Assert.EndsWith(Packets.Hex(2) + "00", Client.Last("CMSG_ITEM_USE("));
        Client.Sent("CMSG_GET_PARAGON_INFO", asks);
        // After this one buy reply, BeliefBuyTime stands at 1.
        Assert.Equal(1u, GameSession.Instance.m_ItemHandler.BeliefBuyTime);
    }

    [Fact]
    public void TheParagonTabNeedsALevelAboveItsModuleAndAFailedResetSaysWhy()
    {
        int asks = Client.Count("CMSG_GET_PARAGON_INFO");
        OpenBloodline("OnClickMaxLevel");
        // At level 1 the tab is refused with a tip, and no points request is sent.
        Assert.Contains("tip: Opens after level 1.", Client.Message());
        Assert.False(Client.IsOpen("MaxLevelForm"));
        Assert.Equal(asks, Client.Count("CMSG_GET_PARAGON_INFO"));

        Client.Level(5);
        Client.Click("SystemBloodLineView/OnClickMaxLevel");
        Client.Wait("MaxLevelForm");
        int resets = Client.Count("CMSG_RESET_PARAGON");
        Client.Click("MaxLevelForm/OnClickResetPoint");
        Client.Sent("CMSG_RESET_PARAGON", resets);
        // A 518 reply to the reset is shown as the not-enough-gold tip.
        PvpNet.Receive(GAME_OPCODE.SMSG_RESET_PARAGON_RESP, 518u);
        Assert.Contains("tip: Not enough gold to reset.", Client.Message());
    }
}
