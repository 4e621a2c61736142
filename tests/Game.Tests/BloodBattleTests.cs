/*
 * Feeds the raid loot roll and the country war's applicant packets, then checks the roll form and
 * the cached applicant list. The roll test runs through the list, the hero's roll, the roll reply
 * and the result in that order. The war test reads the list kept in ServerDataCache after each
 * packet.
 */
using System;
using Xunit;

// The blood battle's loot roll (BloodResultView) and the country war's applicant list.
public class BloodBattleTests : IDisposable
{
    public BloodBattleTests() { Client.EnterWorld(); }

    public void Dispose() { Client.CloseAll(); }

    [Fact]
    public void TheLootRollShowsTheDropsTakesTheHerosRollAndNamesTheWinners()
    {
        // The two drops, 942001 and 942002, become rows 1000 and 1001, each showing its roll
        // buttons.
        PvpNet.Receive(OpCode.SMSG_RAID_ROLL_LIST_RESP, (byte)2, 942001u, 0u, 0u, "", 942002u, 0u, 0u, "");
        Client.Wait("BloodResultView");
        Assert.Contains("rollGrid/1000/lblname: Healing Draught (Lv.1)", Client.Screen());
        Assert.True(Client.Form<BloodResultView>("BloodResultView").rollGrid.transform.Find("1000/btnGroup").gameObject.activeSelf);

        int rolls = Client.Count("CMSG_RAID_ROLL_OP");
        Client.Click("BloodResultView/rollGrid/1000/OnClickRoll");
        Client.Sent("CMSG_RAID_ROLL_OP", rolls);
        Assert.EndsWith("b15f0e0001000000", Client.Last("CMSG_RAID_ROLL_OP"));
        // The reply for the hero fills in his point of 57 and the highest roll so far, 80.
        PvpNet.Receive(OpCode.SMSG_RAID_ROLL_OP_RESP, Hero.MyHero.Guid, 942001u, PvpNet.Me, 1u, 57u, 80u);
        Assert.Contains("rollGrid/1000/lblPoint: 57", Client.Screen());
        Assert.Contains("rollGrid/1000/lbl_maxPoint: Highest roll: 80", Client.Screen());

        // Ann takes the first drop. The second has no winner, so its row says nobody takes it.
        PvpNet.Receive(OpCode.SMSG_RAID_ROLL_RESULT_RESP, 2u, 942001u, (byte)1, "Ann", 80u, "Ann", 942002u, (byte)0);
        string screen = Client.Screen();
        Assert.Contains("rollGrid/1000/lbl_getName: Ann takes it.", screen);
        Assert.Contains("Nobody takes Jade Charm.", screen);
    }

    [Fact]
    public void TheCountryWarApplicantListFollowsTheServersAddsAndRemovals()
    {
        CountryBattleInfo info = ServerDataCache.Instance._countryBattleInfo;
        // With 0 first and no applicants, the list is empty and the gang name stays empty, even
        // though "Old" is in the packet.
        PvpNet.Receive(Protocol._MSG_KJ_BATTLE_COUNTRY_INFO_RESP, 0u, "Old", "Al", (byte)0);
        Assert.Empty(info.m_applyList);
        Assert.Equal(string.Empty, info.gangName);

        PvpNet.Receive(Protocol._MSG_KJ_BATTLE_COUNTRY_INFO_RESP, 5u, "Kings", "Al", (byte)2, 6u, "Wolves", "Ann", 3u, 8u, "Bears", "Bob", 4u);
        PvpNet.Receive(Protocol._MSG_KJ_BATTLE_COUNTRY_UPDATE_LIST_NTF, true, 9u, "Owls", "Cy", 2u);
        // Owls (9) are added and Wolves (6) removed, which leaves Bears and Owls in that order.
        PvpNet.Receive(Protocol._MSG_KJ_BATTLE_COUNTRY_UPDATE_LIST_NTF, false, 6u);
        Assert.Equal("Kings", info.gangName);
        Assert.Equal(new uint[] { 8, 9 }, info.m_applyList.ConvertAll(a => ((CountryBattleApplyData)a).gangId));
    }
}
