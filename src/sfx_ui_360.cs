using UnityEngine;

public class sfx_ui_360 : MonoBehaviour {
    public int y=0;        
	// Update is called once per frame
	void Update () {
        // y is degrees per second about the local Y axis; a negative value spins the other way.
        this.transform.Rotate(new Vector3(0, y*Time.deltaTime, 0));
	}
}
