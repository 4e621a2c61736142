using UnityEngine;

/// <summary>
/// Only writes a log line whenever the object is enabled or disabled.
/// </summary>
public class TestButton : MonoBehaviour {
    public UISprite tex;
	float alpha;
	// Use this for initialization

	void Awake () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnDisable()
	{
		Debug.Log("sdsdfdf");
	}
	void OnEnable()
	{
		Debug.Log("sdsdfdf");
	}
}
