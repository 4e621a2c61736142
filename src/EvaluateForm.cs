/*
 * Form that shows an NPC model rendered into a UITexture and offers to rate the game or return.
 * The model is drawn on open when none exists, its texture is kept hidden until LoadComplete has
 * tinted its materials, and it is destroyed on close or destroy so the next open draws it again.
 * Both buttons set the evaluation flag and close the form.
 */
using ZalleVik;
using System;
using UnityEngine;

public class EvaluateForm : TableForm 
{
	public UITexture pModel;
	private GameObject pModelObj = null;

	protected override void Awake()
	{
		base.Awake();
	}
	
	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_EVALUATE;
	}

    private void DrawAvatar(string path)
    {
		if(pModel==null)
		{
			return;
		}
		
		NGUITools.SetActive(pModel.gameObject, false);
		
		if(pModelObj==null)
		{
			pModelObj = FormManager.DrawModel(this, pModel, path, LoadComplete);
			// The model is placed 1000 units up on y as soon as DrawModel returns, before loading
			// completes.
			pModelObj.transform.localPosition = new Vector3(0.0f, 1000.0f, 0.0f);
		}
		pModelObj.SetActive(true);
    }
	
	private void LoadComplete(UnityEngine.Object obj, LoadFinishedProcessor _params)
	{
		Renderer[] renders=((GameObject)obj).GetComponentsInChildren<Renderer>();

		for (int i = 0; i < renders.Length; i++)
		{
			for (int j = 0; j < renders[i].materials.Length; j++)
			{
				// Reading materials gives each renderer its own material instances, so the white
				// diffuse color does not touch shared materials.
				renders[i].materials[j].SetColor("_DiffuseColor", Color.white);
			}
		}
		
		NGUITools.SetActive(pModel.gameObject, true);
	}

	protected override void OnOpen()
	{
		base.OnOpen();
		if(pModelObj==null)
		{
            //没有拿出来的模型直接拿出来
            DrawAvatar("Npc/1065_npc_jingling");
		}		
	}

	protected override void OnClose()
	{
		base.OnClose();
		if(pModelObj!=null)
		{
			GameObject.DestroyImmediate(pModelObj);
			pModelObj=null;
		}
	}

	void OnDestroy()
	{
		if(pModelObj!=null)
		{
			GameObject.DestroyImmediate(pModelObj);
			pModelObj=null;
		}
	}

    protected override void OnReset()
    {
        base.OnReset();
        RefreshCurrencyNum();
    }

	void SetHasRateUs(bool hasRateus)
	{
		if(MainMenu.mInstance!=null)
		{
			GameSetting.Instance.m_isEvaluate = hasRateus;
		}		
	}
	
	void OnClickGO()
	{
		MainMenu.mInstance.OnClickRateUs();
		SetHasRateUs(true);
        Form.SafeClose(FormType.FORM_TYPE_EVALUATE);
	}

	void OnClickReturn()
	{
		SetHasRateUs(true);
        Form.SafeClose(FormType.FORM_TYPE_EVALUATE);
	}
}
