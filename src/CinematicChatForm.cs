/*
 * Shows cinematic dialogue lines in a left or right speaker slot and hides the dialogue panel
 * after a delay. CinematicActorDialog looks up the text by id, shows the panel with both slots
 * cleared and hidden, fills the chosen side, then starts a hide timer. A new line cancels any
 * pending timer, so only the latest one runs. mInstance holds the most recently awakened form.
 */
using System.Collections;

using UnityEngine;

using ZalleVik;

public class CinematicChatForm : Form
{
	public static CinematicChatForm mInstance;
	public UILabel leftName;
	public UILabel rightName;

	public UILabel leftDailog;
	public UILabel rightDailog;

	public GameObject 	bottom;
	public TypewriterEffect leftWriteEffect = null;
	public TypewriterEffect rightWriteEffect = null;

	public delegate void OnSkipCallBack();
#region ==============================vars
	[HideInInspector]
	public OnSkipCallBack 		_SkipCallBack;
	private Coroutine			_CloseCoroutine;
#endregion ==========================vars
#region ==============================base
	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_CINEMATIC;
	}

	protected override void Awake ()
    {
		base.Awake();

		mInstance = this;
	}

	protected override void OnOpen()
	{
		base.OnOpen();

		// Reopening hides the panel and empties both dialogue labels so no earlier text is left
		// showing.
		CloseDailog();
		leftDailog.text = string.Empty;
		rightDailog.text = string.Empty;
	}

	#endregion ==========================base

	#region ==============================Init
	void CloseDailog()
	{
		if (null != bottom)
		{
			bottom.SetActive(false);
		}
	}

	void OpenDailog()
	{
		// Labels are cleared and hidden only when bottom is assigned; without it, earlier text and
		// visibility stay as they were.
		if (null != bottom)
		{
			bottom.SetActive(true);
			leftDailog.text = string.Empty;
			rightDailog.text = string.Empty;

			NGUITools.SetActive(rightName.gameObject, false);
			NGUITools.SetActive(leftDailog.gameObject, false);
			NGUITools.SetActive(rightDailog.gameObject, false);
			NGUITools.SetActive(leftName.gameObject, false);
		}
	}

	#endregion ==================================base

	#region ==============================functional
	public void CinematicActorDialog(string actorName, uint strid, int side, int showTime = 2)
	{
		string szAction = DataManager.GetStringLangById(strid);

		OpenDailog();

		if (null != leftWriteEffect)
		{
			leftWriteEffect.OnReset(false);
		}

		if (null != rightWriteEffect)
		{
			rightWriteEffect.OnReset(false);
		}

		// Side 0 selects the left slot; any other value, such as 1 or -1, selects the right.
		if (0 == side)
		{
			NGUITools.SetActive(leftDailog.gameObject, true);
			NGUITools.SetActive(leftName.gameObject, true);

			leftDailog.text = szAction;
			leftName.text = actorName;
		}
		else
		{
			NGUITools.SetActive(rightDailog.gameObject, true);
			NGUITools.SetActive(rightName.gameObject, true);

			rightDailog.text = szAction;
			rightName.text = actorName;
		}

		// With showTime 2 and a second line at 1.5s, stopping the old timer keeps the second line
		// up for its full 2s.
		if (null != _CloseCoroutine)
		{
			StopCoroutine(_CloseCoroutine);
		}
		_CloseCoroutine = StartCoroutine(WaitCloseDailog(showTime));
	}

	IEnumerator WaitCloseDailog(int waitTime)
	{
		yield return new WaitForSeconds(waitTime * 1f);
		CloseDailog();
	}
	#endregion ========================functional

	#region ==============================Slot
	void OnClickNext()
	{
		if (null != leftWriteEffect)
		{ 
			leftWriteEffect.ShowAll();
		}

		if (null != rightWriteEffect)
		{
			rightWriteEffect.ShowAll();
		}
	}

	void OnClickSkip()
	{
		if (_SkipCallBack != null)
		{ 
			// The skip callback runs before SafeClose.
			_SkipCallBack();
		}

		SafeClose();
	}
	
	#endregion ==========================Slot
}
