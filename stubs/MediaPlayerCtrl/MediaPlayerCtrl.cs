// Stand-in for the MediaPlayerCtrl video-player plug-in. Nothing is decoded: on the first frame
// after Start a clip set to play at once shows one blank frame the size of the screen (the
// "first frame ready" callback), and then, having no more frames, ends (OnEnd) unless it loops.
using System;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public string m_strFileName;
    public Shader m_shaderYUV;
    public Material m_VideoMaterial;
    public bool m_bAutoPlay = true;
    public bool m_bLoop;

    public Action OnVideoFirstFrameReady;
    public Action OnEnd;

    private Texture2D m_VideoTexture;
    private bool m_bPlaying;

    void Start()
    {
        m_bPlaying = m_bAutoPlay;
    }

    void Update()
    {
        if (!m_bPlaying)
            return;
        if (m_VideoTexture == null)
        {
            m_VideoTexture = new Texture2D(Screen.width, Screen.height);
            m_VideoMaterial = new Material(m_shaderYUV);
            if (OnVideoFirstFrameReady != null)
                OnVideoFirstFrameReady();
        }
        if (!m_bLoop)
        {
            m_bPlaying = false;
            if (OnEnd != null)
                OnEnd();
        }
    }

    public Texture2D GetVideoTexture()
    {
        return m_VideoTexture;
    }

    public int GetVideoWidth()
    {
        return m_VideoTexture != null ? m_VideoTexture.width : 0;
    }

    public int GetVideoHeight()
    {
        return m_VideoTexture != null ? m_VideoTexture.height : 0;
    }
}
