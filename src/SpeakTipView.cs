/*
 * Speak-tip form that adds only its form type, skips layer setup and closes itself on click.
 */
using ZalleVik;
using UnityEngine;

public class SpeakTipView : Form
{

	protected override void OnOpen()
	{
		base.OnOpen();
	}

	protected override void OnReset()
	{
		base.OnReset();
	}

	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_SPEAK_TIP;
	}

	public override bool IsNeedSetLayer()
	{
		return false;
	}

    public void OnClickClose()
    {
        SafeClose(FormType.FORM_TYPE_SPEAK_TIP);
    }
}
