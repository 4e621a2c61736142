/*
 * Lets the player type bug feedback and send it with the client and device details. Text longer
 * than 400 characters is refused. On a FEEDBACK_SUCC event the form clears the input, closes and
 * shows a notice.
 */
using System;
using UnityEngine;
using ZalleVik;
public class FeedbackView :Form
{
    public UIInput m_inputText;

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (args.Type == MPETypes.FEEDBACK_SUCC)
        {
            // Empties the text box before the form closes.
            m_inputText.value = ""; 
            Form.SafeClose(FormType.FORM_TYPE_FEEDBACK); 
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(94200006), true);
        }
    }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_FEEDBACK;
    }

    //提交
    void OnClickSubmit()
    {
        // Anything over 400 characters shows a warning and returns before SendBugFeedback, so
        // nothing reaches the server.
        if (m_inputText.value.Length>400)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000141), true);
            return;
        }
        // The form closes on the server's reply (FEEDBACK_SUCC above).
        Hero.MyHero.GameServerSession.SendBugFeedback((uint)AppGame.Instance.dllVersion, 0, m_inputText.value, string.Empty, (uint)Application.platform, SystemInfo.deviceUniqueIdentifier);
    }
    //取消
    void OnClickCancel()
    {
        Form.SafeClose(FormType.FORM_TYPE_FEEDBACK); 
    }

    //关闭
    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_FEEDBACK); 
    }
}
