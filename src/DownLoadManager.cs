/*
 * Downloads and installs game resource files in numbered steps, each described by one slot of
 * m_versionInfo that holds a client and a server version number and the callbacks to run. DoStep
 * calls a step's funcBegin, which fills that step's queue in m_NeedDownLoadFiles;
 * BeginFinishDefault then drains the queue head first, either through WWW coroutines on the main
 * thread or through one background thread using ranged HTTP requests. Each finished file is
 * written under LOCAL_RES_PATH (archives are extracted), dropped from the queue head, and the next
 * download is started. When the queue is empty, funcAllDownFinished sets the state to Finished.
 * Version lists are "name,md5,size[,step,order]" text files that are parsed into dictionaries
 * keyed by file name; the server list is diffed against the local one to choose which files to
 * fetch. Start must have filled the static paths before any step runs, and the UI getters read the
 * shared step, state and size counters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System;
using System.Text;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
/// <summary>
/// The integer values matter: they index m_versionInfo, Awake creates download queues only for
/// values below DLS_Finished (0 to 4), and ParseVersionFile and CompareVersion compare them with
/// the step number read from version files.
/// </summary>
public enum DownLoadStep
{
    DLS_None         = 0,
    DLS_NewVersion,
    DLS_Initialize,
    DLS_EnterDown,
	DLS_Silence,
    DLS_Finished,
    DLS_NULL,

}

/// <summary>
/// Values held in m_nState. DoStep sets Check, BeginFinishDefault and CompareVersion set Doing,
/// StartResDownLoadCheck sets Pop when files are still queued, and FinishStepDefault or
/// CompareVersion set Finished.
/// </summary>
public enum DownLoadState
{
    DLS_S_None = 0,
    DLS_S_Check,
    DLS_S_Doing,
    DLS_S_Pop,
    DLS_S_Finished,
    DLS_S_NULL,
}

/// <summary>
/// Stored in bDownLoadError by the WWW download coroutine; of these values, that coroutine sets
/// only WWWDownError and MD5CheckError.
/// </summary>
public enum DownLoadErrorType
{
    DLET_NONE = 0,

    // 未知错误
    DLET_Unknown,

    // 版本问题
    DLET_NeedReDownLoad,

    // 下载错误
    DLET_WWWDownError,

    // MD5检验失败
    DLET_MD5CheckError

}



public class VersionInfo
{
    public int nClientVersion;
    public int nServerVersion;
    public HandleDownLoadFunc funcBegin;
    public HandleDownLoadFunc funcSingleDownFinished;
    public HandleDownLoadFunc funcBeginFinished;
    public HandleDownLoadFunc funcAllDownFinished;
    public HandleFinishDownload funcSignleDownFinishedWWW;
    public bool bUseWWW;

    /// <summary>
    /// Strict comparison: server 1 against client -1 needs an update, while equal numbers such as 0
    /// and 0 do not.
    /// </summary>
    public bool IsNeedUpdate()
    {
        if (nServerVersion > nClientVersion)
        {
            return true;
        }
        else
            return false;
    }
}

public class DownLoadManager : MonoBehaviour {

    /// <summary>
    /// Singleton reference set in Awake, so the most recently awakened component is the one
    /// Instance returns.
    /// </summary>
    static DownLoadManager mInstance = null;
    
    /// <summary>
    /// File name appended to the local, raw and server base locations to reach each version list.
    /// </summary>
    static public string VERSION_FILE = "version.txt";

    /// <summary>
    /// Filled in Start from ResourcePath. File names are joined to these and to SERVER_RES_URL by
    /// plain string concatenation, so any separator has to be at the end of the base value already.
    /// </summary>
    public static string LOCAL_RES_URL;
    public static string LOCAL_RES_PATH;
    /// <summary>
    /// Starts empty and is not assigned in this class; the server version list and every
    /// server-side file URL are built from it.
    /// </summary>
    public static string SERVER_RES_URL = string.Empty;

    public static string Local_RAW_URL;
    
    /// <summary>
    /// Stall detection for the WWW coroutine: the time of the last progress change and the progress
    /// value seen at that time.
    /// </summary>
    public  float m_fProgressLastChangeTime = 0.0f;
    public  float m_fProgressDownNum = 0.0f;
    /// <summary>
    /// Set true after a WWW attempt stalls, returns an HTTP error or fails its hash; the MD5 flag
    /// tells a hash failure apart from the other two.
    /// </summary>
    public bool m_bConectionError = false;
    public bool m_bConectionErrorMD5 = false;

    /// <summary>
    /// Yield objects created once and reused: one waits to the end of each frame while polling, the
    /// other is the one-second pause between retries.
    /// </summary>
    YieldInstruction WaitForEnd = new WaitForEndOfFrame();
    YieldInstruction WaitSecond = new WaitForSeconds(1.0f);
   
    
    /// <summary>
    /// Current step. It indexes both m_versionInfo and m_NeedDownLoadFiles, and nearly every
    /// callback reads it to find its own queue.
    /// </summary>
    DownLoadStep m_nStep = DownLoadStep.DLS_NewVersion;
    public DownLoadState m_nState = DownLoadState.DLS_S_None;

    public DownLoadErrorType bDownLoadError = DownLoadErrorType.DLET_NONE;

    /// <summary>
    /// Read by the HTTP worker before each chunk is written. The worker also sets it itself when
    /// Wi-Fi is lost and the user has not allowed downloading over mobile data.
    /// </summary>
    public bool m_bStopSilenceDown = false;
    
    /// <summary>
    /// Length DLS_NULL (6), so every step from DLS_None to DLS_Finished has a slot.
    /// </summary>
    public VersionInfo[] m_versionInfo = new VersionInfo[(int)DownLoadStep.DLS_NULL];
    
    /// <summary>
    /// Parsed version lists keyed by file name; CompareVersion looks up each server entry in the
    /// local one.
    /// </summary>
    Dictionary<string, FileHeadInfo> m_LocalResVersion = null;
    Dictionary<string, FileHeadInfo> m_ServerResVersion = null;

    /// <summary>
    /// Names of the files that CompareVersion routed to the Silence queue; every value stored here
    /// is 0.
    /// </summary>
    public Dictionary<string, int> m_SilenceDownLoad = null;
    
    /// <summary>
    /// One FIFO per step, with the file currently being fetched at index 0 and removed only after
    /// it has been handled. Awake creates keys 0 to 4 only, so indexing this with DLS_Finished
    /// throws, which is why some readers test ContainsKey first.
    /// </summary>
    Dictionary<DownLoadStep, List<FileHeadInfo>> m_NeedDownLoadFiles = null;

    public UILabel m_lblUpdateContent;
    /// <summary>
    /// CurFileExtension holds what GetCurFileName returns: the head file's name without directory
    /// or extension.
    /// </summary>
    public string CurFileName = null;
    public string CurFileExtension = null;
    #region Normal variable

    /// <summary>
    /// m_bNeedRetry is set when the WWW coroutine runs out of attempts; m_bSilenceRunning is true
    /// while the HTTP worker's loop runs; m_bChoiceNetSilence records that the user accepted
    /// downloading without Wi-Fi.
    /// </summary>
    public bool m_bNeedRetry = false;
    public bool m_bSilenceRunning = false;
    public bool m_bChoiceNetSilence = false;

    /// <summary>
    /// When m_bForceDownLoad is true, CompareVersion sends every changed file to the EnterDown
    /// queue and Update stops resuming silent downloads. m_bPopNetSilenceOnce keeps PopNetChoice to
    /// a single dialog per instance.
    /// </summary>
    public bool m_bForceDownLoad = false;
    bool m_bPopNetSilenceOnce = false;

    public string m_strConnectionError = null;

    /// <summary>
    /// The most recent HTTP worker; ResumeSilenceDown checks whether it is alive so that a second
    /// worker is not started while one still runs.
    /// </summary>
    System.Threading.Thread thread;
    /// <summary>
    /// True while a forced-update dialog is shown; Update does nothing for the silent step during
    /// that time.
    /// </summary>
    public bool popForceDown = false;
    /// <summary>
    /// Request of the running WWW attempt. The progress getters read it, and it is null after a
    /// failed attempt.
    /// </summary>
    public WWW _www = null;
    public float m_fProgress = 0.0f;
    /// <summary>
    /// Byte counts: the total is the sum of the queued fileSize values, and the current count grows
    /// as files complete (or, in UnZip, as extracted bytes are written).
    /// </summary>
    public float m_fTotalSizeCount = 0.0f;
    public float m_fCurSizeCount = 0.0f;
    /// <summary>
    /// Entry counters for ReplaceLocalRes, reset to 0 once it finishes.
    /// </summary>
    public int m_nUnZipTotalCount = 0;
    public int m_nUnZipCurNum = 0;
    #endregion

    #region Event Handle

    public static DownLoadManager Instance
    {
        get { return mInstance; }
    }

    /// <summary>
    /// Builds the dictionaries, one empty queue for each step below DLS_Finished, and a VersionInfo
    /// for every step. Slot DLS_None keeps defaults: zero versions and no callbacks.
    /// </summary>
    void Awake()
    {
        mInstance = this;

        m_LocalResVersion = new Dictionary<string, FileHeadInfo>();
        m_ServerResVersion = new Dictionary<string, FileHeadInfo>();
        m_NeedDownLoadFiles = new Dictionary<DownLoadStep, List<FileHeadInfo>>();

        m_SilenceDownLoad = new Dictionary<string, int>();

        for (int i = 0; i < (int)DownLoadStep.DLS_Finished; ++i )
        { 
            List<FileHeadInfo> info = new List<FileHeadInfo>();

            m_NeedDownLoadFiles.Add((DownLoadStep)i, info);
        }

        for (int i = 0; i < (int)DownLoadStep.DLS_NULL; ++i )
        {
            m_versionInfo[i] = new VersionInfo();
            if (i == (int)DownLoadStep.DLS_NewVersion)
            {
                // Client 1 is above server 0, so this step reports no update until
                // SetServerVersion raises the server number. Its begin goes straight to totalling
                // the queue and draining it over HTTP.
                m_versionInfo[i].nClientVersion = 1;
                m_versionInfo[i].nServerVersion = 0;
                m_versionInfo[i].funcAllDownFinished = FinishStepDefault;
                m_versionInfo[i].funcSingleDownFinished = null;
                m_versionInfo[i].funcBegin = DoStepBeginFinished;
                m_versionInfo[i].funcBeginFinished = BeginFinishDefault;
                m_versionInfo[i].funcSignleDownFinishedWWW = null;
                m_versionInfo[i].bUseWWW = false;
                continue;
    }
            
            if (i == (int)DownLoadStep.DLS_Initialize)
            {
                m_versionInfo[i].nServerVersion = 1;
                m_versionInfo[i].nClientVersion = -1;
                m_versionInfo[i].funcAllDownFinished = FinishStepDefault;
                m_versionInfo[i].funcSingleDownFinished = null;
                m_versionInfo[i].funcSignleDownFinishedWWW = StartPackageInitializeSingleFinished;
                m_versionInfo[i].funcBegin = StartPackageInitializeCheck;
                m_versionInfo[i].funcBeginFinished = BeginFinishDefault;
                m_versionInfo[i].bUseWWW = true;
                continue;
            }

            if (i == (int)DownLoadStep.DLS_EnterDown)
            {
                m_versionInfo[i].nServerVersion = 0;
                m_versionInfo[i].nClientVersion = -1;
                m_versionInfo[i].funcAllDownFinished = FinishStepDefault;
                m_versionInfo[i].funcSingleDownFinished = null;
                m_versionInfo[i].funcSignleDownFinishedWWW = StartResDownLoadSingleFinished;
                m_versionInfo[i].funcBegin = StartResDownLoadCheck;
                m_versionInfo[i].funcBeginFinished = BeginFinishDefault;
                m_versionInfo[i].bUseWWW = true;
                continue;
            }

            if (i == (int)DownLoadStep.DLS_Silence)
            {
                // No funcBegin, so DoStep only marks the state Check; ResumeSilenceDown calls
                // funcBeginFinished directly to start the HTTP worker. Each completed file goes
                // through ReplaceLocalVersionFile.
                m_versionInfo[i].nServerVersion = 0;
                m_versionInfo[i].nClientVersion = 0;
                m_versionInfo[i].funcAllDownFinished = FinishStepDefault;
                m_versionInfo[i].funcSingleDownFinished = ReplaceLocalVersionFile;
                m_versionInfo[i].funcSignleDownFinishedWWW = null;
                m_versionInfo[i].funcBegin = null;
                m_versionInfo[i].funcBeginFinished = BeginFinishDefault;
                m_versionInfo[i].bUseWWW = false;
                continue;
            }

            if (i == (int)DownLoadStep.DLS_Finished)
            {
                // Begin totals nothing because this step has no queue, then FinishStepDefault
                // marks the state Finished at once.
                m_versionInfo[i].nClientVersion = 0;
                m_versionInfo[i].nServerVersion = 0;

                m_versionInfo[i].funcAllDownFinished = null;
                m_versionInfo[i].funcSingleDownFinished = null;
                m_versionInfo[i].funcBegin = DoStepBeginFinished;
                m_versionInfo[i].funcBeginFinished = FinishStepDefault;
                m_versionInfo[i].funcSignleDownFinishedWWW = null;
                m_versionInfo[i].bUseWWW = false;
                continue;
            }
        }
    }

    /// <summary>
    /// Resolves the three base locations. Until this runs they are null, and concatenation with
    /// null would yield the bare file name.
    /// </summary>
    void Start()
    {
        LOCAL_RES_URL = ResourcePath.GetLocalUrlPath();
        LOCAL_RES_PATH = ResourcePath.GetLocalPath();
        Local_RAW_URL = ResourcePath.GetRawFilePath();
    }
    #endregion

    #region DownLoadCenter
    /// <summary>
    /// Switching step always resets the state to Check before the begin callback runs. The callback
    /// may finish synchronously (NewVersion) or start coroutines that complete on later frames.
    /// </summary>
    public void DoStep(DownLoadStep step)
    {
        m_nStep = step;
        m_nState = DownLoadState.DLS_S_Check;

        if (m_versionInfo[(int)m_nStep].funcBegin != null)
        {
            m_versionInfo[(int)m_nStep].funcBegin();
        }
    }

    /// <summary>
    /// Recomputes the byte total from the current queue. A step with no queue key, such as
    /// Finished, ends with a total of 0.
    /// </summary>
    public void DoStepBeginFinished()
    {
        m_fCurSizeCount = 0.0f;
        m_fTotalSizeCount = 0.0f;

        if (m_NeedDownLoadFiles.ContainsKey(m_nStep))
        {
            foreach (var file in m_NeedDownLoadFiles[m_nStep])
            {
                m_fTotalSizeCount += file.fileSize;
            }
        }

        if (m_versionInfo[(int)m_nStep].funcBeginFinished != null)
        {
            m_versionInfo[(int)m_nStep].funcBeginFinished();
        }
    }

    public void FinishStepDefault()
    {
        m_nState = DownLoadState.DLS_S_Finished;
    }

    /// <summary>
    /// The WWW path fetches one file and continues through the per-file callback, all on the main
    /// thread; the HTTP path hands the whole queue to a background thread.
    /// </summary>
    public void BeginFinishDefault()
    {
        m_nState = DownLoadState.DLS_S_Doing;

        if (m_versionInfo[(int)m_nStep].bUseWWW == true)
        {
            DownLoadByWWW(m_versionInfo[(int)m_nStep].funcAllDownFinished, m_versionInfo[(int)m_nStep].funcSignleDownFinishedWWW);
        }
        else
        {
            DownLoadByHttp(m_versionInfo[(int)m_nStep].funcAllDownFinished, m_versionInfo[(int)m_nStep].funcSingleDownFinished);
        }
    }

    /// <summary>
    /// Only chooses the step, in the priority order shown, and leaves the state None; nothing
    /// downloads until DoStep is called. With Awake's defaults, NewVersion (1 vs 0) is skipped and
    /// Initialize (server 1 &gt; client -1) is chosen.
    /// </summary>
    public void DoVersionCheck()
    {
        // 2. 版本自动检测更新
        // 3. 完整包离线检测更新
        // 4. 进入游戏后检测更新

        if ( IsShouldUpdate(DownLoadStep.DLS_NewVersion) )
        {
            m_nStep = DownLoadStep.DLS_NewVersion;
            m_nState = DownLoadState.DLS_S_None;
        }
        else if ( IsShouldUpdate(DownLoadStep.DLS_Initialize) )
        {
            m_nStep = DownLoadStep.DLS_Initialize;
            m_nState = DownLoadState.DLS_S_None;
        }
        else if ( IsShouldUpdate(DownLoadStep.DLS_EnterDown) )
        {
            m_nStep = DownLoadStep.DLS_EnterDown;
            m_nState = DownLoadState.DLS_S_None;
        }
        else
        {
            m_nStep = DownLoadStep.DLS_Finished;
            m_nState = DownLoadState.DLS_S_Finished;
        }
    }

    /// <summary>
    /// An empty md5 makes both download paths skip hash checking and treat HTTP errors as
    /// non-retryable. A step without a queue (Finished or later) throws here.
    /// </summary>
    public void AddNeedDownLoadFiles(DownLoadStep step, string fileName, uint fileSize)
    {
        FileHeadInfo newInfo = new FileHeadInfo();
        
        newInfo.fileName = fileName;
        newInfo.fileSize = fileSize;
        newInfo.downStep = (uint)step;
        newInfo.downOrder = 0;
        newInfo.md5 = string.Empty;
        
        m_NeedDownLoadFiles[step].Add(newInfo);
    }

    /// <summary>
    /// Reads the version list bundled at Local_RAW_URL and rebuilds this step's queue from it. If
    /// that list cannot be read, this step is marked Finished and the code moves straight to
    /// EnterDown.
    /// </summary>
    public void StartPackageInitializeCheck()
    {
        m_LocalResVersion.Clear();

        m_fTotalSizeCount = 0.0f;
        m_fCurSizeCount = 0.0f;

        // isNeedRec is false, so an HTTP error is not retried and the callback sees the failed
        // WWW; the else branch below handles that case.
        StartCoroutine(DownLoadByWWW(Local_RAW_URL + VERSION_FILE, false,0, string.Empty, delegate(WWW assetVersion)
        {
            if (string.IsNullOrEmpty(assetVersion.error) == true && assetVersion.text != null)
            {
                ParseVersionFile(assetVersion.text, m_LocalResVersion);

                m_NeedDownLoadFiles[m_nStep].Clear();

                // version.txt goes first in the queue with no hash and size 0, so it is copied
                // before the archives and does not count toward the byte total.
                FileHeadInfo info = new FileHeadInfo();
                info.fileName = "version.txt";
                info.md5 = string.Empty;
                info.fileSize = 0;
                info.downStep = (uint)m_nStep;
                info.downOrder = 0;
                m_NeedDownLoadFiles[m_nStep].Add(info);

                foreach (var it in m_LocalResVersion)
                {
                    // Substring test: every listed entry whose name contains ".zip" anywhere is
                    // queued and its size added to the total.
                    if (it.Value.fileName.Contains(".zip"))
                    {
                        m_fTotalSizeCount += it.Value.fileSize;                        
                        m_NeedDownLoadFiles[m_nStep].Add(it.Value);
                    }
                }

                if (m_versionInfo[(int)m_nStep].funcBeginFinished != null)
                {
                    m_versionInfo[(int)m_nStep].funcBeginFinished();
                }
            }
            else
            {
                m_nState = DownLoadState.DLS_S_Finished;
                DoStep(DownLoadStep.DLS_EnterDown);
            }
        }));
    }

    /// <summary>
    /// Writes the downloaded head file under LOCAL_RES_PATH, extracts it when its URL contains
    /// ".zip" (UnZip also deletes the archive), removes the head and starts the next file. The
    /// chain ends when DownLoadByWWW finds the queue empty and calls FinishStepDefault.
    /// </summary>
    public void StartPackageInitializeSingleFinished(WWW _www)
    {
        string _fromFilePath = LOCAL_RES_PATH + m_NeedDownLoadFiles[m_nStep][0].fileName;

        // Names that resolve outside the local root, such as "../x", are only logged, but they are
        // still removed from the queue below, so the chain goes on.
        if (IsInsideFolder(LOCAL_RES_PATH, _fromFilePath))
        {
            string _fromFileDir = Path.GetDirectoryName(_fromFilePath);
            
            if (!Directory.Exists(_fromFileDir))
            {
                Directory.CreateDirectory(_fromFileDir);
            }

            Debug.Log("write file" + _fromFilePath);

            FileStream fStream = new FileStream(_fromFilePath, FileMode.Create);
            fStream.Write(_www.bytes, 0, _www.size);
            fStream.Flush();
            fStream.Close();

            if(_www.url.Contains(".zip"))
            {
                UnZip(_www.url, _fromFilePath);
            }
        }
        else
        {
            Debug.LogError("path:++++" + _fromFilePath);
        }

        _www.Dispose();
        _www = null;
        // Removing the head must happen before the next call, which always fetches index 0.
        m_NeedDownLoadFiles[m_nStep].RemoveAt(0);

        DownLoadByWWW(m_versionInfo[(int)m_nStep].funcAllDownFinished, m_versionInfo[(int)m_nStep].funcSignleDownFinishedWWW);
    }

    /// <summary>
    /// Skips straight to completion when EnterDown reports no update. Otherwise it clears both
    /// lists and both queues, reads the local list, then the server list, and diffs them. An
    /// unreadable local list leaves m_LocalResVersion empty, so every server entry counts as
    /// changed.
    /// </summary>
    public void StartResDownLoadCheck()
    {
        if (IsShouldUpdate(DownLoadStep.DLS_EnterDown) == false)
        {
            if (m_versionInfo[(int)m_nStep].funcAllDownFinished != null)
            {
                m_versionInfo[(int)m_nStep].funcAllDownFinished();
            }
            return;
        }

        m_LocalResVersion.Clear();
        m_ServerResVersion.Clear();

        m_SilenceDownLoad.Clear();
        m_NeedDownLoadFiles[DownLoadStep.DLS_EnterDown].Clear();
        m_NeedDownLoadFiles[DownLoadStep.DLS_Silence].Clear();
        
        m_fTotalSizeCount = 0.0f;
        m_fCurSizeCount = 0.0f;

        
        try
        {
            StartCoroutine(DownLoadByWWW(LOCAL_RES_URL + VERSION_FILE, false,0, string.Empty, delegate(WWW localVersion)
                {
                    if (string.IsNullOrEmpty(localVersion.error) == true && localVersion.text != null)
                    {
                        ParseVersionFile(localVersion.text, m_LocalResVersion);
                    }

                    // Nested inside the local callback so that the server list is fetched only
                    // after the local one is parsed, and CompareVersion sees both. isNeedRec is
                    // true, so HTTP errors are retried.
                    StartCoroutine(DownLoadByWWW(SERVER_RES_URL + VERSION_FILE, true,0, string.Empty, delegate(WWW serverVersion)        // 请求版本文件
                    {
                        if (string.IsNullOrEmpty(serverVersion.error) == true && serverVersion.text != null)
                        {
                            ParseVersionFile(serverVersion.text, m_ServerResVersion);

                            CompareVersion();
                            serverVersion.Dispose();

                            // CompareVersion may already have set Finished when nothing needs
                            // fetching before entering the game; an empty queue also runs the
                            // step's finish callback.
                            if ( m_NeedDownLoadFiles[m_nStep].Count == 0 && m_versionInfo[(int)m_nStep].funcAllDownFinished != null)
                            {
                                m_versionInfo[(int)m_nStep].funcAllDownFinished();
                            }

                            // Pop leaves the queue in place and only recomputes its byte total;
                            // nothing in this method starts the downloads.
                            if ( m_nState != DownLoadState.DLS_S_Finished)
                            {
                                m_nState = DownLoadState.DLS_S_Pop;

                                m_fCurSizeCount = 0.0f;
                                m_fTotalSizeCount = 0.0f;

                                for (int i = 0; i < m_NeedDownLoadFiles[m_nStep].Count; ++i)
                                {
                                    FileHeadInfo link = m_NeedDownLoadFiles[m_nStep][i];

                                    m_fTotalSizeCount += link.fileSize;
                                }
                            }
                        }
                    }));
                }));
        }
        catch (Exception e)
        {
            throw new Exception("error:" + e.Message);
        }
    }

    /// <summary>
    /// Per-file callback of EnterDown. ReplaceLocalRes stores the file and removes the queue head,
    /// and its callback then starts the next download. A WWW that arrives with an error triggers
    /// nothing, so the queue stays at that file.
    /// </summary>
    public void StartResDownLoadSingleFinished(WWW _www)
    {
        if (string.IsNullOrEmpty(_www.error) == true)
        {
            StartCoroutine(ReplaceLocalRes(m_NeedDownLoadFiles[m_nStep][0].fileName, _www, delegate(WWW ww){
                ww.Dispose();
                DownLoadByWWW(m_versionInfo[(int)m_nStep].funcAllDownFinished, m_versionInfo[(int)m_nStep].funcSignleDownFinishedWWW);
            }));
        }
    }

    public void UpdateContent(string content)
    {
        if (m_lblUpdateContent != null)
        {
            m_lblUpdateContent.text = content;
        }
    }

    /// <summary>
    /// Sends a HEAD request with 5-second timeouts and returns Content-Length. Any exception
    /// returns -1, and the response also reports -1 when the length header is absent; the HTTP
    /// worker treats -1 as a failed attempt. The finally block releases the response and the
    /// request on both paths.
    /// </summary>
    long GetLength(string url)
    { 
        HttpWebRequest req = null;
        HttpWebResponse response = null;
        long Length;
        try
        {
            req = WebRequest.Create(url) as HttpWebRequest;
            req.Timeout = 5000;
            req.ReadWriteTimeout = 5000;
            req.KeepAlive = false;
            req.Method = "HEAD";

            response = req.GetResponse() as HttpWebResponse;
            Length = response.ContentLength;
        }
        catch (Exception e)
        {
            Length = -1;
            Debug.Log("error:" + e.ToString());
        }
        finally
        {
            if (response != null)
                response.Close();
            if (req != null)
                req.Abort();
        }

        return Length;
    }

    // 静默下载 服务 停止 继续 开始
    public void StopSilenceDown()
    {
        // The worker checks this flag at its next chunk, sets its retry count to 0 and leaves the
        // loop. The partial file stays on disk so a later run can resume it.
        m_bStopSilenceDown = true;
    }

    public void ResumeSilenceDown()
    {
        m_bStopSilenceDown = false;

        // A download thread still running goes on with its file list, now that the stop is cleared.
        if (thread != null && thread.IsAlive)
        {
            return;
        }

    	// Only in the silent step does resuming start a new worker, through BeginFinishDefault;
    	// that worker continues each partial file from its current length.
    	if (m_nStep == DownLoadStep.DLS_Silence)
    	{
    		m_versionInfo[(int)m_nStep].funcBeginFinished();
        }
    }

    void Update()
    {
       // Runs every frame. When the silent step finishes, it writes the flag file and moves to
       // Finished.
       if (IsStep(DownLoadStep.DLS_Silence) && IsState(DownLoadState.DLS_S_Finished))  // 静默下载进入完成状态
       {
            OnFinishedDownLoad();
            m_nStep = DownLoadStep.DLS_Finished;
            m_nState = DownLoadState.DLS_S_Finished;
       }
       else if (IsStep(DownLoadStep.DLS_Silence)) // 静默下载中
       {

            // 等待强制更新
           if (m_bForceDownLoad || popForceDown)
           {
                return;
           }

           // A download stopped for lack of Wi-Fi resumes by itself once Wi-Fi is back, unless a
           // forced update is pending.
           if (m_bStopSilenceDown && AppGame.Instance.NetWorkWifi())
           {
               ResumeSilenceDown();
           }
       }
    }

    void AllFinished()
    {
        m_nStep = DownLoadStep.DLS_Finished;
        m_nState = DownLoadState.DLS_S_Finished;
    }
#endregion
    #region Msg callback

    public void PopForceDownLoad(int type = 0)
    {
        // Type 0 and type 1 differ only in the confirm handler (log back in, or open the update
        // form); any other value does nothing. Both stop silent downloading and hide the close
        // button, so confirming is the only way out.
        if (type == 0)
        {
            DownLoadManager.Instance.StopSilenceDown();
            popForceDown = true;

            MessageBox box = MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById((uint)STRING_1_TYPE.STRING_990484), DataManager.GetCommandName(CommandName.eOK), OnClickForceDown);
            NGUITools.SetActive(box.closeButton, false);
        }
        else if (type == 1)
        {
            DownLoadManager.Instance.StopSilenceDown();
            popForceDown = true;

            MessageBox box = MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById((uint)STRING_1_TYPE.STRING_990484), DataManager.GetCommandName(CommandName.eOK), DownPackage);
            NGUITools.SetActive(box.closeButton, false);
        }
    }

    public void PopNetChoice()
    {
        if (m_bPopNetSilenceOnce == true)
        {
            return;
        }

        // Set before the dialog opens, so later calls return early even if the dialog is still
        // showing.
        m_bPopNetSilenceOnce = true;

        //遭遇神秘粑粑，可立即下载完整版本提升游戏体验，是否下载？
        MessageManager.Instance.PopMsgBox
            (DataManager.GetStringLangById((uint)STRING_1_TYPE.STRING_990485), 
            DataManager.GetCommandName(CommandName.eOK), OnClickSilenceDownOk, 
            DataManager.GetCommandName(CommandName.eCancel), OnClickSilenceDownCancel);
    }

    public void OnClickSilenceDownOk(MessageBox messageBox)
    {
        m_bChoiceNetSilence = true;
        ResumeSilenceDown();
    }

    public void OnClickSilenceDownCancel(MessageBox messageBox)
    { 
        m_bChoiceNetSilence = false;
        StopSilenceDown();
    }

    // 进入游戏后强制更新
    public void DownPackage(MessageBox messageBox)
    {
        // Ends both server sessions, asks for a full resource download from role selection, and
        // sets m_bForceDownLoad so the next CompareVersion routes every changed file to EnterDown.
        Hero.MyHero.GlobalServerSession.StopSession();
        Hero.MyHero.GameServerSession.StopSession();

        AppGame.Instance.m_UpdatePlace = AppGame.UPDATEPLACE.UP_ROLE_SELECT;
        AppGame.Instance.m_DownType = CLIENTRESTYPE.ALL;

        ZalleVik.MainUILayer.Instance.PopForm();
        ZalleVik.MainUILayer.Instance.PushForm(ZalleVik.FormType.FORM_TYPE_RES_UPDATE);

        popForceDown = false;
        m_bForceDownLoad = true;
    }

    void OnClickForceDown(MessageBox box)
    {
        // Tears down the game state and returns to the login scene with forced downloading on.
        popForceDown = false;
        AppGame.Instance.OnDestroy();
        Hero.MyHero.ClearAll();
        Hero.MyHero.m_isChangeRole = true;
		AppGame.Instance.EnterLoginScene();
        m_bForceDownLoad = true;
    }

    void OnClickForceCancel(MessageBox box)
    {
        popForceDown = false;

        AppGame.Instance.OnDestroy();
        Hero.MyHero.ClearAll();
        Hero.MyHero.m_isChangeRole = true;
		AppGame.Instance.EnterLoginScene();
        m_bForceDownLoad = true;
    }

    public string GetCurFileName()
    {
        // Returns the head file's name without directory or extension only while a WWW request
        // exists, e.g. "ui/main.zip" gives "main"; otherwise it returns an empty string. The WWW
        // coroutine puts this name in its hash-failure message.
        if (_www != null && m_NeedDownLoadFiles.ContainsKey(m_nStep) && m_NeedDownLoadFiles[m_nStep].Count > 0)
        {
            if (CurFileName == null || CurFileName != m_NeedDownLoadFiles[m_nStep][0].fileName)
            {
                CurFileExtension = Path.GetFileNameWithoutExtension(m_NeedDownLoadFiles[m_nStep][0].fileName);
            }
            return CurFileExtension;
        }
        return string.Empty;
    }
    #endregion
    /// <summary>
    /// 完成了静默下载后的操作
    /// </summary>
    void OnFinishedDownLoad()
    {
        // Rewrites RawFile.flag from the start as two Int32 values written by BinaryWriter
        // (little-endian): a version number, then the download type. The type is also copied into
        // m_ClientResType.
        FileStream writeStream = new FileStream(LOCAL_RES_PATH + "RawFile.flag", FileMode.OpenOrCreate);
        writeStream.SetLength(0);

        // 写文件的版本号用服务器版本号
        BinaryWriter binWriter = new BinaryWriter(writeStream);
        // If silent files are still queued, the old client version of EnterDown is recorded; only
        // a complete silent download records the server version.
        if (HasNeedDownLoadFile(DownLoadStep.DLS_Silence) == true)
        {
            binWriter.Write(GetClientVersion(DownLoadStep.DLS_EnterDown));
        }
        else
        {
            binWriter.Write(GetServerVersion(DownLoadStep.DLS_EnterDown));
        }
        
        AppGame.Instance.m_ClientResType = AppGame.Instance.m_DownType;
        binWriter.Write((int)AppGame.Instance.m_DownType);
        
        binWriter.Flush();
        binWriter.Close();
        writeStream.Close();
    }
    #region DownLoadFile

    /// <summary>
    /// Tries the URL up to five times. Each attempt polls a new WWW every frame. A failed attempt
    /// (stall, HTTP error when isNeedRec is set, or hash mismatch) records the error text, clears
    /// _www and waits a second. Success passes the WWW to finishFun. When isNeedRec is false and no
    /// hash is given, an HTTP error still counts as success and reaches finishFun.
    /// </summary>
    public IEnumerator DownLoadByWWW(string url,bool isNeedRec, int size, string hash, HandleFinishDownload finishFun)
    {
        int nCount = 5;

        while(nCount > 0)
        {
            nCount--;
            m_fProgressLastChangeTime = Time.realtimeSinceStartup;
            m_fProgressDownNum = 0.0f;

            _www = new WWW(url);
            m_bConectionError = false;

            // Stall rule: once progress has stopped changing for more than 3 seconds, the attempt
            // is abandoned if the network is down, and after more than 10 seconds it is abandoned
            // regardless.
            while(!_www.isDone)
            {
                // 下载文件的进度与上次不同 更新上次的状态
                if(_www.progress != m_fProgressDownNum)
                {
                    m_fProgressDownNum = _www.progress;
                    m_fProgressLastChangeTime = Time.realtimeSinceStartup;
                }
                // 如果下载进度和上次相等并且这个状态持续一段时间，表示连接中断
                else if(_www.progress == m_fProgressDownNum && Time.realtimeSinceStartup - m_fProgressLastChangeTime > 3.0f)
                {
                    // 当前是没有网络的状态
                    if(AppGame.Instance.NetWorkOk() == false)
                    {
                        m_bConectionError = true;
                        break;
                    }

                    // IOS运营商 华为(8分进度) 有可能长时间卡住
                    if (Time.realtimeSinceStartup - m_fProgressLastChangeTime > 10.0f)
                    {
                        // 1. 当前判断是 长时间下载量没有变化
                        m_bConectionError = true;
                        break;
                    }
                }
                
                // c# : 等待一帧，，协同程序 下一次继续执行的位置
                yield return WaitForEnd;     
            }
            
            if (m_bConectionError == true)
            {
                Debug.LogWarning("error:Lose connection with CDN server!");
                bDownLoadError = DownLoadErrorType.DLET_WWWDownError;
                // nCount is already decremented, so the message shows the attempts left: 4 after
                // the first failure, 0 after the fifth.
                m_strConnectionError = string.Format(DataManager.GetStringLangById((uint)STRING_1_TYPE.STRING_990487), nCount) + "\n" + DataManager.GetStringLangById((uint)STRING_1_TYPE.STRING_990528);
                
                _www = null;
                yield return WaitSecond;
            }
            else if (string.IsNullOrEmpty(_www.error) == false && isNeedRec == true)
            {
                Debug.Log("error:" + _www.error);
                bDownLoadError = DownLoadErrorType.DLET_WWWDownError;
                m_strConnectionError = string.Format(DataManager.GetStringLangById((uint)STRING_1_TYPE.STRING_990487), nCount) + "\n" + _www.error;

                m_bConectionError = true;
                m_bConectionErrorMD5 = false;

                _www.Dispose();
                _www = null;
                yield return WaitSecond;
            }
            else if (hash != string.Empty)
            {
                // Hashes the whole body and compares the lowercase hex digest to the expected
                // value without regard to case.
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(_www.bytes);

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }

                if (sb.ToString().ToUpper() != hash.ToUpper())
                {
                    bDownLoadError = DownLoadErrorType.DLET_MD5CheckError;
                    m_strConnectionError = string.Format(DataManager.GetStringLangById((uint)STRING_1_TYPE.STRING_990486), GetCurFileName(), nCount);
                    m_bConectionError = true;
                    m_bConectionErrorMD5 = true;
                    
                    _www.Dispose();
                    _www = null;
                    yield return WaitSecond;
                }
                else
                {
                    break;
                }
            }
            else
            {
                break;
            }
        }
        
        // Every attempt failed, because each failure path clears _www; the retry flag is raised
        // and finishFun is never called.
        if (_www == null)
        {
            m_bNeedRetry = true;
            yield break;
        }
        
        // 下载完成后的回调函数
        if(finishFun != null)
        {
            finishFun(_www);
        }
    }

    /// <summary>
    /// Runs the queue on a background thread, so singleFinish and finishDown also run on that
    /// thread. A file is resumed from its current length on disk with a ranged GET. The loop ends
    /// when the queue empties or retries reach 0; a user stop or loss of Wi-Fi sets retries to 0 at
    /// once, and a full file resets them to 5.
    /// </summary>
    public void DownLoadByHttp(HandleDownLoadFunc finishDown, HandleDownLoadFunc singleFinish = null)
    {
        thread = new System.Threading.Thread(() => 
        {
            m_bSilenceRunning = true;

            int nCount = 5;
            int nCountForCheckStop = 0;
            while (m_NeedDownLoadFiles[m_nStep].Count > 0 && nCount > 0)
            {
                string localDir = LOCAL_RES_PATH + m_NeedDownLoadFiles[m_nStep][0].fileName;
                // A name that resolves outside the local root is dropped without being fetched and
                // does not use up a retry.
                if (!IsInsideFolder(LOCAL_RES_PATH, localDir))
                {
                    Debug.LogError("path:++++" + localDir);
                    m_NeedDownLoadFiles[m_nStep].RemoveAt(0);
                    continue;
                }
                string directory = Path.GetDirectoryName(localDir);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // URL 地址
                string url = SERVER_RES_URL + m_NeedDownLoadFiles[m_nStep][0].fileName;

                // ---------本地有版本错误文件 删除

                if (m_LocalResVersion.ContainsKey(m_NeedDownLoadFiles[m_nStep][0].fileName))
                {
                    // A file already listed in the local version list belongs to an old version,
                    // so it is deleted and unlisted; resuming therefore applies only to partial
                    // files that are not in that list.
                    File.Delete(localDir);
                    m_LocalResVersion.Remove(m_NeedDownLoadFiles[m_nStep][0].fileName);
                }
                FileStream fStream = new FileStream(localDir, FileMode.OpenOrCreate, FileAccess.ReadWrite);

                // ---------开始断点续传

                long startPos = fStream.Length;        // 开始位置

                // Example: 4000 bytes on disk and a total of 10000 means a range request starting
                // at byte 4000; 10000 bytes on disk means nothing is requested and progress is 1.
                long totalSize = GetLength(url);           // 总大小

                // The length request failed: one retry is used and the same head is tried again on
                // the next pass.
                if (totalSize == -1)
                {
                    nCount -= 1;
                    m_fProgress = 0.0f;
                }
                else if (startPos < totalSize)
                {
                    fStream.Seek(startPos, SeekOrigin.Begin);   // 文件流定位到文件尾 后续操作从这个位置开始

                    HttpWebResponse httpWebResponse = null;
                    HttpWebRequest httpWebReq = null;
                    Stream resStream = null;
                    try
                    {
                        httpWebReq = WebRequest.Create(url) as HttpWebRequest;
                        httpWebReq.KeepAlive = false;

                        httpWebReq.Timeout = 30000;
                        httpWebReq.ReadWriteTimeout = 30000;

                        httpWebReq.AddRange((int)startPos);
                        httpWebResponse = httpWebReq.GetResponse() as HttpWebResponse;

                        resStream = httpWebResponse.GetResponseStream();

                        byte[] buffer = new byte[3 * 1024];
                        int readLength = resStream.Read(buffer, 0, buffer.Length);
                        while (readLength > 0)
                        {
                            if (m_bStopSilenceDown)
                            {
                                nCount = 0;
                                break;
                            }
                            // Without Wi-Fi, and without the user's consent to mobile data, the
                            // worker stops and sets the stop flag itself, which lets Update resume
                            // once Wi-Fi returns.
                            if (AppGame.Instance.NetWorkWifi() == false && m_bChoiceNetSilence == false)
                            {
                                m_bStopSilenceDown = true;
                                nCount = 0;
                                break;
                            }

                            // 【静默下载】每读若干块休息20毫秒，用来控制下载速度
                            if (m_nStep == DownLoadStep.DLS_Silence && nCountForCheckStop > 10)
                            {
                                // Only the silent step is throttled: after every eleven 3 KB
                                // chunks it sleeps 20 ms.
                                System.Threading.Thread.Sleep(20);
                                nCountForCheckStop = 0;
                            }
                            nCountForCheckStop++;

                            fStream.Write(buffer, 0, readLength);
                            fStream.Flush();        // 刷新缓冲区
                            startPos += readLength;
                            // Progress is bytes on disk divided by the total, e.g. 7000 / 10000 =
                            // 0.7; only an exact 1.0 counts as complete below.
                            m_fProgress = (float)startPos / (float)totalSize;      // 下载的进度
                            readLength = resStream.Read(buffer, 0, buffer.Length);
                        }
                    }
                    catch (Exception e)
                    {
                        // A dropped connection or timeout uses one retry; the bytes already
                        // written stay on disk and the next pass resumes after them.
                        Debug.Log(e.Message);
                        nCount -= 1;
                    }
                    finally
                    {
                        if (resStream != null)
                        {
                            resStream.Close();
                            resStream.Dispose();
                        }
                        if (httpWebResponse != null)
                        {
                            httpWebResponse.Close();
                        }
                        if (httpWebReq != null)
                        {
                            httpWebReq.Abort();
                        }
                    }
                }
                else
                {
                    m_fProgress = 1.0f;
                }

                // Only singleFinish removes the head from the queue; without it the same head is
                // handled again on the next pass.
                if (m_fProgress == 1.0f)
                {
                    nCount = 5;
                    
                    if (m_NeedDownLoadFiles[m_nStep][0].md5 != string.Empty)
                    {
                        fStream.Seek(0, SeekOrigin.Begin);
                        MD5 md5 = new MD5CryptoServiceProvider();
                        byte[] retVal = md5.ComputeHash(fStream);
                        StringBuilder sb = new StringBuilder();
                        for (int i = 0; i < retVal.Length; i++)
                        {
                            sb.Append(retVal[i].ToString("x2"));
                        }
                        Debug.Log("verify hash:" + sb.ToString() + " " + m_NeedDownLoadFiles[m_nStep][0].md5);

                        // On a hash mismatch the file is deleted and the loop ends with the head
                        // still queued, so finishDown is not called.
                        if (sb.ToString().ToUpper() != m_NeedDownLoadFiles[m_nStep][0].md5.ToUpper())
                        {
                            fStream.Close();
                            fStream.Dispose();
                            File.Delete(localDir);
                            break;
                        }
                        Debug.Log("DownLoadByHttp:" + m_NeedDownLoadFiles[m_nStep][0].fileName);
                    }

                    if (singleFinish != null)
                    {
                        singleFinish();
                    }
                }

                fStream.Close();
                fStream.Dispose();
            }

            // Completion is reported only when the queue was fully drained; stopping, running out
            // of retries or a hash mismatch end the thread without any callback.
            if (m_NeedDownLoadFiles[m_nStep].Count == 0)
            {
                if (finishDown != null)
                {
                    finishDown();
                }
            }

            m_bSilenceRunning = false;
        });

        // A background thread does not keep the process alive on exit.
        thread.IsBackground = true;
        thread.Start();      
    }
    /// <summary>
    /// Starts the coroutine for the queue head: Initialize reads from Local_RAW_URL and all other
    /// steps from the server. A non-empty md5 both enables the hash check and makes HTTP errors
    /// retryable.
    /// </summary>
    public void DownLoadByWWW(HandleDownLoadFunc finishDown, HandleFinishDownload singleFinish = null)
    {
        if (m_NeedDownLoadFiles[m_nStep].Count == 0 && finishDown != null)
        {
            finishDown();
            return;
        }

        if (m_nStep == DownLoadStep.DLS_Initialize)
        {
            StartCoroutine(DownLoadByWWW(Local_RAW_URL + m_NeedDownLoadFiles[m_nStep][0].fileName, m_NeedDownLoadFiles[m_nStep][0].md5 != string.Empty,
                (int)m_NeedDownLoadFiles[m_nStep][0].fileSize, m_NeedDownLoadFiles[m_nStep][0].md5, singleFinish));
        }
        else
        {
            StartCoroutine(DownLoadByWWW(SERVER_RES_URL + m_NeedDownLoadFiles[m_nStep][0].fileName, m_NeedDownLoadFiles[m_nStep][0].md5 != string.Empty,
                (int)m_NeedDownLoadFiles[m_nStep][0].fileSize, m_NeedDownLoadFiles[m_nStep][0].md5, singleFinish));
        } 
    }
    #endregion

    #region FilesVersion

    /// <summary>
    /// Each '\n'-separated line with at least three comma fields becomes an entry; shorter lines
    /// are skipped, and a number that fails to parse stays 0. Exactly five fields also supply step
    /// and order; any other count defaults to EnterDown with order 1, e.g. "a.zip,ABC,100" gives
    /// size 100, step 3, order 1. For a repeated name the first entry is kept.
    /// </summary>
    public static void ParseVersionFile(string content, Dictionary<string, FileHeadInfo> dict)
    {
        if (content == null || content.Length == 0)
        {
            return;
        }
                
        string[] files = content.Split(new char[] { '\n' });
        foreach (string itFile in files)
        {
            string[] fields = itFile.Split(new char[] { ',' });
            // 单个文件格式 文件名，md5值，文件长度
            if (fields != null && fields.Length >= 3)
            {
                FileHeadInfo info = new FileHeadInfo();
                info.fileName = fields[0];
                info.md5 = fields[1];
                UInt32.TryParse(fields[2], out info.fileSize);
                
                if (fields.Length == 5)
                {
                    UInt32.TryParse(fields[3], out info.downStep);
                    UInt32.TryParse(fields[4], out info.downOrder);
                }
                else
                {
                    info.downStep = (uint)DownLoadStep.DLS_EnterDown;
                    info.downOrder = 1;
                }					
                
                if (dict.ContainsKey(fields[0]))
                {
                    Debuger.Log("duplicate key:" + fields[0]);
                }
                else {					
                    dict.Add(fields[0], info);                    
                }
            }
        }
    }

    /// <summary>
    /// Both paths are made absolute, and the root gets a trailing separator so that a sibling with
    /// the same prefix fails. Example: base "/data/res" becomes "/data/res/"; "/data/res/../x"
    /// resolves to "/data/x" and is rejected, and "/data/resX/a" is rejected too. An empty base
    /// means the current directory, and the comparison is case-sensitive.
    /// </summary>
    private static bool IsInsideFolder(string baseDir, string path)
    {
        string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
        {
            root += Path.DirectorySeparatorChar;
        }
        string full = Path.GetFullPath(path);
        return full.StartsWith(root, StringComparison.Ordinal);
    }

    /// <summary>
    /// Stores one downloaded file: archives are extracted from memory into LOCAL_RES_PATH, and any
    /// other file is written to its listed path. Afterwards ReplaceLocalVersionFile records it and
    /// removes the queue head, and only then is fun called, which fetches the new head.
    /// </summary>
    IEnumerator ReplaceLocalRes(string urlFilename, WWW w, HandleFinishDownload fun)
    {
        if (urlFilename.Contains(".zip") == true)
        {
            string _localDir = LOCAL_RES_PATH;

            MemoryStream urlData = new MemoryStream(w.bytes);

            // 对数据 解压缩
            ZipFile zipFile = new ZipFile(urlData);
            Debug.Log("zipFile count:" + zipFile.Count);
            m_nUnZipCurNum = 0;
            m_nUnZipTotalCount = (int)zipFile.Count;
            Debug.Log("replace zip:" + urlFilename);
            Debug.Log("urlData:" + urlData.Length);
            Debug.Log("_sumUnzipCount :" + m_nUnZipTotalCount);
            for (int i = 0; i < m_nUnZipTotalCount; ++i)
            {
                ZipEntry file = zipFile[i];
                Debug.Log("unzip file:" + file.Name);

                    m_nUnZipCurNum++;
                    string _absPath = Path.Combine(_localDir, file.Name);
                    // Entries whose path would leave the local root are skipped but still counted
                    // in m_nUnZipCurNum.
                    if (!IsInsideFolder(_localDir, _absPath))
                    {
                        Debug.LogError("path:++++" + _absPath);
                        continue;
                    }
                    string _absDir = Path.GetDirectoryName(_absPath);
                    string _fileName = Path.GetFileName(file.Name);

                    if (!Directory.Exists(_absDir))
                    {
                        Directory.CreateDirectory(_absDir);
                    }

                    Debug.Log("unzip file" + _absPath);

                    // A directory entry has an empty file name, so only its directory is created.
                    if (_fileName != string.Empty)
                    {
                        FileStream outStream = null;
                        try
                        {
                            outStream = new FileStream(_absPath, FileMode.Create, FileAccess.Write);
                        }
                        catch
                        {
                            Debug.LogError("path:++++" + _absPath);
                            continue;
                        }

                        if (outStream == null)
                            continue;

                        int readLength = 2 * 1024;
                        byte[] bytes = new byte[2 * 1024];

                        Stream inputStream = zipFile.GetInputStream(file);
    
                        while (true)
                        {
                            readLength = inputStream.Read(bytes, 0, bytes.Length);	
                            if (readLength > 0)
                            {							
                                outStream.Write(bytes, 0, readLength);
                            }
                            else
                            {
                                break;
                            }
                        }
                        outStream.Flush();
                        outStream.Close();
                        outStream.Dispose();
                    }
                    // A zero-second wait yields one frame per entry, so the UI can show the unzip
                    // counters advancing.
                    yield return new WaitForSeconds(0.0f);
            }
            zipFile.Close();

            urlData.Close();
            urlData.Dispose();
        }
        else
        {
            // 写本地文件 加载最新的资源
            string _fromFilePath = LOCAL_RES_PATH + urlFilename;
            if (IsInsideFolder(LOCAL_RES_PATH, _fromFilePath))
            {
                string _fromFileDir = Path.GetDirectoryName(_fromFilePath);

                if (!Directory.Exists(_fromFileDir))
                {
                    Directory.CreateDirectory(_fromFileDir);
                }

                FileStream fStream = new FileStream(_fromFilePath, FileMode.Create);
                fStream.Write(w.bytes, 0, w.size);
                fStream.Flush();
                fStream.Close();
                fStream.Dispose();
            }
            else
            {
                Debug.LogError("path:++++" + _fromFilePath);
            }
        }


        // 更新本地的元文件
        ReplaceLocalVersionFile();
        m_nUnZipCurNum = 0;
        m_nUnZipTotalCount = 0;

        fun(w);
    }

    /// <summary>
    /// 用服务器下载到的版本配置文件替换旧的本地版本配置文件：
    /// </summary>
    void ReplaceLocalVersionFile()
    {
        // Overwrites the local entry for the queue head and rewrites the whole local version.txt
        // in the five-field format, so the step and order survive the next parse. It then adds the
        // head's size to the completed bytes and removes the head. Any exception is only logged
        // and leaves the head in the queue.
        try
        {
            FileHeadInfo newInfo = m_NeedDownLoadFiles[m_nStep][0];

            m_LocalResVersion[newInfo.fileName] = newInfo;        // 覆盖原始值 

            FileStream fStream = new FileStream(LOCAL_RES_PATH + VERSION_FILE, FileMode.Create);
            StreamWriter w = new StreamWriter(fStream);
            var it = m_LocalResVersion.GetEnumerator();
            while (it.MoveNext())
            {
                w.WriteLine(string.Format("{0},{1},{2},{3},{4}", it.Current.Value.fileName, it.Current.Value.md5, it.Current.Value.fileSize, it.Current.Value.downStep, it.Current.Value.downOrder));
            }
            it.Dispose();
            w.Flush();
            w.Close();
            w.Dispose();
            fStream.Close();

            // 下载计数器增加一个文件大小
            m_fCurSizeCount += m_NeedDownLoadFiles[m_nStep][0].fileSize;

            // 下载完成 移除单个文件，方便文件下载检测
            m_NeedDownLoadFiles[m_nStep].RemoveAt(0);
        }
        
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
    }

    /// <summary>
    /// Extracts an archive already saved on disk into LOCAL_RES_PATH, adding each written byte to
    /// m_fCurSizeCount, and then deletes the archive. Traced with forward slashes: "ui/icons/x.png"
    /// gives directory "ui/icons", so "ui/icons" is created under the root and the file is written
    /// to root + "/ui/icons/x.png".
    /// </summary>
    public void UnZip(string url, string filefull)
    {
        string UnZip_path = LOCAL_RES_PATH;

        ZipInputStream s = new ZipInputStream(File.OpenRead(filefull.Trim()));
        ZipEntry theEntry;
        string _unzip_path = UnZip_path;
        string fileDirectory = " ";
        while ((theEntry = s.GetNextEntry()) != null)
        {
            // Entries that would resolve outside the extraction root are skipped before any
            // directory is created.
            if (!IsInsideFolder(UnZip_path, Path.Combine(UnZip_path, theEntry.Name)))
            {
                Debug.LogError("path:++++" + theEntry.Name);
                continue;
            }

            fileDirectory = Path.GetDirectoryName(theEntry.Name);
            // Keeps only the first path segment with its slash, e.g. "ui/icons" becomes "ui/"; for
            // a single-segment directory such as "ui" the value stays "ui" and matches
            // directoryName below.
            if (fileDirectory.IndexOf("/") >= 0)
            {
                fileDirectory = fileDirectory.Substring(0, fileDirectory.IndexOf("/") + 1);
            }

            string directoryName = Path.GetDirectoryName(theEntry.Name);
            string fileName = Path.GetFileName(theEntry.Name);

            if (directoryName != " ")
            {
                _unzip_path = UnZip_path + "/" + directoryName;
                if (!Directory.Exists(UnZip_path + "/" + directoryName))
                {
                    Directory.CreateDirectory(_unzip_path);
                }
            }
            else if (directoryName == " " && fileName != String.Empty)
            {
                _unzip_path = UnZip_path;
            }
            else if (directoryName != " " && fileName != String.Empty)
            {
                if (directoryName.IndexOf("/") > 0)
                {
                    _unzip_path = UnZip_path + "/" + directoryName;
                }
            }
            if (directoryName == fileDirectory)
            {
                _unzip_path = UnZip_path + "/" + fileDirectory;
            }
            // The final target is checked again, since _unzip_path is rebuilt from the entry's own
            // directory name.
            if (fileName != String.Empty && IsInsideFolder(UnZip_path, _unzip_path + "/" + fileName))
            {
                FileStream streamWriter = File.Create(_unzip_path + "/" + fileName);
                int size = 2048;
                byte[] data = new byte[2048];
                while (true)
                {
                    size = s.Read(data, 0, data.Length);
                    if (size > 0)
                    {
                        streamWriter.Write(data, 0, size);
                        m_fCurSizeCount += size;
                    }
                    else
                    {
                        break;
                    }
                }
                streamWriter.Close();
            }
        }

        s.Close();

        File.Delete(filefull);
    }
    #endregion

    #region VersionCheck

    public bool HasNeedDownLoadFile(DownLoadStep step)
    {
        // Throws for a step without a queue, such as DLS_Finished.
        if (m_NeedDownLoadFiles[step].Count != 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 把当前本地的资源文件依照版本配置文件进行对比  对比本地资源文件与服务器版本配置文件 如果发生变化的，是否需要更新
    /// </summary>
    void CompareVersion()
    {
        // Compares each server entry with the local one by exact md5 text, which is
        // case-sensitive. A match is skipped. A changed or missing file goes to EnterDown if its
        // step is EnterDown or None or the download is forced, and otherwise to Silence. Example:
        // server a.zip with step 3 and a different local md5 goes to EnterDown, while b.zip with
        // step 4 and no local entry goes to Silence. The queues are not cleared here, so the
        // caller clears them first.
        int needCat = 0;

        var it = m_ServerResVersion.GetEnumerator();
        while (it.MoveNext())
        {
            string fileName = it.Current.Key;
            if (m_LocalResVersion.ContainsKey(fileName))
            {
                FileHeadInfo info;
                m_LocalResVersion.TryGetValue(fileName, out info);

                if (it.Current.Value.md5.Equals(info.md5))
                {
                    Debug.Log("fileName exsit in local:" + fileName + "md5:" + info.md5 + "length:" + info.fileSize);
                    continue;
                }
            }
            // 确定当前文件需要进行更新后的操作
            if (it.Current.Value.downStep == (uint)DownLoadStep.DLS_EnterDown ||
                it.Current.Value.downStep == (uint)DownLoadStep.DLS_None ||
                m_bForceDownLoad == true)
            {
                m_NeedDownLoadFiles[DownLoadStep.DLS_EnterDown].Add(it.Current.Value);
                needCat++;
            }
            else
            {
                m_NeedDownLoadFiles[DownLoadStep.DLS_Silence].Add(it.Current.Value);

                m_SilenceDownLoad.Add(it.Current.Key, 0);
            }                      
        }
        it.Dispose();

        // Sorted with FileHeadInfo's own comparison, so the download order within each queue
        // follows that ordering, not the file order.
        m_NeedDownLoadFiles[DownLoadStep.DLS_EnterDown].Sort();
        m_NeedDownLoadFiles[DownLoadStep.DLS_Silence].Sort();

        // Only the EnterDown count decides the state: Finished when nothing has to be fetched
        // before entering the game, even if silent files are queued.
        if (needCat == 0)
        {
            m_nState = DownLoadState.DLS_S_Finished;
        }
		else
		{
			m_nState = DownLoadState.DLS_S_Doing;
		}
    }
    #endregion

    #region VersionInfo

    public void SetClientVersion(DownLoadStep type, int num)
    {
        m_versionInfo[(int)type].nClientVersion = num;
    }

    public int GetClientVersion(DownLoadStep type)
    {
        return m_versionInfo[(int)type].nClientVersion;
    }

    public void SetServerVersion(DownLoadStep type, int num)
    {
        m_versionInfo[(int)type].nServerVersion = num;
    }

    public int GetServerVersion(DownLoadStep type)
    {
        return m_versionInfo[(int)type].nServerVersion;
    }

    /// <summary>
    /// Throws for DLS_NULL or any value outside 0 to 5, because the array has six slots.
    /// </summary>
    public bool IsShouldUpdate(DownLoadStep type)
    {
        return m_versionInfo[(int)type].IsNeedUpdate();
    }

    public bool IsStep(DownLoadStep step)
    {
        return m_nStep == step ? true : false;
    }

    public bool IsState(DownLoadState state)
    {
        return m_nState == state ? true : false;
    }

    public float CurDownFileProgress()
    {
        // Progress of the running WWW request, from 0 to 1; the HTTP worker reports its progress
        // through m_fProgress instead.
        if (_www != null)
        {
            return _www.progress;
        }
        return 0.0f;
    }

    public float CurDownTotalSize()
    {
        // Estimated bytes so far: the head's share plus completed files. Example: a 2000-byte head
        // at progress 0.5 with 10000 completed bytes gives 11000.
        if (_www != null && m_NeedDownLoadFiles.ContainsKey(m_nStep) && m_NeedDownLoadFiles[m_nStep].Count > 0)
        {
            return (_www.progress * m_NeedDownLoadFiles[m_nStep][0].fileSize + m_fCurSizeCount);
        }
        return 0.0f;
    }

    public float CurDownFileTotalSize()
    {
        // Size of the file being fetched, or 0 when no WWW request exists or the queue is empty.
        if (_www != null && m_NeedDownLoadFiles.ContainsKey(m_nStep) && m_NeedDownLoadFiles[m_nStep].Count > 0)
        {
            return (float)m_NeedDownLoadFiles[m_nStep][0].fileSize;
        }
        return 0.0f;
    }
    #endregion
}
