/*
 * Renders a class preview into a UITexture. DrawPlayerModel destroys the previous model and builds
 * a new one for ChangeClassForm.Instance.m_CurPlayerClass, attaching a FashionComponet and an
 * optional effect. It then loads the body, hair and weapon, and their callbacks put the model on
 * EffectLayer and start an idle clip. Close frees the model; the form calls it, and
 * DrawPlayerModel calls it before each redraw.
 */
using UnityEngine;
using ZalleVik;

public class ChangeClassModel :MonoBehaviour
{
    public UITexture m_tex_model = null;

    public GameObject modelEffect;
	[HideInInspector]
	public GameObject go = null;

	private FashionComponet m_FashionComponet;
	

	[HideInInspector]
    public Form baseForm=null;

	private HeroCreateInfo _heroCreateInfo;

	/// <summary>
	/// The attribute-change subscription lasts while the component is enabled and is paired with
	/// the removal in OnDisable.
	/// </summary>
	void OnEnable()
	{
		Hero.MyHero.onAttrDataChanged += myOnAtrDataChanged;
	}

	void OnDisable()
	{
		Hero.MyHero.onAttrDataChanged -= myOnAtrDataChanged;
	}

    public void Open(HeroCreateInfo heroCreateInfo)
    {
        DrawPlayerModel(heroCreateInfo);
    }

	public void Close()
	{
		if (go != null)
		{
			DestroyImmediate(go);
            go = null;
		}
	}

	public void DrawPlayerModel(HeroCreateInfo heroCreateInfo)
	{
        // Close always leaves go null, so the block below runs on every call and the model is
        // rebuilt each time.
        Close(); 
      

        // The texture stays hidden while the model is built and is shown again afterwards.
        NGUITools.SetActive(m_tex_model.gameObject, false); 
        if (go == null)
		{
            this._heroCreateInfo = heroCreateInfo; 

			string modelPath = DataManager.GetPlayerAvatarPath(ChangeClassForm.Instance.m_CurPlayerClass);
			int cameraId = DataManager.GetPlayerCameraIndex(ChangeClassForm.Instance.m_CurPlayerClass);
			go = FormManager.DrawModel(this, m_tex_model, modelPath,null, cameraId);
            GameObject player = go.transform.GetChild(0).gameObject;
			m_FashionComponet = player.AddComponent<FashionComponet>();

			if (modelEffect != null)
			{
				GameObject effectObject = GameObject.Instantiate(modelEffect) as GameObject;
				effectObject.transform.parent = go.transform;
				effectObject.transform.localPosition = new Vector3(0, -0.1f, -0.25f); ;
			}

			PanelWithMouse mouse = m_tex_model.gameObject.GetComponent<PanelWithMouse>();
			if (mouse == null)
			{
				mouse = m_tex_model.gameObject.AddComponent<PanelWithMouse>();
			}
			mouse.target = go.gameObject.transform.GetChild(0);
			
		}
        m_tex_model.gameObject.SetActive(true); 
		if (m_FashionComponet== null)
		{
			return;
		}

        // 加载相应的模型 
		m_FashionComponet.SetBody(heroCreateInfo.body, LoadFinishedBody,false);
		m_FashionComponet.SetHair(heroCreateInfo.hair, LoadFinished);
		m_FashionComponet.SetWeapon(heroCreateInfo.weapon, FashionComponet.weaponpoint, LoadFinished);
    }

	/// <summary>
	/// Plays ui_idle when the body has that clip, and otherwise idle.
	/// </summary>
	private void LoadFinishedBody(GameObject obj)
	{
		if (obj != null)
		{
			NGUITools.SetLayer(obj, LayerMask.NameToLayer("EffectLayer"));
			Animation animation = obj.gameObject.GetComponentInChildren<Animation>();
			if (animation != null && animation.GetClip("ui_idle") != null)
			{
				animation.Play("ui_idle",PlayMode.StopAll);
			}
			else if (animation != null && animation.GetClip("idle") != null)
			{
				animation.Play("idle",PlayMode.StopAll);
			}
		} 
	}

	/// <summary>
	/// Resets every Animation under go to an idle clip, preferring ui_idle, so that parts loaded
	/// later also play it.
	/// </summary>
	private void LoadFinished(GameObject obj)
	{
		
		if (go != null)
		{
			NGUITools.SetLayer(go, LayerMask.NameToLayer("EffectLayer"));
            Animation[] animations = go.GetComponentsInChildren<Animation>();
			for (int i = 0; i < animations.Length; ++i)
			{
                if (animations[i].GetClip("ui_idle") != null)
				{
                    animations[i].Play("ui_idle", PlayMode.StopAll);
				}
				else if (animations[i].GetClip("idle") != null)
				{
                    animations[i].Play("idle",PlayMode.StopAll);
				}
			}
		}
		
	}

    private void myOnAtrDataChanged(uint attrId)
    {
        if (_heroCreateInfo == null)
        {
            return;
        }

		if (m_FashionComponet == null)
        {
            
            return;
            }
    }
}
