/*
 * Update polls DownLoadManager once per frame as a state machine. Until the resource address is
 * known it waits; it then starts a step and reacts to the manager's retry flag and its Pop, Doing
 * and Finished states. OnStepFinished chains Initialize into EnterDown, and after EnterDown it
 * either hands the rest to silent download or marks the update complete; GoOn then closes the form
 * and re-enters the login scene. m_bStarted and m_bGoneOn are the form's only state and are reset
 * on every open.
 */
using UnityEngine;
using ZalleVik;

// The resource update screen: drives DownLoadManager through its steps, shows the file being downloaded
// and the size done, and goes on when all is downloaded. At login it first asks the global server where
// the resources are; after DownPackage (a forced download at role select) it downloads every changed file
// and goes back to role select.
public class ResUpdateForm : Form
{
    public UILabel m_lblUpdateContent;
    public UILabel m_lblProgress;
    public UISlider m_ProgressBar;

    /// <summary>
    /// Set once a step has been started with DoStep; the retry button clears it so the step starts
    /// again.
    /// </summary>
    private bool m_bStarted = false;
    /// <summary>
    /// Set by GoOn; Update does nothing more until the form opens again, so GoOn runs once per
    /// open.
    /// </summary>
    private bool m_bGoneOn = false;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_RES_UPDATE;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        m_bStarted = false;
        m_bGoneOn = false;
        // The manager writes status text straight into this label while the form is open; OnClose
        // unhooks it.
        DownLoadManager.Instance.m_lblUpdateContent = m_lblUpdateContent;
        DownLoadManager.Instance.UpdateContent(string.Empty);
        ShowProgress(0.0f, 0.0f);

        // The global server is asked only when no resource address is cached yet; Update waits for
        // the answer.
        if (string.IsNullOrEmpty(DownLoadManager.SERVER_RES_URL))
        {
            // Uses the external address when useExternalServer is set, otherwise ServerIp.
            string address = ServerIpConfig.useExternalServer ? ServerIpConfig.External_Server_IP : ServerIpConfig.ServerIp;
            Hero.MyHero.GlobalServerSession.OpenSession(address, ServerIpConfig.ServerPort);
            Hero.MyHero.GlobalServerSession.SendResServer();
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        DownLoadManager.Instance.m_lblUpdateContent = null;
    }

    protected override void Update()
    {
        base.Update();
        if (m_bGoneOn)
        {
            return;
        }

        DownLoadManager downLoad = DownLoadManager.Instance;
        if (!m_bStarted)
        {
            // Waits for LC_RES_SERVER_RESP.
            if (string.IsNullOrEmpty(DownLoadManager.SERVER_RES_URL))
            {
                return;
            }
            m_bStarted = true;
            // From role select the step is always EnterDown; otherwise the step the manager is
            // already in is resumed, as found by CurStep.
            downLoad.DoStep(AppGame.Instance.m_UpdatePlace == AppGame.UPDATEPLACE.UP_ROLE_SELECT ? DownLoadStep.DLS_EnterDown : CurStep());
            return;
        }

        // The flag is cleared first so the message box pops only once; its button clears
        // m_bStarted, so the next frame starts the step again.
        if (downLoad.m_bNeedRetry)
        {
            downLoad.m_bNeedRetry = false;
            downLoad.UpdateContent(downLoad.m_strConnectionError);
            MessageManager.Instance.PopMsgBox(downLoad.m_strConnectionError, DataManager.GetCommandName(CommandName.eOK), OnClickRetry);
            return;
        }

        if (downLoad.IsState(DownLoadState.DLS_S_Pop))
        {
            // The check has listed what this step must download: the download begins.
            downLoad.DoStepBeginFinished();
        }
        else if (downLoad.IsState(DownLoadState.DLS_S_Doing))
        {
            // While unpacking, progress counts files: 3 of 12 gives 0.25 and "3/12". Otherwise it
            // shows bytes downloaded, as KB.
            if (downLoad.m_nUnZipTotalCount > 0)
            {
                m_ProgressBar.value = (float)downLoad.m_nUnZipCurNum / downLoad.m_nUnZipTotalCount;
                m_lblProgress.text = downLoad.m_nUnZipCurNum + "/" + downLoad.m_nUnZipTotalCount;
            }
            else
            {
                ShowProgress(downLoad.CurDownTotalSize(), downLoad.m_fTotalSizeCount);
            }
            string fileName = downLoad.GetCurFileName();
            // The label keeps its last text when no file name is reported.
            if (fileName != string.Empty)
            {
                downLoad.UpdateContent(fileName);
            }
        }
        else if (downLoad.IsState(DownLoadState.DLS_S_Finished))
        {
            OnStepFinished(downLoad);
        }
    }

    private void OnStepFinished(DownLoadManager downLoad)
    {
        // Initialize leads straight into EnterDown and keeps the form open; every other finished
        // step ends in GoOn.
        if (downLoad.IsStep(DownLoadStep.DLS_Initialize))
        {
            downLoad.DoStep(DownLoadStep.DLS_EnterDown);
            return;
        }

        if (downLoad.IsStep(DownLoadStep.DLS_EnterDown))
        {
            // Shows the bar full before leaving.
            ShowProgress(downLoad.m_fTotalSizeCount, downLoad.m_fTotalSizeCount);
            if (downLoad.HasNeedDownLoadFile(DownLoadStep.DLS_Silence))
            {
                // The rest comes in the background; the local version stays behind until it is all there.
                downLoad.DoStep(DownLoadStep.DLS_Silence);
                // When NetWorkWifi is true the silent download resumes at once; otherwise
                // PopNetChoice is called.
                if (AppGame.Instance.NetWorkWifi())
                {
                    downLoad.ResumeSilenceDown();
                }
                else
                {
                    downLoad.PopNetChoice();
                }
            }
            else
            {
                ResUpdateManager.Instance.UpdateResComplete();
                downLoad.DoStep(DownLoadStep.DLS_Finished);
            }
        }
        GoOn();
    }

    private void GoOn()
    {
        // Set before closing so later frames cannot run GoOn again.
        m_bGoneOn = true;
        Form.SafeClose(this);
        // After an update started at role select, the app state and hero data are cleared and
        // m_isChangeRole is set before the login scene loads.
        if (AppGame.Instance.m_UpdatePlace == AppGame.UPDATEPLACE.UP_ROLE_SELECT)
        {
            AppGame.Instance.OnDestroy();
            Hero.MyHero.ClearAll();
            Hero.MyHero.m_isChangeRole = true;
        }
        AppGame.Instance.EnterLoginScene();
    }

    private void OnClickRetry(MessageBox box)
    {
        // Only m_bStarted is reset; Update restarts the current step on the next frame.
        m_bStarted = false;
    }

    private void ShowProgress(float cur, float total)
    {
        // A total of 0 shows an empty bar and blank text rather than dividing by zero; 512000 of
        // 1024000 bytes gives 0.5 and "500.0KB/1000.0KB".
        m_ProgressBar.value = total > 0.0f ? Mathf.Clamp01(cur / total) : 0.0f;
        m_lblProgress.text = total > 0.0f ? string.Format("{0:0.0}KB/{1:0.0}KB", cur / 1024.0f, total / 1024.0f) : string.Empty;
    }

    private static DownLoadStep CurStep()
    {
        // Tries every step from DLS_None up to, but not including, DLS_NULL and returns the first
        // one the manager reports; DLS_None when none match.
        for (DownLoadStep step = DownLoadStep.DLS_None; step < DownLoadStep.DLS_NULL; step++)
        {
            if (DownLoadManager.Instance.IsStep(step))
            {
                return step;
            }
        }
        return DownLoadStep.DLS_None;
    }
}
