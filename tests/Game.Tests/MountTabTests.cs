using Xunit;
using ZalleVik;

// The mount view's tabs that module_config opens: the star tab (row 37), which first asks for a
// mount, and the wing tab (row 196), which opens the wing form and asks the server for the hero's wing.
public class MountTabTests
{
    [Fact]
    public void TheStarTabAsksForAMountAndTheWingTabOpensTheWingForm()
    {
        Client.EnterWorld();
        Packets.Receive(GAME_OPCODE.SMSG_MOUNT_QUERY_RESP, Hero.MyHero.Guid, 0u);
        Client.Click("MainView/OnClickMount");
        Client.Wait("UIMountInfo");
        try
        {
            Client.Hint(true);
            Client.Click("MountView/OnClickUpStar");
            Assert.Equal("You have no mounts.", Client.Hint(true));
            int sent = Client.Count("CMSG_WING_QUERY(");
            Client.Click("MountView/OnClickWing");
            Client.Frames(2);
            Assert.True(Client.IsOpen("WingForm"), Client.Screen());
            Client.Sent("CMSG_WING_QUERY(", sent);
        }
        finally
        {
            Client.CloseAll();
        }
    }
}
