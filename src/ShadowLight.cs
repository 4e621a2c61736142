/*
 * Renders chosen character layers from the directional light into a depth texture and publishes it
 * with the light's view-projection matrix as the shader globals _ShaderDepthMap and _LightMatProj.
 * Awake reads the quality setting and builds the layer mask, but nothing is created until
 * LoadSceneFinished assigns IsEanbleShadow. That setter creates or destroys the texture, adds the
 * orthographic camera to the light once, enables or disables it, and flips each controller's own
 * shadow to the opposite state. UpdateDirectionLightCamera is then called with the object to
 * follow, which moves the camera and refreshes the matrix.
 */
using System;
using UnityEngine;

public class ShadowLight : MonoBehaviour
{
    // 深度图
    private RenderTexture m_DepthRenderTexture;

    // 平行光源灯光
    private Light directionLights;

    private bool m_isEnableShadow;

    private Camera m_lightCamera;

    private int m_defaultCullMask;

    Matrix4x4 matProj = Matrix4x4.identity;

    static ShadowLight instance = null;
    public static ShadowLight Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
        // Shadows start on only for quality levels 0 and 1, and LoadSceneFinished applies the
        // value later.
        m_isEnableShadow = GameSetting.Instance.MyPictureQuality <= 1;
        // NameToLayer returns -1 for an unknown layer, and C# masks the shift count to its low
        // five bits, so such a layer adds bit 31 instead of failing.
        m_defaultCullMask = (1 << UnityEngine.LayerMask.NameToLayer("PlayerLayer"))
                          | (1 << UnityEngine.LayerMask.NameToLayer("ChatLayer"))
                          | (1 << UnityEngine.LayerMask.NameToLayer("NpcLayer"))
                          | (1 << UnityEngine.LayerMask.NameToLayer("CreatureLayer"));
    }


    void OnDestroy()
    {
        instance = null;

        if (m_DepthRenderTexture != null)
        {
            UnityEngine.Object.Destroy (m_DepthRenderTexture);
        }  
    }

    /// <summary>
    /// Creates the light camera a single time; the depth texture follows the current shadow setting.
    /// </summary>
    void ConfigShadowLightTexture()
    {
        // Needs a Light on this object; without one, nothing is configured.
        directionLights = this.GetComponent<Light>();

        if (null == directionLights)
            return;

        // The 2048 by 2048 texture with a 16-bit depth buffer is made only while shadows are on
        // and none exists; turning shadows off destroys it, and the global texture is then set to
        // null.
        if (null == m_DepthRenderTexture && IsEanbleShadow)
        {
            m_DepthRenderTexture = new RenderTexture(2048, 2048, 16,(RenderTextureFormat.Default));
            m_DepthRenderTexture.name = "ShadowLight";
            m_DepthRenderTexture.isPowerOfTwo = true;
            m_DepthRenderTexture.hideFlags = HideFlags.DontSave;
            m_DepthRenderTexture.wrapMode = TextureWrapMode.Clamp;
        }
        if (!IsEanbleShadow && m_DepthRenderTexture != null) {
            UnityEngine.Object.Destroy ( m_DepthRenderTexture);
            m_DepthRenderTexture = null;
        }
        // The light's built-in shadows are always switched off; the depth map comes from the
        // camera instead.
        directionLights.shadows = LightShadows.None;
        // The camera is added to the light only once; later calls just point it at the current
        // texture, which is null while shadows are off.
        if (null == m_lightCamera)
            m_lightCamera = CreateCameraDirectionLight(directionLights);
        else
            m_lightCamera.targetTexture = m_DepthRenderTexture;

        Shader.SetGlobalTexture("_ShaderDepthMap", m_DepthRenderTexture);
        Shader.SetGlobalMatrix("_LightMatProj", matProj);
    }

    public void LoadSceneFinished()
    {
        IsEanbleShadow = m_isEnableShadow;
    }

    // 创建 平行光源摄像机
    Camera CreateCameraDirectionLight(Light light)
    {

        Camera lightCamera = light.gameObject.AddComponent<Camera>();
        if(null != lightCamera)
        {
            // A near plane of -1000 and a far plane of 1000 capture casters on both sides of the
            // light. orthographicSize 25 with aspect 1 covers a 50 by 50 unit square, matching the
            // square texture.
            lightCamera.orthographic = true;
            lightCamera.farClipPlane = 1000.0f;
            lightCamera.nearClipPlane = -1000.0f;
			lightCamera.depth = 1.0f;
            lightCamera.orthographicSize = 25.0f;
            lightCamera.aspect = 1;
            lightCamera.cullingMask = m_defaultCullMask;
            lightCamera.clearFlags = CameraClearFlags.SolidColor;
			lightCamera.backgroundColor = Color.white;
            Shader replacementShader = ResourceManager.Instance.GetShader("Custom/DepthPlayerRender");
            // With an empty tag, every rendered object is drawn with the depth shader from
            // GetShader, which is null if the shader bundle lacks it.
            lightCamera.SetReplacementShader(replacementShader, string.Empty);
            lightCamera.targetTexture = m_DepthRenderTexture;
        }
        
        
        return lightCamera;

    }

    public void ResetCullingMask(int value)
    {
        if (null == m_lightCamera)
        {
            return;
        }
        // Intersected with the default mask, so this can only remove layers; passing ~0 restores
        // all four default layers.
        m_lightCamera.cullingMask = value & m_defaultCullMask;
    }

    // 更新平行光源摄像机
    public void UpdateDirectionLightCamera(GameObject go)
    {

        if (null == directionLights)
            return;

        if (!IsEanbleShadow) {
            return;
        }
        if (go == null)
        {
            return;
        }
        // Places the light 5 units behind the target along its own forward direction, so the
        // orthographic view stays centred on the target.
        directionLights.gameObject.transform.position = go.transform.position - directionLights.gameObject.transform.forward * 5.0f;

        Camera cameraDirectionLight = directionLights.gameObject.GetComponent<Camera>();
        // GetGPUProjectionMatrix adapts the projection to the graphics API; multiplied by the
        // world-to-camera matrix, it maps world space to light clip space for the shaders.
        Matrix4x4 matProjection = GL.GetGPUProjectionMatrix(cameraDirectionLight.projectionMatrix, renderIntoTexture: false);
        Matrix4x4 matWorld2Camera = cameraDirectionLight.worldToCameraMatrix;
        matProj = matProjection * matWorld2Camera;
        Shader.SetGlobalMatrix("_LightMatProj", matProj);
    }

    public bool IsEanbleShadow
    {
        set
        {
            m_isEnableShadow = value;


            // ConfigShadowLightTexture runs first so the camera exists before it is enabled. The
            // controllers in m_Dir and the hero then get ShadowVisible(!value), so their own
            // shadow shows only while depth shadows are off.
            ConfigShadowLightTexture();
            if (null != directionLights)
            {
                directionLights.GetComponent<Camera>().enabled = value;
                foreach (var ctrl in AppGame.Instance.m_Dir)
                {
                    LocatableController controller = ctrl.Value.GetComponent<LocatableController>();
                    controller.ShadowVisible(!value);
                }
                if (Hero.MyHero.Controller != null)
                {
                    Hero.MyHero.Controller.ShadowVisible(!value);
                }
                    
            }
            if (value && Hero.MyHero.Controller != null)
            {
                UpdateDirectionLightCamera(Hero.MyHero.Controller.gameObject);
            }
         } 
        get
        {
            return m_isEnableShadow;
        }
    }

    /// <summary>
    /// Ignored while shadows are off.
    /// </summary>
    public void SetCameraSize(float size)
    {
        if (null != directionLights && IsEanbleShadow)
        {
            Camera cameraDirectionLight = directionLights.gameObject.GetComponent<Camera>();
            cameraDirectionLight.orthographicSize = size;
        }
    }
    /// <summary>
    /// Unlike ResetCullingMask, this assigns the mask as given without limiting it to the default
    /// layers.
    /// </summary>
    public int CullingMask
    {
        set
        {
            if (m_lightCamera != null)
            {
                m_lightCamera.cullingMask = value;
            }
        }
    }
}
