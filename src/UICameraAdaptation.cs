/*
 * Holds a flag, set through EnableCameraAdaptation, that switches camera adaptation on or off.
 */
using UnityEngine;

public class UICameraAdaptation : MonoBehaviour
{
    public bool m_IsEnable = true;

    public void EnableCameraAdaptation(bool enableCamera)
    {
        m_IsEnable = enableCamera;
    }
}
