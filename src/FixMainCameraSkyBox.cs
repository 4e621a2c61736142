/*
 * Keeps the scene's main camera clearing to the skybox. Start looks up the object named "Main
 * Camera" once, and LateUpdate puts Skybox clear flags back every frame if anything else changed
 * them.
 */
using UnityEngine;

public class FixMainCameraSkyBox : MonoBehaviour
{
    public Camera curScenemainCamera;

    void Start()
    {
        try
        {
            GameObject cameraObject = GameObject.Find("Main Camera");
            if (cameraObject != null)
            {
                curScenemainCamera = cameraObject.GetComponent<Camera>();
            }
        }
        catch
        {
        }
    }

    void LateUpdate()
    {
        if (curScenemainCamera != null && curScenemainCamera.clearFlags != CameraClearFlags.Skybox)
        {
            curScenemainCamera.clearFlags = CameraClearFlags.Skybox;
        }
    }
}
