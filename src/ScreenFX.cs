/*
 * Keeps a flat four-vertex quad placed in front of its parent, sized from the screen's aspect
 * ratio. Start builds the mesh once with vertices, UVs, triangles and normals. Each Update resets
 * the local position and rotation, recomputes ScaleFactor and moves only the vertices. A new mesh
 * is created when the sharedMesh has gone missing.
 */
using UnityEngine;

public class ScreenFX : MonoBehaviour {

    public float ScaleFactor = 0.0012f;
	private float w, h;
	/// <summary>
	/// The field is static, so every ScreenFX instance shares one mesh, and each instance's Start
	/// replaces it with a new one.
	/// </summary>
	private static Mesh CameraPlaneMesh;
	private MeshFilter mf;
	private MeshRenderer mr;

	void Start () {
		// pre-calc for better performance :)
		CameraPlaneMesh = new Mesh ();
		mf = gameObject.GetComponent<MeshFilter> ();
		mr = gameObject.GetComponent<MeshRenderer> ();
		CreatePlaneMesh ();
	}
	
	void Update () {
        //rotate to on screen space
        transform.localPosition = new Vector3(0, 0, 0.88f);
        // (-1,0,0,1) points the same way as a -90 degree turn about X, which stands the XZ-plane
        // quad up to face local -Z.
        transform.localRotation = new Quaternion(-1.0f, 0.0f, 0.0f , 1.0f);

		UpdatePlaneMesh ();
	}

	/// <summary>
	/// fast mesh creation
	/// </summary>
	void UpdatePlaneMesh () {
		// The half-extents always come out as 0.5 wide and 0.5*h/w high. At 1920x1080, these are
		// 0.5 and 0.28125, ScaleFactor becomes 1.777, and the corners land at x ±0.444 and z
		// ±0.25.
		if (mf.sharedMesh != null) {
			float _width = (float)Screen.width;
			float _height = (float)Screen.height;
			float aspect = _height / _width;
			_width = (1.0f / _width) * 0.5f * Screen.width;
			_height = (1.0f / _height) * 0.5f * Screen.height * aspect;
		
			Vector3[] vertices = new Vector3[4];
			ScaleFactor = _width / _height;

			vertices [0] = new Vector3 (_width * .5f * ScaleFactor, 0, _height * .5f * ScaleFactor);
			vertices [1] = new Vector3 (_width * .5f * ScaleFactor, 0, -_height * .5f * ScaleFactor);
			vertices [2] = new Vector3 (-_width * .5f * ScaleFactor, 0, _height * .5f * ScaleFactor);
			vertices [3] = new Vector3 (-_width * .5f * ScaleFactor, 0, -_height * .5f * ScaleFactor);

			CameraPlaneMesh.vertices = vertices;
			CameraPlaneMesh.RecalculateBounds ();
			CameraPlaneMesh.RecalculateNormals ();
		} else {
			CreatePlaneMesh ();
		}
	}
	
	/// <summary>
	/// creates the plane mesh at very first init
	/// </summary>
	void CreatePlaneMesh () {
		// This uses whatever ScaleFactor holds at that moment, 0.0012 by default on the first
		// Start, so the quad stays tiny until the first Update recomputes it.
		mf.sharedMesh = CameraPlaneMesh;
		
		float _width = (float)Screen.width;
		float _height = (float)Screen.height;
		float aspect = _height / _width;
		_width = (1.0f / _width) * 0.5f * Screen.width;
		_height = (1.0f / _height) * 0.5f * Screen.height * aspect;
		
		Vector3[] vertices = new Vector3[4];
		vertices [0] = new Vector3 (_width * .5f * ScaleFactor, 0, _height * .5f * ScaleFactor);
		vertices [1] = new Vector3 (_width * .5f * ScaleFactor, 0, -_height * .5f * ScaleFactor);
		vertices [2] = new Vector3 (-_width * .5f * ScaleFactor, 0, _height * .5f * ScaleFactor);
		vertices [3] = new Vector3 (-_width * .5f * ScaleFactor, 0, -_height * .5f * ScaleFactor);
		
		Vector2[] uvs = new Vector2[4];
		// Each corner takes the UV of its own sign, so the +x,+z corner maps to (1,1).
		uvs [0] = new Vector2 (1, 1);
		uvs [1] = new Vector2 (1, 0);
		uvs [2] = new Vector2 (0, 1);
		uvs [3] = new Vector2 (0, 0);
		
		int[] triangles = new int[6];
		// The two triangles share the edge from vertex 1 to vertex 2 and together cover the quad.
		triangles [0] = 0;
		triangles [1] = 1;
		triangles [2] = 2;
		triangles [3] = 2;
		triangles [4] = 1;
		triangles [5] = 3;
		
		Vector3[] normals = new Vector3[4];
		normals [0] = Vector3.up;
		normals [1] = Vector3.up;
		normals [2] = Vector3.up;
		normals [3] = Vector3.up;
		
		CameraPlaneMesh.vertices = vertices;
		CameraPlaneMesh.uv = uvs;
		CameraPlaneMesh.triangles = triangles;
		CameraPlaneMesh.normals = normals;
		
		CameraPlaneMesh.RecalculateBounds ();
		CameraPlaneMesh.RecalculateNormals();
	}
}
