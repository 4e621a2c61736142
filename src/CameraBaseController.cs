/*
 * Creates a second camera, postContortCamera, that copies the main camera's field of view and
 * follows its position and rotation, and pairs it with a PostContort component on the main camera.
 * Both are switched on together only at picture quality 0. SetCameraPos and SetCameraRot keep the
 * two cameras aligned.
 */
using UnityEngine;
using ZalleVik;

public class CameraBaseController : MonoBehaviour
{
	public Camera m_postContortCamera;
	public PostContort m_PostContort;
	
	protected virtual void Awake()
	{
		Camera mainCamera = this.GetComponent(typeof(Camera)) as Camera;
		
		GameObject go = new GameObject("postContortCamera");
		m_postContortCamera = go.AddComponent<Camera>();
		// Only the field of view is copied here; position and rotation follow later through
		// SetCameraPos and SetCameraRot.
		m_postContortCamera.fieldOfView = mainCamera.fieldOfView;		

		go.AddComponent<PostContortCamera>();
		m_PostContort = gameObject.AddComponent<PostContort>();
		
		if (GameSetting.Instance.MyPictureQuality == 0)
		{
			EnableConsort(true);
		}
		else
		{
			EnableConsort(false);
        }
        FormManager.Instance.EnableAudioListener();
	}

    public void SetCameraPos(Vector3 pos)
    {
        this.gameObject.transform.position = pos;
        m_postContortCamera.transform.position = pos;
    }

    public void SetCameraRot(Quaternion rot)
    {
        this.gameObject.transform.rotation = rot;
        m_postContortCamera.transform.rotation = rot;
    }
	
	public void EnableConsort(bool enable)
	{
		if(enable)
		{
			m_PostContort.enabled = true;
			m_postContortCamera.gameObject.SetActive(true);
		}
		else
		{
			m_PostContort.enabled = false;
			m_postContortCamera.gameObject.SetActive(false);
		}
	}
}
