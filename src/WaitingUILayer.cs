/*
 * Manages one waiting box per layer. It is created on the first ShowReconnection, pushed only when
 * a waiting box is not already the topmost shown form, and then given its tips text and close
 * check. The other two methods only retext an existing box and pass a null close delegate.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalleVik;

public class WaitingUILayer : UILayerStack
{
    private static WaitingUILayer mInstance;

    private WaitingBox watingBox;

    private void Awake()
    {
        mInstance = this;
    }

    public static WaitingUILayer Instance
    {
        get { return mInstance; }
    }

    public void ShowReconnection(WaitingBox.IsCanCloseDelegate canClose, string text=null)
    {
        if (watingBox == null)
            watingBox = FormManager.Instance.Create("WaitingBox", gameObject) as WaitingBox;
        
        if(!IsTopmostFormInShowByType(FormType.FORM_TYPE_WAITINGBOX))
            base.PushForm(watingBox);
        watingBox.SetTips(text, canClose);
    }

    public void ShowLoginCharacter()
    {
        if (watingBox != null)
            watingBox.SetTips(DataManager.GetStringLangById(98335279), null);
    }

    public void ShowReconnected()
    {
        if (watingBox != null)
            watingBox.SetTips(DataManager.GetStringLangById(400000650), null);
    }
}
