/*
 * Checks that both fields are filled before opening the global session and sending the login.
 * Register opens the same session before switching forms. OnOpen refills the account from the
 * hero's stored username, or an empty string if it is null, and always clears the password.
 */
using UnityEngine;
using ZalleVik;

/// <summary>
/// The login panel ("Login_Panel"): account and password in, login on the global session, or the
/// way to SignInView to register a new account.
/// </summary>
public class LoginForm : Form
{
    public UIInput Account;
    public UIInput PassWord;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_LOGIN;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        Account.value = Hero.MyHero.username ?? string.Empty;
        PassWord.value = string.Empty;
    }

    void OnClickLogin()
    {
        // The account is checked first, so when both fields are empty only the account message is
        // shown.
        if (Account.value == string.Empty)
        {
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(40000013u), DataManager.GetCommandName(CommandName.eOK), null);
            return;
        }
        if (PassWord.value == string.Empty)
        {
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(40000017u), DataManager.GetCommandName(CommandName.eOK), null);
            return;
        }
        // The session is opened first, and then the login is sent on it.
        OpenGlobalSession();
        Hero.MyHero.GlobalServerSession.SendAccountLogin(Account.value, PassWord.value);
    }

    void OnClickRegister()
    {
        OpenGlobalSession();
        MainUILayer.Instance.SwitchForm("SignInView");
    }

    static void OpenGlobalSession()
    {
        // useExternalServer chooses the external address over ServerIp. The port is the same
        // either way.
        string address = ServerIpConfig.useExternalServer ? ServerIpConfig.External_Server_IP : ServerIpConfig.ServerIp;
        Hero.MyHero.GlobalServerSession.OpenSession(address, ServerIpConfig.ServerPort);
    }
}
