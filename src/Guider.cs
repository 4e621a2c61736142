/*
 * Tutorial guide overlay. Clicks on it are passed to the hero's tutorial component as either a
 * step click or a skip. It shows a short effect before showing gbObj again. When enabled, it
 * places itself above the top form.
 */
using System.Collections;
using UnityEngine;

/**@brief 引导面板*/
public class Guider : ZalleVik.Form
{

	void LoadComplete(Object obj, LoadFinishedProcessor _params)
	{
		// Sets _DiffuseColor to white on every material of every renderer under the loaded object.
		Renderer[] rd = (obj as GameObject).GetComponentsInChildren<Renderer>();
		for (int i = 0; i < rd.Length; i++)
		{
			for (int j = 0; j < rd[i].materials.Length; j++)
			{
				rd[i].materials[j].SetColor("_DiffuseColor", Color.white);
			}
		}
	}

	/// <summary>
	/// Empty override, so none of the base form's Start work runs.
	/// </summary>
	protected override void Start()
	{
	}

	protected override void OnReset()
	{
		base.OnReset();
	}

	public UISprite m_ClickArea;
	public UISprite m_ClickArea1;
	public UILabel m_GuildText;
	public UIPanel bgPanel;
	public GameObject m_vfx;
	public GameObject cameraZoomSfx;
	public GameObject gbObj;
	public bool isNeedUITexture = false;
	public void ShowSfx( bool showsfx)
	{
		if (showsfx&&null!=m_vfx)
		{
			m_vfx.SetActive(true);
			gbObj.SetActive (false);
			// After one second, WaitForShow hides the effect and shows gbObj again.
			StartCoroutine ("WaitForShow");
		}else{
			if(null!=gbObj){
				gbObj.SetActive (true);
			}
			if(null!=m_vfx){
				m_vfx.SetActive (false);
			}
		}

	}

	IEnumerator WaitForShow(){
		yield return new WaitForSeconds(1.0f);
		m_vfx.SetActive(false);
		gbObj.SetActive (true);
	}


	void OnClick()
	{
		Hero.MyHero.Controller.m_TutorialComponent.onTutorialClick();

		if(null!=m_vfx){
			m_vfx.SetActive (false);
		}
	}

	public bool EnableClick
	{
		get
		{
			return GetComponent<BoxCollider> ().enabled;
		}
		set
		{
			GetComponent<BoxCollider>().enabled = value;
		}
	}

    void OnClickClose()
    {
        //跳过引导
        Hero.MyHero.Controller.m_TutorialComponent.OnClicktutorialSkip();

		if(null!=m_vfx){
			m_vfx.SetActive (false);
		}
    }

    public void EnableGuider(bool isActive)
    {    
        if (isActive == true)
        {
            ZalleVik.Form lastForm = ZalleVik.MainUILayer.Instance.TopForm();
            // Depth is one above the top form, or 1 when there is none. For example, a top form at
            // depth 5 gives 6. Disabling resets the depth to 0.
            int finalDepth = (lastForm == null ? 1 : lastForm.Depth + 1);
            gameObject.SetActive(true);
            SetDepth(finalDepth, ZalleVik.MainUILayer.Instance.Layer * 1000);
        }
        else
        {
            gameObject.SetActive(false);
            SetDepth(0, ZalleVik.MainUILayer.Instance.Layer * 1000);
        }
    }
}
