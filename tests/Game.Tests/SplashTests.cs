using System.IO;
using UnityEngine;
using Xunit;
using ZalleVik;

// The splash and the update screen run on every boot; the update form asks the global server
// where the resources are and downloads the files that differ from the local list.
public class SplashTests
{
    [Fact]
    public void TheUpdateScreenAsksForTheResourcesAndDownloadsWhatChanged()
    {
        Client.Boot();
        Assert.Contains("<- global CL_RES_SERVER(17)", Client.ServerLog);
        string local = Application.persistentDataPath + "/";
        Assert.Equal(63, new FileInfo(local + "readme.txt").Length);
        Assert.StartsWith("readme.txt,16cdfc8dbc175c2aa293e19f8cf8d7f9,63,", File.ReadAllText(local + "version.txt"));
        // notice.txt is left to the silent download, so the local version stays behind the server's.
        Assert.Equal(0, ResUpdateManager.Instance.m_LocalRes.resVersionNum);
    }

    [Fact]
    public void AResourceServerThatCannotBeReachedShowsTheErrorAndARetry()
    {
        Client.Boot();
        DownLoadManager down = DownLoadManager.Instance;
        string url = DownLoadManager.SERVER_RES_URL;
        DownLoadManager.SERVER_RES_URL = "file:///no-such-folder/";
        try
        {
            down.DoVersionCheck();
            MainUILayer.Instance.PushForm(FormType.FORM_TYPE_RES_UPDATE);
            Client.Wait("MessageBox");
            string screen = Client.Screen();
            Assert.Contains("ResUpdateForm/m_lblUpdateContent: Download failed, 0 tries left.", screen);
            Assert.Contains("MessageBox", screen);
        }
        finally
        {
            DownLoadManager.SERVER_RES_URL = url;
            Form.SafeClose(Client.Form<MessageBox>("MessageBox"));
            Form.SafeClose(FormType.FORM_TYPE_RES_UPDATE);
            down.DoStep(DownLoadStep.DLS_Finished);
            Client.Frames(1);
        }
        Assert.False(Client.IsOpen("ResUpdateForm"));
    }
}
