/*
 * Sets up a camera that renders only objects on PostLayer into a half-resolution render texture.
 * The texture is made available to all shaders as _CustomPostTexture and is destroyed together
 * with the component.
 */
using UnityEngine;

public class PostContortCamera : MonoBehaviour
{
    public Camera m_postContortCamera;
    private RenderTexture m_CustomPostTexture;
    /// <summary>
    /// The render texture is created in Awake by this component, so it is destroyed here.
    /// </summary>
    void OnDestroy()
    {
        if (m_CustomPostTexture != null)
            Destroy(m_CustomPostTexture);
    }

    void Awake()
    {
        m_postContortCamera = this.GetComponent<Camera>();

        // The bit mask selects only the PostLayer layer.
        m_postContortCamera.cullingMask = 1 << LayerMask.NameToLayer("PostLayer");
        m_postContortCamera.depth = 0.0f;
        // This clears the camera's background to a transparent color.
        // This gives us the best control for applying our effect.
        m_postContortCamera.clearFlags = CameraClearFlags.SolidColor;
        m_postContortCamera.backgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);

        // Half the screen size with a 16-bit depth buffer, so 1920x1080 gives 960x540. The size is
        // fixed when Awake runs.
        m_CustomPostTexture = new RenderTexture(Screen.width/2, Screen.height/2, 16);
        m_CustomPostTexture.name = "PostContortCamera";
        m_CustomPostTexture.hideFlags = HideFlags.DontSave;
        m_CustomPostTexture.wrapMode = TextureWrapMode.Clamp;

        m_postContortCamera.targetTexture = m_CustomPostTexture;
        m_postContortCamera.depthTextureMode = DepthTextureMode.None;

        // Shaders read this global name to sample what the camera rendered.
        Shader.SetGlobalTexture("_CustomPostTexture", m_CustomPostTexture);
    }
}
