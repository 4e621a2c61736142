/*
 * Shows a level-up panel with a role name and level, plays an effect for three seconds, then hides
 * itself. Awake publishes the instance through the static Instance field for other callers.
 */
using UnityEngine;
using System.Collections;
using ZalleVik;
public class LevelUpForm : Form
{

	public UILabel labelname;
	public UILabel num;
	public static LevelUpForm Instance;
	public GameObject sfx_58502_shengji;
	public GameObject levelUpBg;


	public LevelUpForm()
	{
	}

	public override FormType GetFormType(){
		return FormType.FORM_TYPE_LEVELUP_FORM;
	}

	public override bool IsNeedSetLayer (){
		return false;
	}

	protected override void Awake ()
	{
		base.Awake ();
		Instance = this;
	
	}

	protected override void OnOpen ()
	{
		base.OnOpen ();
		StartCoroutine (ShowSFX());
	}
	public IEnumerator ShowSFX(){
		sfx_58502_shengji.SetActive(true);
		yield return new WaitForSeconds(3f);
		sfx_58502_shengji.SetActive(false);
		this.gameObject.SetActive(false);
		// The evaluate form is pushed only if not yet evaluated, the hero is at least level 3, and
		// the plugin flag allows it.
		if(!GameSetting.Instance.m_isEvaluate && Hero.MyHero.Level >= 3 && AppGame.Instance.m_UnityPlugin.isEvalShow){
			HintUILayer.Instance.PushForm(FormType.FORM_TYPE_EVALUATE);
		}
	}
	public void ShowLevelUpBox(string roleName, uint level){
		labelname.text = roleName;
		num.text = level.ToString ();
		// If the panel is already showing, only the labels change, and the running coroutine still
		// hides it on its original schedule.
		if(!this.gameObject.activeSelf){
			this.gameObject.SetActive(true);
			StartCoroutine (ShowSFX());
		}


	}
}
