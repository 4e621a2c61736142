/*
 * Exit confirmation form with a static handle to the live instance, set in Awake and cleared in
 * OnDestroy. Opening fills the grid with six slots. Confirm logs out and quits the app, while the
 * static return handler tears down game state before loading the login scene.
 */
using UnityEngine;
using ZalleVik;

public class ExitForm : TableForm
{
	public static ExitForm mInstance = null;
	
	public UIItemGrid GridAttr;
    public UILabel mLeftButton;

    public ExitForm()
    {
    }

    //实例属性，因为唯一存在，所以实例属性
    public static ExitForm Instance
    {
        get { return mInstance; }
    }

    //Awake
    protected override void Awake()
    {
        base.Awake();
        // Instance stays null until Awake runs and again after OnDestroy.
        mInstance = this;
        return;
    }
    
    //OnDestroy
    public void OnDestroy()
    {
        mInstance = null;
    }

    //获取类型
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_EXIT;
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    //OnOpen
    protected override void OnOpen()
    {
        base.OnOpen();
        GridAttr.RefreshSlots(6);
    }

    public override bool ReOpen()
    {
        return true;
    }

    //OnClose
    protected override void OnClose()
    {
        base.OnClose();
    }

    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_EXIT);
    }

    void OnClickSure()
    {
        // Logout is requested before Quit, while the app is still running.
        AppGame.Instance.m_UnityPlugin.DoLogout(true);
        //离开要做的事....
        UnityEngine.Application.Quit();
    }

    public static void OnClickReturnLoginForm()
    {
        Hero.MyHero.m_isChangeRole = false;
        // The session is stopped and events are cleared before AppGame teardown and the scene
        // change.
        GameSession.Instance.StopSession();
        MPEventManager.Instance.ClearEvent();
        AppGame.Instance.OnDestroy();
        AppGame.Instance.EnterLoginScene();
    }

    void OnClickBackGame()
    {
        OnClickClose();
    }

}
