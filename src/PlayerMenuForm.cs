/*
 * Implements a popup menu of actions a player can take on another player. ShowPlayerInfo stores
 * the target's GUID, gang id, name, class and level, then MakeButton shows or hides each action
 * button by comparing that target with the hero's gang, friend and ignore lists and team, and
 * relays out the grid. OnReset measures the button area to size the background and caches the
 * bounds that SetPosition later uses to place the menu. Each click handler sends its request
 * through a session handler and usually closes the dialog. Gang events received while the menu is
 * active mark it dirty, and a static instance is kept between Awake and OnDestroy.
 */
using System;
using UnityEngine;
using ZalleVik;


public class PlayerMenuForm : ZalleVik.Form
{
    /// <summary>
    /// Each value indexes the buttons array, so the order here must match the order of the button
    /// objects assigned to that array.
    /// </summary>
    public enum ButtonType
    {
        Button_Look_Info,   //查看信息
        Button_Invite_Gang,     //邀请入帮
        Button_Apply_Gang,  //申请帮会
        Button_Add_Friend, //加入好友  
        Button_Add_Ingore, //黑名单     
        Button_Whisper, //私聊
        Button_Invite_Team,   //邀请组队             
        Button_Apply_Team,  //申请组队
        Button_BaiShi_Master,   //拜师
        Button_Invite_Mount, //邀请坐骑
        Button_CancelIngore,    //取消屏蔽
        Button_Count,
    };

    protected override void Awake()
    {
        base.Awake();
        instance = this;
    }

    protected override void Start()
    {

    }

    protected override void OnOpen()
    {
        base.OnOpen();
        
        // 检查宗派信息, 刷新宗派信息按钮显示
        Hero.MyHero.GameServerSession.m_GangHandler.SendGetGangMemberInfo();
    }

    protected override void OnReset()
    {
        base.OnReset();
        // Measures the button container relative to this form so the background can wrap it. For a
        // 200x150 area the background becomes 230x190, centred on the bounds centre.
        bounds = NGUIMath.CalculateRelativeWidgetBounds(this.transform, target.transform, false);
        m_bg.SetDimensions((int)bounds.size.x + 30, (int)bounds.size.y + 40);
        m_bg.transform.localPosition = bounds.center;
    }
    public static GameObject ItemPrefab = null;

    /// <summary>
    /// Sized by Button_Count, which is 11 slots, one per action.
    /// </summary>
    public GameObject[] buttons = new GameObject[(int)ButtonType.Button_Count];
    public UILabel lblName;
    public GameObject target;
    public UISprite m_bg;
    public UIGrid buttonGrid;

    /// <summary>
    /// A value of 0 means the target is not in a gang.
    /// </summary>
    private uint m_targetGangId = 0; //被查看的玩家的帮会id
    private UInt64 m_playerGUID = 0;//被查看的玩家GUID
    private string m_playerName;
    private uint m_playercls;
    private byte m_playerlv;
	
	void MakeButton()
	{
		
		//查看信息
		NGUITools.SetActive(buttons[(int)ButtonType.Button_Look_Info], true);
	
		//邀请入帮
		NGUITools.SetActive(buttons[(int)ButtonType.Button_Invite_Gang], false);
        // The gang buttons exclude each other. If the target's gang is 0 and the hero's is 5, only
        // Invite shows. If the target's gang is 12 and the hero's is 0, only Apply shows. When
        // both are in gangs, neither shows.
        if (m_targetGangId == 0 && Hero.MyHero.m_gangId != 0)
        {
            NGUITools.SetActive(buttons[(int)ButtonType.Button_Invite_Gang], true);
        }

		//申请帮会
		NGUITools.SetActive(buttons[(int)ButtonType.Button_Apply_Gang], false);
        if (m_targetGangId != 0 && Hero.MyHero.m_gangId == 0)
        {
            NGUITools.SetActive(buttons[(int)ButtonType.Button_Apply_Gang], true);
        }

        //加入好友
		NGUITools.SetActive(buttons[(int)ButtonType.Button_Add_Friend], false);
		// The social lists are looked up with the GUID cast to uint, which keeps only its low 32
		// bits. Add Friend appears only when the target is neither a friend nor ignored.
		if ((Hero.MyHero.m_Social.GetFriendItem((uint)m_playerGUID) == null)&&(Hero.MyHero.m_Social.GetIgnoreItem((uint)m_playerGUID) == null))
		{
            NGUITools.SetActive(buttons[(int)ButtonType.Button_Add_Friend], true);
		}
			
		//黑名单
		NGUITools.SetActive(buttons[(int)ButtonType.Button_Add_Ingore], false);
        // Block and Unblock are opposites here. Exactly one of the two is visible, depending on
        // whether the target is on the ignore list.
        if (Hero.MyHero.m_Social.GetIgnoreItem((uint)m_playerGUID) == null)
        {
            NGUITools.SetActive(buttons[(int)ButtonType.Button_Add_Ingore], true);
        }

		//私聊
		NGUITools.SetActive(buttons[(int)ButtonType.Button_Whisper], true);
	
		//邀请组队
		NGUITools.SetActive(buttons[(int)ButtonType.Button_Invite_Team], false);
        // Invite Team and Apply Team are likewise exclusive. The hero invites when it has a team
        // and applies to join when it has none.
        if (Hero.MyHero.m_Team != null)
        {
		    NGUITools.SetActive(buttons[(int)ButtonType.Button_Invite_Team], true);
        }
			
		//申请组队
		NGUITools.SetActive(buttons[(int)ButtonType.Button_Apply_Team], false);
        if (Hero.MyHero.m_Team == null)
        {
            NGUITools.SetActive(buttons[(int)ButtonType.Button_Apply_Team], true);
        }

        //拜师
        NGUITools.SetActive(buttons[(int)ButtonType.Button_BaiShi_Master], true);
		
		//邀请坐骑
		NGUITools.SetActive(buttons[(int)ButtonType.Button_Invite_Mount], false);
		
		// 取消屏蔽
		NGUITools.SetActive(buttons[(int)ButtonType.Button_CancelIngore], false);
        if (Hero.MyHero.m_Social.GetIgnoreItem((uint)m_playerGUID) != null)
        {
            NGUITools.SetActive(buttons[(int)ButtonType.Button_CancelIngore], true);
        }

        // Reposition runs after every SetActive call so the grid closes the gaps left by hidden
        // buttons.
        buttonGrid.Reposition();

        lblName.text = m_playerName;

		Dirty(true);
	}

	
	/// <summary>
	/// This is the entry point for filling the menu. All target fields must be stored before
	/// MakeButton reads them.
	/// </summary>
	public void ShowPlayerInfo(UInt64 objGuid, uint gangId, string playerName, uint playercls, byte playerlv)
	{
		m_playerGUID = objGuid;
        m_targetGangId = gangId;
		
		m_playerName = playerName;
		m_playercls = playercls;
		m_playerlv = playerlv;
		
		MakeButton();	
	}

    public void SetPosition(UIRoot root, Vector3 pos)
    {
        if (root != null)
        {
            // The bounds come from OnReset. If it has not run yet, they are still zero. With a
            // root, the menu takes pos.x and sets y to 70 minus half the height, so a height of
            // 190 gives y = -25.
            transform.localPosition = new Vector3(pos.x, 70.0f - bounds.size.y / 2.0f, transform.localPosition.z);
        }
        else
        {
            // Without a root, the menu moves 20 units right of its current x and takes only the y
            // value from pos.
            transform.localPosition = new Vector3(transform.localPosition.x + 20.0f, pos.y, transform.localPosition.z);
        }
    }

	
	void OnClickPlayerInfo()
	{
		GameSession.Instance.m_CharacterHandler.SendCheckOtherPlayer((uint)m_playerGUID);
        Form.SafeClose(FormType.FORM_TYPE_PLAYERDAILOG);
	}
	
	public override bool IsNeedSetLayer()
    {
        return false;
    }
	void OnClickChat()
	{
		// The menu is popped before the chat opens. The chat data marks the target as online
		// without checking.
		MainUILayer.Instance.PopForm();

        //打开聊天界面
        SocialItemData data = new SocialItemData();
		data.m_socialGuid = (uint)m_playerGUID;
		data.m_strName = m_playerName;
		data.m_level = m_playerlv;
		data.m_class = m_playercls;
		data.m_isOnline = true;

        SocialForm.GoToChat(data);
	}
	
	void OnClickMenuIgnore()
	{
		if (m_playerGUID != 0)
		{
			// The request is sent while the menu stays open.
			Hero.MyHero.GameServerSession.m_ChatSocialHandler.SendSocialAdd(m_playerGUID, (byte)(SocialItemType.PlayerType_Ignore));
			
		}
	}
	
	void OnClickMenuCancelIgnore()
	{
		if (m_playerGUID != 0)
		{
			Hero.MyHero.GameServerSession.m_ChatSocialHandler.SendSocialDel(m_playerGUID, (int)(SocialItemType.PlayerType_Ignore));
			
		}
	}
	
	void OnAddFriend()
	{
		if(m_playerGUID != 0)
		{
			Hero.MyHero.GameServerSession.m_ChatSocialHandler.SendSocialAdd(m_playerGUID,  (byte)(SocialItemType.PlayerType_Friend));
            OnClickClose();
		}
	}
	
	void OnClickInviteTeam()
	{
		if(m_playerGUID != 0)
		{
			Hero.MyHero.GameServerSession.m_TeamHandler.SendTeamInvite((uint)m_playerGUID);
            OnClickClose();
		}		
	}
	
	void OnClickApplyTeam()
	{
		if(m_playerGUID != 0)
		{
			GameSession.Instance.m_TeamHandler.SendJoinTeam(m_playerGUID);
            OnClickClose();
		}				
	}

    void OnClicInvitMount()
    {
        // The checks run in order, and the first one that fails stops the invite. A message box
        // appears only for a missing mount, a single-seat mount or a same-sex target. A missing
        // template, an already shared ride or targeting oneself returns without any message.
        if(Hero.MyHero.GetI32Value((int)ActorFields.FLD_CREATURE_MOUNT_ID) == 0)
        {
            // 当前没有装备坐骑
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001195), true);
            return;
        }

        ItemPet petInfo = null;
        ItemPet.mTemplateList.TryGetValue((uint)Hero.MyHero.GetI32Value((int)ActorFields.FLD_CREATURE_MOUNT_TEMPLATE_ID), out petInfo);
        if(petInfo == null)
        {
            return;
        }

        // Only a mount template whose ismount field equals 2 passes on to the invite.
        if(petInfo.ismount != 2)
        {
            // 该坐骑不能双驾
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001196), true);
            return;
        }

        if(Hero.MyHero.GetI32Value((int)ActorFields.FLD_MOUNT_EFFECT_POS) != 0)
        {
            // 正在双驾状态
            return;
        }

        if(m_playerGUID == Hero.MyHero.Guid)
        {
            // 不能邀请自己
            return;
        }

        // The sexes are derived from the class values of the target and the hero.
        if(Player.GetSex(m_playercls) == Player.GetSex((uint)Hero.MyHero.Class))
        {
            // 无法邀请性别相同玩家
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001197), true);
            return;
        }

        GameSession.Instance.m_TeamHandler.SendMountInvite(m_playerGUID);

        Form.SafeClose(FormType.FORM_TYPE_PLAYERDAILOG);
    }
	
	//发送鲜花
	void OnClickMenuFollower()
	{
		// The dialog closes before the flower form is pushed. The pushed form is cast to
		// SendFlowerQuest so it can receive the target GUID.
		OnClickClose();
		if ((m_playerGUID != 0))
		{
			Form form = MainUILayer.Instance.PushForm("SendFlowerQuest");
            ((SendFlowerQuest)form).playerGuidToSend = m_playerGUID;
		}		
	}

    void OnClickMenuGang()
    {
        OnClickClose();
        if (m_playerGUID != 0)
        {
            // This path tests the hero's m_gang object, while MakeButton tests m_gangId. With no
            // hero gang and a target gang, it sends an application.
            if (Hero.MyHero.m_gang == null && m_targetGangId != 0)
            {
                Hero.MyHero.GameServerSession.m_GangHandler.SendAddRequestGang(m_targetGangId);
            }
            else
            {
                // Otherwise it sends an invite, but only when the target is in m_PlayersDir. The
                // GUID is read from that player's UnitController, and if the player is absent
                // nothing is sent.
                if (AppGame.Instance.m_PlayersDir.ContainsKey(m_playerGUID))
                {
                    LocatableController targetController = AppGame.Instance.m_PlayersDir[m_playerGUID];

                    UnitController unit = targetController.GetComponent<UnitController>();
                   
                    UInt64 guid = unit._locatable.Guid;
				    Hero.MyHero.GameServerSession.m_GangHandler.SendInvite(guid);
                }
            }
        }
    }

    void OnClickMaster()
    {
        OnClickClose();
        if (m_playerGUID != 0)
        {
            GameSession.Instance.m_masterHandler.SendMasterBaiShi(m_playerGUID);
        }
    }


	void OnClickApplyGang()
    {
        //申请加入帮会
        Hero.MyHero.GameServerSession.m_GangHandler.SendAddRequestGang(m_targetGangId);
        this.SafeClose();
    }

    void OnClickInviteGang()
    {
        //邀请入帮会
        //被邀请玩家GUID
        Hero.MyHero.GameServerSession.m_GangHandler.SendInvite(m_playerGUID);
        this.SafeClose();
    }

    void OnDestroy()
    {
        instance = null;
        // Unhooks the MP event handler so the event manager holds no reference to the destroyed
        // form.
        MPEventManager.Instance.onMPEvent -= OnMPEventHandler; 
    }

	protected override void Update()
	{

	}

    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_PLAYERDAILOG);
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events that arrive while the menu is hidden are ignored.
        if (!gameObject.activeSelf)
        {
            return;
        }

        MPETypes t = args.Type;

        // These gang events answer the request sent in OnOpen. Marking the form dirty lets the
        // gang state they carry be reflected in the menu.
        if (t == MPETypes.GANG_MEMBER_UPDATE || t == MPETypes.GANG_MEMBER_UPDATE_ONE || t == MPETypes.GANG_INFO)
        {
            Dirty(true);
        }
    }

    /// <summary>
    /// Written in OnReset and read by SetPosition.
    /// </summary>
    private UnityEngine.Bounds bounds;

    public override FormType GetFormType()
    {
        return ZalleVik.FormType.FORM_TYPE_PLAYERDAILOG;
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null whenever no menu object exists.
    /// </summary>
    private static PlayerMenuForm instance;

    public static PlayerMenuForm Instance
    {
        get
        {
            return instance;
        }
    }
};
