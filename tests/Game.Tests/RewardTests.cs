/*
 * Feeds reward packets by hand and checks where the client shows them. Loot news goes to the chat
 * cache, the level race and online time go to forms, bought and opened items go to bubble tips,
 * and failed box picks go to shown messages. Each test enters the world first, and tips name items
 * through the client's item table.
 */
using System.Collections.Generic;
using Xunit;
using ZalleVik;

// Loot news and the reward-box answers.
public class RewardTests
{
    [Fact]
    public void ALootNewsGoesToTheChatWithTheItemAndCount()
    {
        Client.EnterWorld();
        // The fields follow the order the loot handler reads them. Item 942001 with count 2 must
        // read as two Healing Draughts.
        NetPacket p = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_LOOT_CLIENT_MSG);
        p.Write((uint)0);
        p.Write("Alice");
        p.Write((ulong)77);
        p.Write((uint)942001);
        p.Write((uint)2);
        p.Write((uint)5);
        p.Write((uint)TYPEID.TYPEID_NPC);
        p.Write((int)eChatType.ChatType_Server);
        Client.Receive(p);
        // Takes the last entry of the server chat channel, where the loot news is expected.
        List<UIItemData> chat = ServerDataCache.Instance._chatCache.GetCacheItemList((int)eChatType.ChatType_Server);
        string said = ((ChatMsgItem)chat[chat.Count - 1]).strMessage;
        Assert.StartsWith("Alice took 2 x ", said);
        Assert.Contains("Healing Draught", said);
    }

    [Fact]
    public void TheLevelRaceAndTheExpDetailShowWhatTheServerSent()
    {
        Client.EnterWorld();
        ActivityList.Activities(ActivityList.Activity(2, 17, "Level Race", 1));
        Client.Click("MainView/m_menu/OnClickUpgradeAward");
        Client.Wait("UpgradeAwardForm");
        Client.Shows("lblcontent: Level Race for all", "gridReward/1000/rankDes: Reach 10", "gridReward/1000/lblpro: 10/10");
        Client.CloseAll();
        // Value 4 set to 5400000 must show as 01:30:00, which is 5400 seconds when read as
        // milliseconds.
        Client.SelfValue(4, 5400000);
        Client.Click("MainView/OnClickGbGuaji");
        Client.Wait("ExpDetailForm");
        Assert.Contains("showTime: Online time:      01:30:00", Client.Screen());
        Client.CloseAll();
    }

    // A gain tip shows the item and its count; a plain tip after it, in the same pooled bubble, shows only
    // its own line.
    [Fact]
    public void AGainTipShowsTheItemAndAPlainTipAfterItOnlyItsText()
    {
        Client.EnterWorld();
        Packets.Receive(Opcodes.SMSG_BUY_RESP, 500u, 942001u, 2u, 94201u, 1u, false);
        Assert.True(Client.RunUntil(() => Client.Screen().Contains("lbltipsExt: Healing Draught×2"), 5), Client.Screen());
        // Waits for the gain tip to fade so that the next tip reuses the pooled bubble.
        Assert.True(Client.RunUntil(() => !Client.Screen().Contains("Healing Draught×2"), 10), Client.Screen());
        Packets.Receive(MSG_ID.MSG_FILL_GANGGOODS_RESP, 0u);
        Client.Shows("BubblingBox/tipsLabel: Goods delivered.");
        Assert.DoesNotContain("Healing Draught×2", Client.Screen());

        // Two boxes opened at once: the gain tips show every item of both, the second box's last too.
        Packets.Receive(Opcodes.SMSG_USE_ITEMBOX, 500u, (byte)0, (byte)2, 942001u, 1u, Items.Potion, 2u);
        Packets.Receive(Opcodes.SMSG_USE_ITEMBOX, 500u, (byte)0, (byte)2, Items.Elixir, 3u, Items.Sword, 4u);
        // The second box's last item, the sword, must still show, so no item is lost when two
        // boxes arrive together.
        Assert.True(Client.RunUntil(() => Client.Screen().Contains("lbltipsExt: Iron Sword×4"), 10), Client.Screen());
    }

    [Theory]
    [InlineData(518u, "That cannot be done right now.")]
    [InlineData(502u, "Your bag is full.")]
    [InlineData(1u, "The box could not be opened.")]
    public void AFailedBoxPickSaysWhy(uint ret, string why)
    {
        Client.EnterWorld();
        NetPacket p = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_INSTANCE_REWARD_SELECT_BOX_RESP);
        // Only ret varies between the cases; the two uints after it are the same each time.
        p.Write(ret);
        p.Write((uint)0);
        p.Write((uint)3);
        Client.Receive(p);
        Assert.Contains(why, Client.Shown());
    }
}
