/*
 * Per-effect settings that EffectProxy.Play reads: whether the effect loops, and its duration in
 * seconds.
 */
using UnityEngine;

public class EffectInstance : MonoBehaviour {

	public bool		m_bLoop = false;
	public float	m_fDuration	= 1.5f;
}
