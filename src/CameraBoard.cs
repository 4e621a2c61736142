/*
 * Turns this object to match the main camera's local rotation, updating once every six frames
 * rather than every frame. Both transforms are cached once in Start.
 */
using UnityEngine;

public class CameraBoard : MonoBehaviour 
{
    Transform m_mainTrans;
    Transform m_cameraTrans;
    int m_nFrame;
	// Use this for initialization
	void Start () 
    {
        if (m_mainTrans == null)
        {
            m_mainTrans = transform;
            m_cameraTrans = Camera.main.transform;
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        m_nFrame++;

        if (m_nFrame > 5)
        {
            m_nFrame = 0;
            m_mainTrans.localRotation = m_cameraTrans.localRotation;
        }
	}
}
