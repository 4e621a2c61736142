using UnityEngine;
using Xunit;
using ZalleVik;

// Job 57: a cut scene's dialog, and the boss banner that a camera animation's event pushes.
public class CinematicTests
{
    // The server starts cut scene 1 (SMSG_PLAYER_CINEMATIC): its animation's events show an actor's
    // line and end the scene. Then the camera's boss event shows the banner until it is clicked.
    [Fact]
    public void ACutSceneShowsItsActorsLinesAndABossLogoEventShowsTheBossBanner()
    {
        Client.EnterWorld();
        Packets.Receive(GAME_OPCODE.SMSG_PLAYER_CINEMATIC, 1u, false);
        Assert.True(Client.RunUntil(() => CinematicManager.Instance.director != null, 10), "the cut scene did not load");
        CinematicManager.Instance.director.gameObject.SendMessage("Event", "ShowDailog|1|520000282|0|2", SendMessageOptions.RequireReceiver);
        Client.Frames(1);
        Client.Shows("CinematicChatForm/bottom/leftName: Elder Rowan", "CinematicChatForm/bottom/leftDailog: There is nothing to do here for now.");
        CinematicManager.Instance.director.gameObject.SendMessage("Event", "CinematicScreenEnd", SendMessageOptions.RequireReceiver);
        Client.Frames(1);
        Assert.False(Client.IsOpen("CinematicChatForm"));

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
