/*
 * On wake, applies the stored lightmap scale-offset to this object's MeshRenderer, and the stored
 * lightmap index only when setok is set.
 */
using UnityEngine;

public class LightMapHelper : MonoBehaviour {

	public int lightmapIndex;
	public Vector4 lightmapScaleOffset;
	public bool setok;
	
	void Awake()
	{
		if(setok)
		{
			transform.GetComponent<MeshRenderer>().lightmapIndex = lightmapIndex;
		}
		transform.GetComponent<MeshRenderer>().lightmapScaleOffset = lightmapScaleOffset; 
	}
}
