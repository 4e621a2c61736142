/*
 * Runs every rendered camera image through pass 0 of a material made from the PostContort2 shader.
 * Awake finds the shader, turns the component off if the device cannot run it, then builds the
 * material. OnDisable destroys the material, so OnRenderImage rebuilds it after the component is
 * enabled again.
 */
using UnityEngine;

public class PostContort2 : MonoBehaviour {
	public Shader GlassesShader;
	private Material GlassesMaterial;
	public RenderTexture m_CustomPostTexture;

	void Awake() {
		FindShaders();
		CheckSupport();
		CreateMaterials();
	}
	
	private void FindShaders() {
		// The ResourceManager lookup runs only when no shader was assigned in the inspector.
		if (!GlassesShader)
			GlassesShader = ResourceManager.Instance.GetShader("Custom/PostContort2");
	}
	
	private void CreateMaterials() {
		if (!GlassesMaterial){
			GlassesMaterial = new Material(GlassesShader);
			GlassesMaterial.hideFlags = HideFlags.HideAndDontSave;
		}
	}

	private bool Supported() {
		return  SystemInfo.supportsImageEffects && 
				SystemInfo.supportsRenderTextures && 
				GlassesShader.isSupported;
	}

	private bool CheckSupport() {
		if (!Supported()) {
			Debug.Log("PostContort2 CheckSupport false");
			enabled = false;
			return false;
		}
		
		Debug.Log("PostContort2 CheckSupport true");
		return true;
	}

	void OnRenderImage(RenderTexture sourceTexture,RenderTexture destTexture){
		if (!GlassesMaterial) {
			CreateMaterials();
		}

		// Pass 0 is the only pass this component ever uses.
		Graphics.Blit(sourceTexture, destTexture, GlassesMaterial, 0); 
	}
	
	public void OnDisable() {
		if (GlassesMaterial) 
			DestroyImmediate(GlassesMaterial);

		if(m_CustomPostTexture != null)
			DestroyImmediate(m_CustomPostTexture);
	}
}
