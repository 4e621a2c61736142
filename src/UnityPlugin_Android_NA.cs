// The platform sign-in, store and rating services are not here: this stand-in answers as a player
// who is not signed in to them and buys nothing.
public class UnityPlugin_Android_NA
{
    public bool isFBShow = false;
    public bool isEvalShow = false;

    public void DoLogout(bool isQuit)
    {
        Debuger.Log("plugin logout, quit: " + isQuit);
    }

    public void DoSwitchAccount()
    {
        Debuger.Log("plugin switch account");
    }

    public void SwitchAccountOrLogout(string reason)
    {
        Debuger.Log("plugin switch account or logout: " + reason);
    }

    public void DoCreateRole(string roleId, string roleName, uint vip, string roleClass, int roleLevel, uint serverId, string serverName, int money)
    {
        Debuger.Log("plugin create role " + roleId + " " + roleName);
    }

    public void DoPay(string serverId, string roleId, string orderId, ref PayShopDef shopDef, int roleLevel, string roleName, string zoneId, string serverName, int money, string sign)
    {
        Debuger.Log("plugin pay refused, order " + orderId);
    }

    public void DoEvaluate(string serverId, string roleId)
    {
    }

    public void DoFacebookActivity(string serverId, string roleId)
    {
    }

    public void GPGS_ReportScore(long score)
    {
    }

    public void RestartApp()
    {
        Debuger.Log("plugin restart app");
    }
}
