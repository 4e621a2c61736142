/*
 * Plays a video full screen when the form opens, and enters the game with the selected character
 * when the video ends or is clicked. OnOpen adds a new player component set to play the video once
 * automatically. On its first frame the texture is switched to the video material and stretched to
 * the video's size, and other audio is paused. OnClose removes the component and resumes audio.
 */
using UnityEngine;
using ZalleVik;

public class CharacterVideoForm : Form
{
    public UITexture m_uiTexture;
    private UIStretch _uiStretch;
    private UIStretch.Style _oldUIStretchStyle;
    private MediaPlayerCtrl m_MediaPlayerCtrl;
	public CharacterVideoForm()
	{
	}

    protected override void Awake()
    {
        base.Awake();
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_CHARACTER_VIDEO;
    }

    protected override void OnReset()
    {
        base.OnReset();
    }
    
    protected override void OnClose()
    {
        m_uiTexture.material = null;
        if (m_MediaPlayerCtrl != null)
        {
            Destroy(m_MediaPlayerCtrl);
        }
        base.OnClose();
		// Audio is resumed only if the audio controller still exists.
		if (SingletonMonoBehaviour<AudioController>.DoesInstanceExist ()) {
			AudioController.UnPauseAll();
		}
    }

    protected override void OnOpen()
    {
        base.OnOpen();

        FormManager.Instance.EnableAudioListener();
        
        m_uiTexture.mainTexture = null;
        // Reuses an existing stretch component or adds one, and records its style before the first
        // frame switches it to FitVideo.
        _uiStretch = m_uiTexture.gameObject.GetComponent<UIStretch>();
        if(_uiStretch == null)
        {
            _uiStretch = m_uiTexture.gameObject.AddComponent<UIStretch>();
        }
        _oldUIStretchStyle = _uiStretch.style;

        // A new component is added on every open; OnClose destroys it.
        m_MediaPlayerCtrl = gameObject.AddComponent<MediaPlayerCtrl>();
        m_MediaPlayerCtrl.m_strFileName = "Video/cg.mp4";
        m_MediaPlayerCtrl.m_shaderYUV = Shader.Find("Unlit/Unlit_Video");
        m_MediaPlayerCtrl.OnVideoFirstFrameReady += OnVideoFirstFrameReady;
        m_MediaPlayerCtrl.OnEnd += OnFinished;
        m_MediaPlayerCtrl.m_bAutoPlay = true;
        m_MediaPlayerCtrl.m_bLoop = false;
    }

    private void OnVideoFirstFrameReady()
    {
        // The comparison makes this setup run once per video material and ignore later callbacks
        // that bring the same material.
        if (m_uiTexture.material != m_MediaPlayerCtrl.m_VideoMaterial)
        {
            m_uiTexture.material = m_MediaPlayerCtrl.m_VideoMaterial;
            m_MediaPlayerCtrl.m_VideoMaterial.mainTexture = m_MediaPlayerCtrl.GetVideoTexture();
            _uiStretch.style = UIStretch.Style.FitVideo;
            _uiStretch.videoSize = new Vector2(m_MediaPlayerCtrl.GetVideoWidth(), m_MediaPlayerCtrl.GetVideoHeight());
            _uiStretch.MustUpdate();
            m_uiTexture.enabled = false;
            m_uiTexture.enabled = true;
			if (SingletonMonoBehaviour<AudioController>.DoesInstanceExist ()) {
				AudioController.PauseAll();
			}
        }
    }

    private void OnFinished()
    {
        // Builds the selected character's full guid from the TYPE_PLAYER high part and its low guid, then
        // enters the game; a click skips the video the same way.
        ulong guid = ObjectDef.MAKE_GUID(ObjectDef.TYPE_PLAYER, Hero.MyHero.selectGUID);
        Hero.MyHero.GameServerSession.m_CharacterHandler.SendSelectCharacter(guid, false);
    }

    private void OnClick()
    {
        OnFinished();
    }
}
