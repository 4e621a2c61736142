/*
 * Shows a login queue form: Awake stores it as the static Instance, OnOpen fills in the current
 * server name, ShowPendinNum displays the queue count with a pop-up, and confirming stops the game
 * server session before closing.
 */
using UnityEngine;
using ZalleVik;

public class LoginPendingForm : Form
{
    public static LoginPendingForm Instance
    {
        get
        {
            return mInstance;
        }
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_LOGIN_PENDING;
    }

    protected override  void  Awake()
    {
        base.Awake();
        // Instance returns null until this has run.
        mInstance = this;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        lblServer.text = Hero.MyHero.GlobalServerSession.currentServer.gsName;
    }

    public void ShowPendinNum(uint pendingNum)
    {
        lblNum.text = pendingNum.ToString();
        // The message box pops up on every call, not only the first.
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000393u), true);
    }
    public override bool IsNeedSetLayer()
    {
        return false;
    }

    protected override void OnReset()
    {
     
    }
    private void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_LOGIN_PENDING);
    }

    private void OnClickConfirm()
    {
        // 断开网络连接
        Hero.MyHero.GameServerSession.StopSession();
        //	切换到登陆界面
        OnClickClose();
    }

    public UILabel lblServer;
    public UILabel lblNum;

    private static LoginPendingForm mInstance = null;
}
