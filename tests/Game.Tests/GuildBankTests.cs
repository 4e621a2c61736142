/*
 * Each test starts in the banquet hall's donation form. The constructor joins a guild, sets the
 * hero's values and money, enters the guild map and talks to the banquet host; the host's first
 * button opens the form, whose request the constructor then answers. The tests check which
 * offerings send CMSG_GANG_DONATE_MONEY, which are refused locally and with what message, and how
 * the vault lists its items by kind and hands one out. Dispose leaves through
 * GuildShopTests.LeaveSteward.
 */
using System;
using Xunit;
using ZalleVik;

// Donations at the guild's banquet hall (GangBuildDineForm, opened by the banquet host's button in the
// guild's map) and the guild's vault (the steward's button).
public class GuildBankTests : IDisposable
{
    public GuildBankTests()
    {
        Client.EnterWorld();
        PvpNet.JoinGuild(3, 3);
        Client.SelfValue(16, 5000);
        // Today's banquet donation count starts at 0, so the silver offering still has its single
        // daily use.
        Client.SelfValue((uint)HUMAN_U32_UPDATE_FIELD.FIELD_U32_GANG_DINE_DONATE, 0);
        // Gold is set to 0, so the gold offering is refused later.
        Client.Money(CurrencyType.eGold, 0);
        GuildShopTests.EnterGuildMap();
        NpcTests.Talk(ObjectDef.MAKE_GUID((ulong)ObjectDef.OBJECT_TYPE.TYPE_NPC, 8199));
        Client.Shows("NpcView/m_curNpcName: Banquet Host>>", "NpcView/gbBtnGuide/grideBtn/1000/lbl_name: Guild Banquet");
        Client.Click("NpcView/gbBtnGuide/grideBtn/1000");
        Client.Wait("GangBuildDineForm");
        // Answers the donation request that opening the form sent.
        PvpNet.Receive(MSG_ID.MSG_GANG_REQUEST_DONATE_RESP, 18u, 12u);
    }

    public void Dispose() { GuildShopTests.LeaveSteward(); }

    [Fact]
    public void AMemberDonatesSilverToTheGuild()
    {
        // Opening the form asked the server for the members' donations.
        Assert.Contains("MSG_GANG_MEMBER_DONATE_MSG", Client.ServerLog);
        string screen = Client.Screen();
        Assert.Contains("gangContributeGrid/1000/needMoney: 1000 silver", screen);
        Assert.Contains("gangContributeGrid/1000/remainTimes: 1/1 left", screen);
        int gifts = Client.Count("CMSG_GANG_DONATE_MONEY");
        Client.Click("GangBuildDineForm/OnClickAdd");
        Client.Sent("CMSG_GANG_DONATE_MONEY", gifts);
        // The donation packet ends with a little-endian 32-bit 1.
        Assert.EndsWith("01000000", Client.Last("CMSG_GANG_DONATE_MONEY"));
        int asks = Client.Count("MSG_GANG_MEMBER_DONATE_MSG");
        // A success reply of 0 thanks the hero and sends a new request for the members' donations.
        PvpNet.Receive(MSG_ID.MSG_GANG_DONATEMONEY_RESP, 0u);
        Assert.Contains("Thank you for your donation.", Client.Screen());
        Client.Sent("MSG_GANG_MEMBER_DONATE_MSG", asks);
    }

    [Fact]
    public void ADonationPastTheHallsDailyCapOrBeyondTheHerosMoneyIsNotSent()
    {
        int gifts = Client.Count("CMSG_GANG_DONATE_MONEY");
        // A count of 1 for today uses up the silver offering's single daily use, so the click is
        // refused locally.
        Client.SelfValue((uint)HUMAN_U32_UPDATE_FIELD.FIELD_U32_GANG_DINE_DONATE, 1);
        Client.Click("GangBuildDineForm/OnClickAdd");
        Assert.Contains("No more of the silver offering today.", Client.Screen());

        // The second offering counts the server's bound-gold donations and is paid in bound gold, which
        // the buy form sells; the third is paid in gold, which it does not.
        Client.Money(CurrencyType.eBindGold, 0);
        Client.Shows("gangContributeGrid/1001/needMoney: 200 bound gold", "gangContributeGrid/1001/residueTimesLbl: Done today: 0/12",
            "gangContributeGrid/1002/needMoney: 100 gold");
        Client.Click("GangBuildDineForm/gangContributeGrid/1001");
        Client.Click("GangBuildDineForm/OnClickAdd");
        // Lacking bound gold refuses the donation and opens the buy form, which the test closes
        // before the next case.
        Assert.Contains("Not enough Bound gold.", Client.Screen());
        Client.Wait("BuyWnd");
        Client.Click("BuyWnd/OnClickClose");
        Client.Click("GangBuildDineForm/gangContributeGrid/1002");
        Client.Click("GangBuildDineForm/OnClickAdd");
        Assert.Contains("Not enough Gold.", Client.Screen());
        Assert.False(Client.IsOpen("BuyWnd"));
        // None of the refused clicks sent a donation.
        Assert.Equal(gifts, Client.Count("CMSG_GANG_DONATE_MONEY"));
    }

    [Fact]
    public void TheBankListsTheGuildsItemsByKindAndAsksEnoughContributionToTakeOne()
    {
        // Closes the hall first so that the steward's menu can be reached.
        Client.CloseAll();
        Items.Bag();
        // The vault reply holds two entries, Items.Sword and 9630001. Each is followed by fields
        // that include a price (150 and 40) and the name Ann.
        PvpNet.Receive(MSG_ID.MSG_GANG_ITEM_STROE_RESP, (byte)2, 0u, Items.Sword, 1u, 99u, 150u, "Ann", 1u, 9630001u, 3u, 99u, 40u, "Ann");
        NpcTests.Talk(GuildShopTests.Steward);
        Client.Click("NpcView/gbBtnGuide/grideBtn/1004");
        Client.Wait("GangBuildBagForm");
        Client.Frames(2);
        // Only the sword is listed under the default kind, and the hero's contribution of 100
        // falls short of its price of 150.
        Client.Shows("itemBagGrid/1000/itemNameLabel: Iron Sword", "itemBagGrid/1000/itemPriceLabel: 150", "GangBankForm/contributeLabel: 100");
        Assert.DoesNotContain("Forge Stone", Client.Screen());
        Client.Click("GangBankForm/itemBagScroll/itemBagGrid/1000");
        Client.Click("GangBankForm/OnGetItem");
        // Taking the sword is refused locally, with a message naming the 150 needed.
        Client.Shows("getfrombankTip/getGangBankSlot/itemNameLabel: Iron Sword", "You need 150 guild contribution to take this.");
        // Switching the kind filter puts the other item in row 1000; taking it sends
        // CMSG_GANG_DOWN_GANGITEM, which ends with a little-endian 1.
        Client.Click("GangBankForm/OnClickBankItemItemFilter");
        Client.Frames(2);
        Client.Shows("itemBagGrid/1000/itemNameLabel: Forge Stone");
        int taken = Client.Count("CMSG_GANG_DOWN_GANGITEM");
        Client.Click("GangBankForm/itemBagScroll/itemBagGrid/1000");
        Client.Click("GangBankForm/OnGetItem");
        Client.Sent("CMSG_GANG_DOWN_GANGITEM", taken);
        Assert.EndsWith("01000000", Client.Last("CMSG_GANG_DOWN_GANGITEM"));
    }
}
