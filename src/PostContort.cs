/*
 * Full-screen pass that draws every camera frame through the Custom/PostContortOld shader, pass 0.
 * Awake finds the shader, disables the component when image effects, render textures or the shader
 * are unsupported (logging either result), and creates a hidden material. Unlike the Glasses
 * effects, it has no pass-through and no bundle to release, and it destroys m_CustomPostTexture on
 * disable.
 */
using UnityEngine;

public class PostContort : MonoBehaviour
{
    public Shader GlassesShader;
    private Material GlassesMaterial;
    public RenderTexture m_CustomPostTexture = null;
    void Awake()
    {
        FindShaders();//初始化Shader
        CheckSupport();//检测是否支持
        CreateMaterials();//初始化材质
    }

    private void FindShaders()
    {
        //创建图像特效Shader
        if (!GlassesShader)
        {
            GlassesShader = ResourceManager.Instance.GetShader("Custom/PostContortOld");
        }
    }

    private void CreateMaterials()
    {
        //创建shader材质
        if (!GlassesMaterial)
        {
            GlassesMaterial = new Material(GlassesShader);
            GlassesMaterial.hideFlags = HideFlags.HideAndDontSave;
        }
    }
    private bool Supported()
    {
        //是否支持纹理和Shader
        return SystemInfo.supportsImageEffects && SystemInfo.supportsRenderTextures && GlassesShader.isSupported;
    }
    private bool CheckSupport()
    {
        if (Supported() == false)
        {
            Debug.Log("PostContort CheckSupport false");
            enabled = false;
            return false;
        }
        Debug.Log("PostContort CheckSupport true");
        return true;
    }
    //并对经过该系列摄影机处理后的画面的颜色进行最终的渲染——RendertoTexture甚至RenderWithShader
    void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
    {
        // Recreates the material if OnDisable destroyed it and the component was enabled again.
        if (!GlassesMaterial)
            CreateMaterials();
        //graphics.blit(source : 原始图(上一步的结果图片)，dest : 目标渲染纹理，material : 材质= null，pass : 使用第几个Pass渲染=-1 （如果使用的是自定义的名字为” TestPass ” 的Pass,则你需要将pass参数=0” power “ >0是速度，<0将会使得图像发生变化
        Graphics.Blit(sourceTexture, destTexture, GlassesMaterial, 0);
    }

    public void OnDisable()
    {
        //进入编辑模式的时候，Disable这个组件时消除材质的Hide（即隐藏保存），否则会出一些奇奇怪的问题
        if (GlassesMaterial)
        {
            DestroyImmediate(GlassesMaterial);
        }
        // Any render texture assigned to this field is destroyed when the component is disabled,
        // so it belongs to this component alone.
        if (m_CustomPostTexture != null)
        {
            DestroyImmediate(m_CustomPostTexture);
        }
    }
}
