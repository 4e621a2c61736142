using UnityEngine;
using Xunit;
using ZalleVik;

// Job 57: the boss banner that a camera animation's event pushes.
public class CinematicTests
{
    [Fact]
    public void ABossLogoEventShowsTheBossBannerAndAClickLetsTheCameraGoOn()
    {
        Client.EnterWorld();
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
