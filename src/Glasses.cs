/*
 * Full-screen image effect that draws the camera image through the Custom/Glasses shader with a
 * bump texture. Start finds the shader, disables the component if image effects, render textures
 * or the shader are unsupported, and creates a hidden material. InitTexture supplies the texture
 * and the bundle name to release later. While a 2D texture is set, every frame goes through the
 * material; otherwise the image passes through unchanged.
 */
using UnityEngine;
[ExecuteInEditMode]
public class Glasses : MonoBehaviour {
    public Shader GlassesShader;
    Material GlassesMaterial;
    public Texture2D BumpMap = null;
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
            
            GlassesShader = ResourceManager.Instance.GetShader("Custom/Glasses");
        }
    }
    /// <summary>
    /// The cast gives null for a texture that is not a Texture2D, which leaves the effect in
    /// pass-through mode.
    /// </summary>
    public void InitTexture(string textureName, Texture texture)
    {
        _textureName = textureName;
        BumpMap = texture as Texture2D;
            
    }
    void CreateMaterials()
    {
        //创建shader材质
        if (!GlassesMaterial)
        {
            GlassesMaterial = new Material(GlassesShader);
            // HideAndDontSave keeps the material out of the scene and out of saving, so it must be
            // destroyed by hand, as OnDisable does.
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

        //graphics.blit(source : 原始图(上一步的结果图片)，dest : 目标渲染纹理，material : 材质= null，pass : 使用第几个Pass渲染=-1 （如果使用的是自定义的名字为” TestPass ” 的Pass,则你需要将pass参数=0” power “ >0是速度，<0将会使得图像发生变化
        if (BumpMap != null)
        {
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
            // Releases the bundle under the name stored by InitTexture; this runs only when a
            // material exists.
            ResourceManager.Instance.UnLoadObjectBundle(_textureName, true);
            DestroyImmediate(GlassesMaterial);
        }
    }
}
