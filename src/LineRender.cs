/*
 * Component exposing its last awakened instance through a static field and holding a list of
 * colored line passes, which Clear empties.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One colored group of line points.
/// </summary>
public class LinePass
{
	public Color color = Color.red;
	public List<Vector3> m_List = new List<Vector3>();
}

public class LineRender : MonoBehaviour 
{
	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened instance.
	/// </summary>
	public static LineRender Instance = null;
	
	Material lineMaterial;
	
	List<LinePass> passList = new List<LinePass>();
	
	void Awake()
	{
		CreateLineMaterial();
		Instance = this;
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	public void CreateLineMaterial() 
	{
		if (!lineMaterial) 
        {
            
        }
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void Clear()
	{
		passList.Clear();
	}

	public void BeginPass(Color color)
	{
		
	}
	
	public void PushLine(Vector3 beg, Vector3 end)
	{
		
	}
	
	void OnRenderObject() 
	{
		
	}
}
