/*
 * Shows a realm-finish panel. ShowContent stores a prototype and marks the form dirty, and OnReset
 * fills the title and description, then restarts the typewriter on the description. Update waits
 * until the description label holds the full text, then scales a finish flag down from four times
 * its size. The tween's finish callback reveals a pulsing close tip. A click before that point
 * shows all the text and the tip at once, and a click after it pops forms back to the main view.
 * The hero's controller stays suspended from OnOpen until OnClose.
 */
using UnityEngine;
using ZalleVik;

public class FinishQuestInsForm : Form
{
	public UILabel title;
	public UILabel content;

    public GameObject finishFlag;
    public GameObject closeTip;

	/// <summary>
	/// Set by ShowContent and cleared on every open, so OnReset does nothing until new content
	/// arrives.
	/// </summary>
	RealmPrototype _realmPrototype;


    bool isBeginTimeOn = false;
    bool isCanClose = false;

    int maxCharLength = 0;

    float m_time = 100;
    float m_timeFadeOut = -1;

    float m_totalFadeTime = 0.5f;
	public override FormType GetFormType()
	{
        return FormType.FORM_TYPE_FINISH_QUEST_INS;
	}

	public override bool ReOpen()
	{
		return true;
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnOpen()
	{
		base.OnOpen();

        m_time = 2;
        m_timeFadeOut = -1;
        var panel = gameObject.GetComponent<UIPanel>();
        if (panel != null)
            panel.alpha = 1;
        _realmPrototype = null;
        // Both labels start flat on the y axis and grow to full height over one second.
        title.transform.localScale = new Vector3(1,0,1);
        content.transform.localScale = new Vector3(1,0,1);
        TweenScale.Begin(title.gameObject, 1, Vector3.one);
        TweenScale.Begin(content.gameObject, 1, Vector3.one);
	    // Released again in OnClose, so the hero cannot move while the panel is shown.
	    Hero.MyHero.Controller.Suspend = true;
	}

	protected override void OnClose()
	{
	    Hero.MyHero.Controller.Suspend = false;
		base.OnClose();

	}

	protected override void OnReset()
	{
		base.OnReset();
		if (_realmPrototype == null)
			return;

		// Only a prototype with Id 0 fills the panel; any other Id leaves the labels as they were.
		if (_realmPrototype.Id != 0)
			return;
        isBeginTimeOn = false;
        isCanClose = false;
        finishFlag.SetActive(false);
        closeTip.SetActive(false);
		title.text = _realmPrototype.realmName;
		content.text = _realmPrototype.desc;
        // Update compares the label's text length with this value to detect that the whole
        // description is showing.
        maxCharLength = _realmPrototype.desc.Length;
        if (content.gameObject.gameObject.GetComponent<TypewriterEffect>() != null)
        {
            content.gameObject.gameObject.GetComponent<TypewriterEffect>().OnReset(true);
            
        }
        isBeginTimeOn = true;
    }

	public void ShowContent(RealmPrototype realmPrototype)
	{
		_realmPrototype = realmPrototype;
		Dirty(true);
	}

    protected override void Update()
    {
        base.Update();

        
        if (isBeginTimeOn && content.text.Length == maxCharLength)
        {
            isBeginTimeOn = false;
            finishFlag.SetActive(true);
            finishFlag.transform.localScale = Vector3.one * 4;
            TweenScale a = TweenScale.Begin(finishFlag, 0.3f, Vector3.one);
            a.eventReceiver = gameObject;
            // NGUI calls ShowCloseBtn on this object by name when the flag's scale tween ends.
            a.callWhenFinished = "ShowCloseBtn";           
        }
    }

    public void ShowCloseBtn()
    {
        isCanClose = true;
        closeTip.SetActive(true);
        // Alpha moves to 0.3 over 0.7 seconds, and PingPong makes it pulse back and forth for as
        // long as the tip is shown.
        TweenAlpha a = TweenAlpha.Begin(closeTip, 0.7f, 0.3f);
        a.style = UITweener.Style.PingPong;
    }

	public void OnClickCloseUI()
	{
        if (isCanClose)
        {
            // Cleared first so a second click cannot pop the forms twice.
            isCanClose = false;
            MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);
        }
        else
        {
            if (content.gameObject.gameObject.GetComponent<TypewriterEffect>() != null)
            {
                content.gameObject.gameObject.GetComponent<TypewriterEffect>().ShowAll();

            }
            ShowCloseBtn();
        }
	}
}
