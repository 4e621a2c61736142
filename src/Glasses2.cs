/*
 * Like Glasses, draws the camera image through a bump texture, here with Custom/GlassesBlend and a
 * blend strength _BlendA that follows a timeline. After InitTexture the strength rises from 0 to 1
 * over 0.5 s, holds for fixTime seconds, then falls back to 0 over another 0.5 s. A fixTime of 0
 * keeps it at 1. The timer advances only when OnRenderImage runs.
 */
using UnityEngine;
[ExecuteInEditMode]
public class Glasses2 : MonoBehaviour {
    public Shader GlassesShader;
    Material GlassesMaterial;
    public Texture2D BumpMap = null;
	private float m_CurTime = 0;
	private float m_fAlpha = 1;
	private float	m_FixTime = 1f;
    private string _textureName;

    // Use this for initialization
    void Start () {
        FindShaders();//初始化Shader
        CheckSupport();//检测是否支持
        CreateMaterials();//初始化材质
    }
    void FindShaders()
    {
        //创建图像特效Shader
        if (!GlassesShader)
        {
            GlassesShader = ResourceManager.Instance.GetShader("Custom/GlassesBlend");
        }
    }
    public void InitTexture(string textureName, Texture texture, float fixTime)
    {
        // Restarts the timeline from zero alpha for the new texture.
        BumpMap = texture as Texture2D;
		m_fAlpha = 0;
		m_FixTime = fixTime;
		m_CurTime = 0;
        _textureName = textureName;
    }
    void CreateMaterials()
    {
        //创建shader材质
        if (!GlassesMaterial)
        {
            GlassesMaterial = new Material(GlassesShader);
            GlassesMaterial.hideFlags = HideFlags.HideAndDontSave;
        }
    }
    bool Supported()
    {
        //是否支持纹理和Shader
        return SystemInfo.supportsImageEffects && SystemInfo.supportsRenderTextures && GlassesShader.isSupported;
    }
    bool CheckSupport()
    {
        if (Supported() == false)
        {
            enabled = false;
            return false;
        }
        return true;
    }
    //并对经过该系列摄影机处理后的画面的颜色进行最终的渲染——RendertoTexture甚至RenderWithShader
    void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
    {
		// Advanced once per rendered frame, including while no texture is set.
		m_CurTime += Time.deltaTime;
		const float VAILDTIME = 0.5f;	
		
		if (m_CurTime < VAILDTIME)
		{
			// Fade-in; for example, curTime 0.2 gives alpha 0.4.
			m_fAlpha = m_CurTime / VAILDTIME;
		}
		else if(m_CurTime <= m_FixTime + VAILDTIME)
		{
			m_fAlpha = 1;
		}
		else if(m_CurTime <= m_FixTime + VAILDTIME + 0.5f)
		{
			// Fade-out; e.g. fixTime 1 and curTime 1.75 give alpha 0.5. Once past fixTime + 1 the
			// next branch holds alpha at 0.
			m_fAlpha = (m_FixTime + VAILDTIME + 0.5f - m_CurTime) / VAILDTIME;

		}
		else if(m_CurTime > m_FixTime + VAILDTIME + 0.5)
		{
			m_fAlpha = 0;
		}

		// A zero fixTime overrides the timeline and keeps full strength for as long as the texture
		// is set.
		if (m_FixTime == 0)
		{
			m_fAlpha = 1;
		}

        //graphics.blit(source : 原始图(上一步的结果图片)，dest : 目标渲染纹理，material : 材质= null，pass : 使用第几个Pass渲染=-1 （如果使用的是自定义的名字为” TestPass ” 的Pass,则你需要将pass参数=0” power “ >0是速度，<0将会使得图像发生变化
        if (BumpMap != null)
        {
			// Alpha is set before the blit so that this frame uses it.
			GlassesMaterial.SetFloat("_BlendA", m_fAlpha);
			GlassesMaterial.SetTexture("_BumpTex", BumpMap);
            Graphics.Blit(sourceTexture, destTexture, GlassesMaterial, 0);

        }
        else
            Graphics.Blit(sourceTexture, destTexture);
    }

    public void OnDisable()
    {
        //进入编辑模式的时候，Disable这个组件时消除材质的Hide（即隐藏保存），否则会出一些奇奇怪的问题
        if (GlassesMaterial)
        {
            ResourceManager.Instance.UnLoadObjectBundle(_textureName, true);
            DestroyImmediate(GlassesMaterial);
        }
    }
}
