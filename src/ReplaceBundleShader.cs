/*
 * Gives every renderer under this object new copies of its materials, with each shader replaced by
 * the ResourceManager shader of the same name. Awake does nothing, so Replace must be called
 * explicitly.
 */
using UnityEngine;

public class ReplaceBundleShader : MonoBehaviour {

	void Awake () 
    {
	    
	}
	
	public void Replace() 
    {
        Renderer[] rens = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < rens.Length; ++i)
        {
            Material[] mats = new Material[rens[i].materials.Length];
            for (int j = 0; j < mats.Length; j++)
            {
                Material sharedMat = rens[i].materials[j];
                Material newMat = new Material(sharedMat);
                
                newMat.shader = ResourceManager.Instance.GetShader(sharedMat.shader.name);

                mats[j] = newMat;
            }

            rens[i].materials = mats;
        }
	}
}
