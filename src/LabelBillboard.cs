/*
 * Each frame orients this object to face the main camera's view plane rather than the camera point
 * itself.
 */
using UnityEngine;

public class LabelBillboard : MonoBehaviour {

	
	void Update()
	{
        Rot(((Camera.main as Component).GetComponent<Camera>()).transform);
	}
	
	void Rot(Transform target)
	{
		if (target == null || this == null)
			return;
		
		Plane p = new Plane(target.forward, target.position);	
		float enter;
		
		Vector3 vec = target.position;
		if (p.Raycast(new Ray(transform.position, -target.forward), out enter))
		{
			// Hit point on the camera's plane; with no hit, the camera position is used.
			vec = transform.position - target.forward * enter;
		}
		
		this.transform.LookAt(vec, Vector3.up);
	}	
}
