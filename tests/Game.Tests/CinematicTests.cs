using System.Linq;
using UnityEngine;
using Xunit;
using ZalleVik;

// A server cut scene, the boss banner that a camera animation's event pushes, and the wild boss's notice.
public class CinematicTests
{
    // The server starts cut scene 1 (SMSG_PLAYER_CINEMATIC): the main view is hidden while it plays,
    // and the placeholder scene, which has no clip to play, ends at once and brings it back. The wild
    // boss's notice names its map; the camera's boss event shows the banner until it is clicked.
    [Fact]
    public void AServerCutSceneGivesTheMainViewBackAndTheBossBannerAndNoticeShow()
    {
        Client.EnterWorld();
        MainView main = Client.Form<MainView>("MainView");
        Packets.Receive(GAME_OPCODE.SMSG_PLAYER_CINEMATIC, 1u, false);
        Assert.False(CinematicManager.Instance.isEndCinematic);
        Assert.True(Client.RunUntil(() => CinematicManager.Instance.isEndCinematic, 10), "the cut scene did not end");
        Assert.True(main.IsFormShow());

        // The wild boss of spawn point 1100 (in Green Valley) is about to appear.
        Packets.Receive(GAME_OPCODE.SMSG_PRE_CREATE_BOSS, 1100u, 55u, (ushort)1);
        Client.Shows("A world boss is about to appear in Green Valley!");
        Assert.True(Client.RunUntil(() => !Client.Screen().Split('\n').Any(l => l.Contains("ScrollingNewsForm/") && l.Contains("world boss")), 60), "the notice stayed");

        // The engine calls Event(string) on the camera's dispatcher when the clip reaches the event.
        CameraController.Instance.gameObject.SendMessage("Event", "BossLogo|98400001|50|3", SendMessageOptions.RequireReceiver);
        Client.Frames(1);
        string screen = Client.Screen();
        Assert.Contains("[BossComeForm]", screen);
        Assert.Contains("Stone Giant", screen);
        Assert.Contains("Level 50", screen);
        CameraController.Instance.IsClickBossComeForm = false;
        Client.Click("BossComeForm");
        Assert.True(CameraController.Instance.IsClickBossComeForm);
        FormManager.Instance.GetLayer(1).PopForm();
        Client.Frames(1);
        Assert.False(Client.IsOpen("BossComeForm"));
    }
}
