/*
 * Shakes this object's transform around a pose saved by SetShake, every frame while intensity is
 * positive and canShake is true.
 */
using UnityEngine;

public class CameraShakeOne : MonoBehaviour
{
	static CameraShakeOne mInstance=null;
    Vector3 originPosition;
    Quaternion originRotation;
	public float		shake_decay;
	public float		shake_oriInten;
	[HideInInspector]	public float		shake_intensity;
	public float		shake_oriDuration;
	[HideInInspector]	public float		shake_duration;
	
	[HideInInspector]public bool	m_canShake=false;	
	public bool canShake
	{
		get{return m_canShake;}
		set{m_canShake=value;}
	}
	
	public bool 	m_needShake=false;	
	public bool needShake
	{
		get{return m_needShake;}
		set{m_needShake=value;}
	}
	
	public static CameraShakeOne Instance
	{
		get{ return mInstance; }
	}
	
	void Update()
	{
		UpdateCameraShake();
	}
	
	void UpdateCameraShake()
	{
		// Intensity drops by shake_decay per frame, not per second: intensity 1 with decay 0.1
		// shakes for about 10 frames. After that, the flags reset.
		if (shake_intensity > 0 && canShake==true)
		{
			transform.position = originPosition + Random.insideUnitSphere * shake_intensity;
			// Each quaternion component gets its own random offset of up to a fifth of the
			// intensity.
			transform.rotation = new Quaternion(
				originRotation.x + Random.Range(-shake_intensity,shake_intensity)*.2f,
				originRotation.y + Random.Range(-shake_intensity,shake_intensity)*.2f,
				originRotation.z + Random.Range(-shake_intensity,shake_intensity)*.2f,
				originRotation.w + Random.Range(-shake_intensity,shake_intensity)*.2f);
				shake_intensity -= shake_decay;
		}
		else
		{
			shake_duration = 0;
			canShake=false;
			needShake=false;
		}
	}
	
	/// <summary>
	/// Does not set canShake; that must also be true for the shake to run.
	/// </summary>
	public void SetShake(float _decay, float _intensity)
	{
		originPosition = transform.position;
		originRotation = transform.rotation;		
		
		shake_decay=_decay;
		shake_intensity = _intensity;
	
	}
}
