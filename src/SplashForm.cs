/*
 * Plays a sequence of full-screen splash textures, fading each one in, holding it and fading it
 * out, then closes and starts resource initialisation. OnOpen switches the UI camera to clear with
 * a solid color and starts LoadPng. It may also choose a channel-specific texture list from the
 * Android activity's config string; otherwise LoadPng chooses the list. LoadPng sets m_loadFinish,
 * which gates the per-frame UpdateSplash. ShowNextSplash advances m_curSplashId and restarts the
 * fade. The form closes when the list runs out or an entry is null, and OnClose restores
 * depth-only clearing.
 */
using ZalleVik;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SplashForm : Form
{
    /// <summary>
    /// Pool that m_TexSplashs is built from. The code indexes entries 0 to 5, so the inspector
    /// array needs at least six slots.
    /// </summary>
    public UITexture[] m_TexSplashsOut = new UITexture[1];
    [HideInInspector]
    public UITexture[] m_TexSplashs;
    public float UpTime = 0.5f;
    public float WaitingTime = 0.5f;
    public float DownTime = 0.5f;
    float m_SplashCount = 1;
    UITexture m_TexSplash;
    int m_curStep;
    float m_curTime;
    int m_curSplashId;
    bool m_loadFinish = false;
    bool m_channelSelected = false;

    Camera oldCamera;
    CameraClearFlags oldCleanFlags;
    //启动动画
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SPLASH;
    }
    //初始化窗体
    protected override void Awake()
    {
        base.Awake();
        Debug.LogError("Application.identifier:" + Application.identifier);
    }
    //打开窗体
    protected override void OnOpen()
    {
 
        // The UI camera is found by name and kept so that OnClose can set its clear flags back to
        // depth-only.
        oldCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        oldCamera.clearFlags = CameraClearFlags.Color;

        DataManager.Instance.LoadLangStr();
        // Starts the async load before the channel selection. Once loading finishes the coroutine
        // sets m_TexSplashs, unless a channel splash was selected.
        StartCoroutine(LoadPng());
        base.OnOpen();
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                string configString = jo.Call<string>("GetConfigString");
                // The fifth '|'-separated field is the package name. With fewer than five fields
                // no channel list is chosen, and LoadPng decides instead. Each matched package
                // plays its own first texture followed by entry 3, and any other package plays
                // entry 3 alone.
                string[] strs = configString.Split('|');
                if (strs.Length > 4)
                {
                    m_channelSelected = true;
                    string packageName = strs[4];
					if (packageName.Contains("rxxj.anzhi"))
                    {   
                        m_TexSplashs = new UITexture[2];
                        m_TexSplashs[0] = m_TexSplashsOut[0];
                        m_TexSplashs[1] = m_TexSplashsOut[3];
                    }
					else if (packageName.Contains("rxxj.mzw"))
                    {
                        m_TexSplashs = new UITexture[2];
                        m_TexSplashs[0] = m_TexSplashsOut[1];
                        m_TexSplashs[1] = m_TexSplashsOut[3];
                    }
					else if (packageName.Contains("rxxj.dl"))
                    {
                        m_TexSplashs = new UITexture[2];
                        m_TexSplashs[0] = m_TexSplashsOut[2];
                        m_TexSplashs[1] = m_TexSplashsOut[3];
                    }
					else if (packageName.Contains("rxxj.ewan"))
					{
						m_TexSplashs = new UITexture[2];
						m_TexSplashs[0] = m_TexSplashsOut[4];
						m_TexSplashs[1] = m_TexSplashsOut[3];
					}
					else if (packageName.Contains("rxxj.sogou"))
					{
						m_TexSplashs = new UITexture[2];
						m_TexSplashs[0] = m_TexSplashsOut[5];
						m_TexSplashs[1] = m_TexSplashsOut[3];
					}
                    else
                    {
                        m_TexSplashs = new UITexture[1];
                        m_TexSplashs[0] = m_TexSplashsOut[3];
                    }

                }
            }
        }
        base.OnOpen();
    }

    /// <summary>
    /// A selected channel splash is kept. Otherwise, if loading splash.png fails, only texture 0 is
    /// shown; if it succeeds, the downloaded image plays first and texture 0 second.
    /// </summary>
    public IEnumerator LoadPng()
    {
        m_SplashCount = 1;
        string filePath = ResourcePath.GetRawFilePath() + "splash.png";
        WWW www = new WWW(filePath);
        yield return www;
        if (m_channelSelected)
        {
            m_loadFinish = true;
            ShowNextSplash();
            yield break;
        }
        if (!string.IsNullOrEmpty(www.error))
        {
            Debuger.Log("load splash error:" + www.error);
            m_TexSplashs = new UITexture[1];
            m_TexSplashs[0] = m_TexSplashsOut[0];
            m_loadFinish = true;
            ShowNextSplash();
            yield break;
        }
        
        if( www == null)
        {
            Debuger.Log("load splash error:www is null");
            m_TexSplashs = new UITexture[1];
            m_TexSplashs[0] = m_TexSplashsOut[0];
            m_loadFinish = true;
            ShowNextSplash();
            yield break;
        }

		m_loadFinish = true;

		m_SplashCount = 2;
        m_TexSplashs = new UITexture[2];
        // Entry 1 receives the downloaded texture and plays first, and entry 0 plays second.
        // Setting m_TexSplash here means ShowNextSplash hides this same texture and then shows it
        // again at alpha 0.
        m_TexSplashs[0] = m_TexSplashsOut[1];
        m_TexSplashs[1] = m_TexSplashsOut[0];
        m_TexSplashs[0].mainTexture = www.texture;
        m_TexSplash = m_TexSplashs[0];

        ShowNextSplash();
    }

    protected override void OnReset()
    {
        base.OnReset();

        m_curStep = 0;
        m_curTime = 0.0f;
        m_curSplashId = 0;
        m_TexSplash = null;

        // Measures the viewport's top-right corner in this form's local space. Doubling it gives
        // the full width and height with the local origin taken as the screen center. For example,
        // a corner at (640, 360) sizes each texture 1280x720.
        Camera cam = FormManager.Instance.GetUiCamera();
        Vector3 vRightTop = cam.ViewportToWorldPoint(new Vector3(1, 1, 0));
        Vector3 vLocalRightTop = transform.worldToLocalMatrix.MultiplyPoint3x4(vRightTop);
        int nWidth = (int)Mathf.Abs(vLocalRightTop.x * 2);
        int nHeight = (int)Mathf.Abs(vLocalRightTop.y * 2);

        // All textures start hidden and sized to the screen, and ShowNextSplash activates them one
        // at a time.
        foreach (UITexture tex in m_TexSplashs)
        {
            if (tex != null)
            {
                NGUITools.SetActive(tex.gameObject, false);
                tex.SetDimensions(nWidth, nHeight);
            }
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        oldCamera.clearFlags = CameraClearFlags.Depth;
        // Applies the debug-log switch that UpdateTouchInput can turn on.
        Debuger.EnableLog = enableDebugLog;
        AppGame.Instance.ResInit();
    }

    /// <summary>
    /// Hides the current texture, shows the next one at alpha 0 and restarts the fade at step 0. A
    /// null entry, or running past the end of the list, closes the form. A null list changes
    /// nothing.
    /// </summary>
    void ShowNextSplash()
    {
        if (m_TexSplashs != null)
        {
            if (m_curSplashId < m_TexSplashs.Length)
            {
                if (m_TexSplash != null)
                    NGUITools.SetActive(m_TexSplash.gameObject, false);

                m_TexSplash = m_TexSplashs[m_curSplashId];

                if (m_TexSplash == null)
                {
                    Form.SafeClose(this);
                    return;
                }

                NGUITools.SetActive(m_TexSplash.gameObject, true);
                m_TexSplash.alpha = 0.0f;

                // m_curSplashId counts the textures already shown. After the last one it equals
                // Length, so the next call closes the form.
                m_curSplashId++;

                m_curStep = 0;
                m_curTime = 0.0f;
            }
            else
            {
                Form.SafeClose(this);
            }
        }
    }

    /// <summary>
    /// Runs every frame once loading has finished. Step 0 fades alpha up over UpTime, step 1 holds
    /// for WaitingTime, and step 2 fades down over DownTime. For example, UpTime 0.5 with 0.1 s
    /// frames gives alphas 0.2, 0.4 and so on, reaching 1 on the fifth frame. Step 3 idles until
    /// ShowNextSplash resets it.
    /// </summary>
    void UpdateSplash()
    {
        if (!m_loadFinish)
            return;
        if (m_curSplashId > m_TexSplashs.Length)
            return;
        switch (m_curStep)
        {
            case 0:
                {
                    if (m_curTime < UpTime)
                    {
                        m_curTime += Time.deltaTime;

                        float alpha = Mathf.Clamp(m_curTime / UpTime, 0, 1);

                        m_TexSplash.alpha = alpha;

                        if (m_curTime >= UpTime)
                        {
                            m_TexSplash.alpha = 1.0f;
                            m_curStep++;
                            m_curTime = 0.0f;
                        }

                    }
                    break;
                }
            case 1:
                {
                    // The hold timer only advances while ResourceManager reports that loading has
                    // finished, so a slow load keeps the splash fully visible.
                    if (m_curTime < WaitingTime && ResourceManager.Instance.IsLoadFinish())
                    {
                        m_curTime += Time.deltaTime;

                        if (m_curTime >= WaitingTime)
                        {
                            m_curStep++;
                            m_curTime = 0.0f;
                        }
                    }

                }
                break;

            case 2:
                {
                    if (m_curTime < DownTime)
                    {
                        m_curTime += Time.deltaTime;

                        float alpha = Mathf.Clamp(1.0f - (m_curTime / DownTime), 0, 1);

                        m_TexSplash.alpha = alpha;

                        if (m_curTime >= DownTime)
                        {
                            m_TexSplash.alpha = 0.0f;
                            m_curStep++;
                            m_curTime = 0.0f;

                            // The step is 3 at this point. ShowNextSplash resets it to 0 for the
                            // next texture, or closes the form.
                            ShowNextSplash();
                        }
                    }
                }
                break;

            default:

                break;
        }
    }

    protected override void Update()
    {
        base.Update();
        UpdateSplash();
    }

    bool enableDebugLog = false;
    bool hasCheck = false;
    /// <summary>
    /// The first single-touch Began turns enableDebugLog on. hasCheck then stays set, so the flag
    /// is only set once. OnClose copies the flag into Debuger.EnableLog.
    /// </summary>
    void UpdateTouchInput()
    {
        if (Input.touchCount <= 0)
        {
            return;
        }
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                Touch touch = Input.GetTouch(0);
                switch (touch.phase)
                {
                    case TouchPhase.Began:

                        if (hasCheck == false)
                        {
                            hasCheck = true;
                            enableDebugLog = true;
                        }
                        break;
                    case TouchPhase.Moved:
                        break;
                    case TouchPhase.Ended:
                        enableDebugLog = false;

                        break;
                }
            }
        }
    }
}
