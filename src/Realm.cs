using UnityEngine;

/// <summary>
/// Component with empty Unity lifecycle methods; attaching it adds no behaviour.
/// </summary>
public class Realm : MonoBehaviour {
	// Use this for initialization
	void Start() {
	}
	
	// Update is called once per frame
	void Update() {
	}
}
