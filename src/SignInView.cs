/*
 * Account registration form that empties its three inputs each time it opens. On submit, it sends
 * the user name, password, account type and channel through the global server session, but only
 * when both fields are filled and the confirmation matches. Otherwise a single message box reports
 * the first check that failed.
 */
using UnityEngine;
using ZalleVik;

public class SignInView : Form {
    public UIInput User;
    public UIInput PassWord;
    public UIInput PassWordConfirm;
    
    public static SignInView instance;
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_REGISTER;
    }
    // Use this for initialization
    void Awake () {
        base.Awake();
        instance = this;
    }

    protected override void OnOpen()
    {
        base.OnOpen();

        User.value = string.Empty;
        PassWord.value = string.Empty;
        PassWordConfirm.value = string.Empty;
    }


    void OnClickGoback()
    {
        MainUILayer.Instance.SwitchForm("Login_Panel");
    }

    void OnClickSignIn()
    {
        // Example: name "a", password "x", confirm "y" fails the match and shows the mismatch
        // message. An empty name is reported before any password problem.
        if(User.value != string.Empty && PassWord.value != string.Empty && PassWordConfirm.value ==PassWord.value)
        {
            Hero.MyHero.GlobalServerSession.SendRegisterAccount(User.value, PassWord.value, (uint)AppStart.Instance.accountType, AppGame.Instance.channelType);
        }
        else 
        { 
            if(User.value == string.Empty)
            {
                MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(40000013u),DataManager.GetCommandName(CommandName.eOK), null);
            }
            else if(PassWord.value == string.Empty || PassWordConfirm.value == string.Empty)
            {
                MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(40000014u),DataManager.GetCommandName(CommandName.eOK), null);
            }
            else if(PassWord.value != PassWordConfirm.value)
            {
                MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(40000015u),DataManager.GetCommandName(CommandName.eOK), null);
            }
        }

    }
   
    /// <summary>
    /// After registering, the player goes straight to server selection instead of back to the login
    /// form.
    /// </summary>
    void OnRegisterSuccessfully()
    {
        MainUILayer.Instance.SwitchForm("ServerSelector");
    }

    public void ClearInput()
    {
        User.value = string.Empty;
        PassWord.value = string.Empty;
        PassWordConfirm.value = string.Empty;
    }
}
