/*
 * Shows which game server the player will enter and opens the game session for it. OnOpen picks a
 * current server on the shared Hero.MyHero.GlobalServerSession: it keeps one already set, or takes
 * the first recommended server not in maintenance, or shows the first login-list entry. When none
 * can be chosen it opens the ServerSelector form. EnterServer copies the chosen server's ids and
 * name into the GameServerSession and opens it. The back and account buttons stop both sessions
 * and return to Login_Panel.
 */
using UnityEngine;
using ZalleVik;

public class ServerLoginForm : Form
{
    public UILabel loginServerName;
    public UISprite spr_server_status;
    public UISprite spr_server_bg;

    /// <summary>
    /// Set in Awake, so Instance stays null until a form of this type has woken, and the last one
    /// to wake replaces it.
    /// </summary>
    private static ServerLoginForm mInstance;
    public static ServerLoginForm Instance
    {
        get { return mInstance; }
    }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_CURRENT_SERVER; 
    }

    protected override void Awake()
    {
        base.Awake ();
        mInstance = this;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
       
        // An empty login list skips this branch and falls through to the checks below.
        if (ServerDataCache.Instance._serverListConfig.loginServerItem.Count > 0 &&
            ServerDataCache.Instance._serverListConfig.loginServerItem[0].gsLogicId == 0)
        { //服务器为空，没有推荐服务器
            if (Hero.MyHero.GlobalServerSession.currentServer != null)
            {
                // A stored server with logic id 0 cannot be used, so the player is sent to pick
                // one, and the early return also skips the settings save.
                if (Hero.MyHero.GlobalServerSession.currentServer.gsLogicId == 0)
                {
                    OnClickSelectServer();
                    return;
                }
				else
				{
                	loginServerName.text = Hero.MyHero.GlobalServerSession.currentServer.gsName;
				}
            }
            else
            {
				// Takes the first recommended entry not in maintenance. For example, with statuses
				// [maintenance, open, open], index 1 is chosen and the loop stops.
				for (int i = 0; i < ServerDataCache.Instance._serverListConfig._recommand.Count; i++)
				{
					if (((ServerItem)ServerDataCache.Instance._serverListConfig._recommand[i]).gsStatus != (int)GameServerRegister.ServerStatusType.eServerStat_Mainten)
					{
						Hero.MyHero.GlobalServerSession.currentServer = (ServerItem)ServerDataCache.Instance._serverListConfig._recommand[i];
						loginServerName.text = Hero.MyHero.GlobalServerSession.currentServer.gsName;
						break;
					}
				}

                // Still null here when every recommended server was in maintenance or the list was
                // empty.
                if (Hero.MyHero.GlobalServerSession.currentServer == null)
                {
                    OnClickSelectServer();
                    return;
                }
            }
        } 
        else if (Hero.MyHero.GlobalServerSession.currentServer != null)
        {
            loginServerName.text = Hero.MyHero.GlobalServerSession.currentServer.gsName;
      
        }
       
        else
        {
            // With no login entries there is nothing to show, and returning here also skips the
            // save.
            if( ServerDataCache.Instance._serverListConfig.loginServerItem.Count == 0)
            {
                return;
            }
           
            // Element 0 of the returned pair is used as the status sprite and element 1 as the
            // background sprite.
            string[] array = UIServerItemSlot.GetServerConfigText((GameServerRegister.ServerStatusType)ServerDataCache.Instance._serverListConfig.loginServerItem[0].gsStatus);
            spr_server_status.spriteName = array[0];
            spr_server_bg.spriteName = array[1];

            if (ServerDataCache.Instance._serverListConfig.loginServerItem.Count > 0)
            {
                loginServerName.text = ServerDataCache.Instance._serverListConfig.loginServerItem[0].gsName;
            }
        }

        GameSetting.Instance.Save();
    }

    protected override void OnReset()
    {
        base.OnReset();
    }

    protected override void OnClose()
    {
        Debug.Log("server login form onclose"); 
        base.OnClose();
    }

    //进入游戏
    public void EnterServer()
    {
        // The ids and name are set on the game session before OpenSession is called with the
        // server's address and port.
        if (Hero.MyHero.GlobalServerSession.currentServer != null && Hero.MyHero.GlobalServerSession.currentServer.gsStatus != (int)GameServerRegister.ServerStatusType.eServerStat_Mainten)
        {
            Hero.MyHero.GameServerSession.GsLoginId = (int)Hero.MyHero.GlobalServerSession.currentServer.gsLogicId;
            Hero.MyHero.GameServerSession.GsPhyId = (int)Hero.MyHero.GlobalServerSession.currentServer.gsPhyId;
            Hero.MyHero.GameServerSession.GsName = Hero.MyHero.GlobalServerSession.currentServer.gsName;
            Hero.MyHero.GameServerSession.OpenSession(Hero.MyHero.GlobalServerSession.currentServer.gsIp, Hero.MyHero.GlobalServerSession.currentServer.gsListenPort);          
        }
   
        else if (ServerDataCache.Instance._serverListConfig.loginServerItem.Count > 0 && ServerDataCache.Instance._serverListConfig.loginServerItem[0].gsStatus != (int)GameServerRegister.ServerStatusType.eServerStat_Mainten)
        {
            // Falls back to the first login entry. With no session state yet, it opens a session
            // and records that entry as current. An in-game session only asks for the character
            // list again.
            if (Hero.MyHero.GameServerSession.m_overHeadType == GameSession.ServerOverHeadType.None_Type)
            {
                Hero.MyHero.GameServerSession.GsLoginId = (int)ServerDataCache.Instance._serverListConfig.loginServerItem[0].gsLogicId;
                Hero.MyHero.GameServerSession.GsPhyId = (int)ServerDataCache.Instance._serverListConfig.loginServerItem[0].gsPhyId;
                Hero.MyHero.GameServerSession.GsName = ServerDataCache.Instance._serverListConfig.loginServerItem[0].gsName;
                Hero.MyHero.GameServerSession.OpenSession(ServerDataCache.Instance._serverListConfig.loginServerItem[0].gsIp, ServerDataCache.Instance._serverListConfig.loginServerItem[0].gsListenPort);
                Hero.MyHero.GlobalServerSession.currentServer = ServerDataCache.Instance._serverListConfig.loginServerItem[0];
            }
            else if (Hero.MyHero.GameServerSession.m_overHeadType ==  GameSession.ServerOverHeadType.Game_Type)
            {
    
                Hero.MyHero.GameServerSession.m_CharacterHandler.SendReqListCharacter();
            }
        }
        else
        {
            // Reached when neither the current server nor the first login entry can be entered,
            // including an empty login list.
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000394u), true);
        }
    }

    void OnClickBack()
    {
        // Logs out through the platform plugin first, then stops the game and global sessions
        // before switching to the login form.
        AppGame.Instance.m_UnityPlugin.DoLogout(false);
        Hero.MyHero.GameServerSession.StopSession();
        Hero.MyHero.GlobalServerSession.StopSession();
        MainUILayer.Instance.SwitchForm("Login_Panel");
    }

    void OnClickSelectServer()
    {
        MainUILayer.Instance.PushForm("ServerSelector");
    }

    void OnClickContinue()
    {
        EnterServer();
    }

    void OnClickContact()
    {
    }
    void OnClickNote()
    {
        // The result is checked because the cast gives null when the pushed form is not a
        // NewNoticeForm.
        var form = MainUILayer.Instance.PushForm("NewNoticeForm") as NewNoticeForm;
        if (form != null)
        {
            form.RefreshMoney(false);
        }
    }
    void OnClickAccount()
    {
        (AppGame.Instance.m_UnityPlugin as UnityPlugin_Android_NA).SwitchAccountOrLogout("switch account");
        // Both plugin calls run before the sessions are stopped, as in OnClickBack.
        AppGame.Instance.m_UnityPlugin.DoSwitchAccount();
        Hero.MyHero.GameServerSession.StopSession();
        Hero.MyHero.GlobalServerSession.StopSession();
        MainUILayer.Instance.SwitchForm("Login_Panel");
    }
}
