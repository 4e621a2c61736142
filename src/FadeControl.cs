/*
 * Copies the inspector-set FadeSpeed onto this object's LensFlare once, at Start.
 */
using UnityEngine;

public class FadeControl : MonoBehaviour {
	private LensFlare lf;

	public float FadeSpeed  =1;
	// Use this for initialization
	void Start () {
		 lf = transform.gameObject.GetComponent<LensFlare>();
		
		lf.fadeSpeed = FadeSpeed;
	}

}
