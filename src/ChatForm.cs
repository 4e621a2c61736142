/*
 * Drives the chat window. A channel tab sets the static mShowAndSendMsgType. ChangeChannel then
 * swaps the input bar, tip text and send button for that channel, and ShowMsg binds that channel's
 * cached messages into the message grid. Sends go through OnClickSendMsg, which applies a
 * repeat-message lockout and, on the world channel, a ten-second cooldown before handing text to
 * the chat handler; Update counts both timers down every frame. The insert area switches between a
 * face-expression grid built in Awake and a bag grid filled from the hero's item storage, and
 * mInstance is set in OnOpen and cleared in OnClose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChatForm : ZalleVik.Form
{
    private const uint HORN_ITEM_ID = 2004009u;

    public GameObject leftPart;
    public UIToggle toggleFirst;
    public GameObject leftPartManor;
    public UIToggle toggleFirstManor;

    public GameObject bottomPart1;
    public GameObject bottomPart2;
    public UILabel bottomTips;

    public GameObject mainChatPanel;
    public UIScrollView mainChatMsgScoll;
    public ZalleVik.UIItemGrid mainChatMsgGrid;
    public UIInput m_input_chat;

    public GameObject _mainChatPart;
    public GameObject _insertPart;
    public GameObject insertPanelBag;
    public UIToggle insertToggleFirst;
    public ZalleVik.UIItemGrid insertGrid;
    public GameObject insertPanelFace;

    public GameObject gbLeftContent;
    public GameObject gbrightContent;

    public ZalleVik.UIItemGrid m_GridFaceExpression;
    public UIFaceExpression m_FaceExpression;

    public GameObject gbRPanel;
    public GameObject gbDir;

    public UILabel tServerCD;
    /// <summary>
    /// Server time at which the world-channel cooldown ends, or 0 when none is running;
    /// ChangeChannel and ShowtServerDownCD compare it against GameServerTime.
    /// </summary>
    private long m_tServerCD = 0;

    public UILabel m_Send;
    public UISprite m_SendBtn;

    /// <summary>
    /// Counts consecutive sends of the same text after the first one; at 4, every send is refused
    /// until BannedCD clears it.
    /// </summary>
    private int m_times;

    /// <summary>
    /// Seconds left of the repeat lockout, recomputed each frame by BannedCD and shown in the
    /// refusal message.
    /// </summary>
    private int bannedCD;

    /// <summary>
    /// Server time at which the repeat lockout ends, set to now plus 60 when m_times reaches 4.
    /// </summary>
    private uint bannedStartTime;

    /// <summary>
    /// True while the world-channel countdown in m_tServerCD is running.
    /// </summary>
    private bool isCount;

    /// <summary>
    /// Last text the player tried to send, used to detect repeats.
    /// </summary>
    private string m_Msg = string.Empty;

    public class WhisperPlayerInfo
    {
        public UInt64 playerGuid;
        public string playerName;
    }

    /// <summary>
    /// Channel both displayed and sent to; it is static, so it outlives any one form, but OnOpen
    /// resets it on every open.
    /// </summary>
    public static ChatDef.MessageType mShowAndSendMsgType = ChatDef.MessageType.tServer;

    /// <summary>
    /// Reused list for the bag grid, cleared and refilled by PrepareItemToShow.
    /// </summary>
    private List<ZalleVik.UIItemData> mItemListData = new List<ZalleVik.UIItemData>();

    [HideInInspector]
    public string mInsertItemString;
    [HideInInspector]
    public string mRealMainSendString;

    /// <summary>
    /// Limit applied to the input in Awake; OnOpen later overwrites the input's limit with 80.
    /// </summary>
    [HideInInspector]
    public uint m_charaterLimitNum = 75;

    /// <summary>
    /// Last applied orientation; because it starts at Portrait, the first landscape reading always
    /// repositions the content.
    /// </summary>
    private ScreenOrientation xOrientation = ScreenOrientation.Portrait;

    /// <summary>
    /// The two x positions between which OnClickCloseRight tweens the right panel.
    /// </summary>
    private Vector3 m_oldPos = new Vector3(-887, 0, 0);
    private Vector3 m_HidPos = new Vector3(-515.0f, 0.0f, 0.0f);
    /// <summary>
    /// Local Time.time of the last accepted world-channel send, used for the ten-second client-side
    /// check.
    /// </summary>
    private float m_lastSendTime;

    public GameObject bagObj;

    private static ChatForm mInstance;

    public static ChatForm Instance
    {
        get
        {
            return mInstance;
        }
    }

    public override ZalleVik.FormType GetFormType()
    {
        return ZalleVik.FormType.FORM_TYPE_CHAT;
    }

    protected override void Start()
    {
    }

    protected override void Awake()
    {
        base.Awake();

        // Both grid handlers added here are removed in OnDestroy.
        insertGrid._OnSelect += OnSelectItem;
        mInsertItemString = string.Empty;
        mRealMainSendString = string.Empty;

        m_input_chat.characterLimit = (int)m_charaterLimitNum;

        m_GridFaceExpression._OnSelect += OnSelectFaceExpression;
        if (m_FaceExpression != null)
		{
			UIAtlas playerEX = m_FaceExpression.atlas;
            int spriteCount = playerEX.spriteList.Count;

			List<ZalleVik.UIItemData> itemDataList = new List<ZalleVik.UIItemData>();
			int i = 0;
            while (i < spriteCount)
			{
				FaceExpressionItemData item = new FaceExpressionItemData();
                item.uiFaceExpression = m_FaceExpression;
				item.spriteName = playerEX.spriteList[i].name;
				// Only sprites whose name starts with 'f' become face expressions; all other
				// sprites in the atlas are skipped.
				if (item.spriteName[0] == 'f')
				{
					itemDataList.Add(item);
				}
				i++;
			}

            m_GridFaceExpression.DataProvider = itemDataList;
		}
		else
		{
            // Without a face expression component, the face grid is left empty.
            m_GridFaceExpression.DataProvider = null;
		}

        // The insert area starts on the face panel.
        OnClickShowFace();
    }

    void OnSelectFaceExpression(ZalleVik.UIItemSlot slot)
    {
        if (slot == null)
        {
            return;
        }

        FaceExpressionItemData item = slot.GetItemData<FaceExpressionItemData>();

        if (m_input_chat != null)
        {
            string strTemp = item.uiFaceExpression.GetFaceExpressionSymbolStringFromSpriteName(item.spriteName);
            // The symbol is appended only if the total stays strictly below the limit. With a
            // limit of 80, 76 typed characters plus a 4-character symbol give 80, so the symbol is
            // rejected.
            if (m_input_chat.value.Length + strTemp.Length < m_input_chat.characterLimit)
            {
                m_input_chat.value += strTemp;
            }
        }
    }

    public override bool ReOpen()
    {
        return true;
    }

    void OnDestroy()
    {
        insertGrid._OnSelect -= OnSelectItem;
        m_GridFaceExpression._OnSelect -= OnSelectFaceExpression;
    }

    void PrepareItemToShow(ItemPrototype.PageClass type)
    {
        if (Hero.MyHero == null || Hero.MyHero.GetItemStorage() == null)
        {
            return;
        }

        mItemListData.Clear();

        // Bag slots are numbered from 20, so a capacity of 40 reads slots 20 through 59; empty
        // slots return null and are skipped.
        for (uint i = 20u; i < 20u + Hero.MyHero.GetItemStorage().GetBagCapacity(); ++i)
        {
            Item item = Hero.MyHero.GetItemStorage().GetItem(i);
            if (item != null)
            {
                // e_PageAll takes every item; any other page keeps only items whose prototype
                // class and subclass map to that page.
                if (type == ItemPrototype.PageClass.e_PageAll)
                {
                    mItemListData.Add(item);
                }
                else if (type == Item.GetPageClass((ItemPrototype._CLASS)item.m_pProto.type, (ItemPrototype._SUB_CLASS)item.m_pProto.subType))
                {
                    mItemListData.Add(item);
                }
            }
        }

        insertGrid.DataProvider = mItemListData;

        // Scrolls the bag grid back to its start after the contents change.
        this.ResetViewPostion();
    }

    void ResetViewPostion()
    {
        UIScrollView uiscroll = NGUITools.FindInParents<UIScrollView>(insertGrid.gameObject);
        if (uiscroll != null)
        {
            uiscroll.SetDragAmount(0, 0, false);
        }
    }

    protected override void OnClose()
    {
        base.OnClose();

        // Once the form closes, Instance returns null.
        mInstance = null;
    }

    /// <summary>
    /// Lays out the bottom bar and send button for mShowAndSendMsgType. bottomPart1 and bottomPart2
    /// are always set opposite each other, and every branch that turns bottomPart1 on also clears
    /// the input.
    /// </summary>
    void ChangeChannel()
    {
        // Manor channels always get the input bar and send label, with no cooldown display.
        if (ChatForm.mShowAndSendMsgType == ChatDef.MessageType.tManorMap || ChatForm.mShowAndSendMsgType == ChatDef.MessageType.tManorGang)
        {
            mainChatPanel.SetActive(true);
            tServerCD.gameObject.SetActive(false);

            m_SendBtn.spriteName = "AnNiu_1";
            m_Send.gameObject.SetActive(true);
            
            bottomPart1.SetActive(true);
            bottomPart2.SetActive(false);

            ClearInputBar();

            return;
        }

        mainChatPanel.SetActive(true);

        if (ChatForm.mShowAndSendMsgType == ChatDef.MessageType.tSpeak)
        {
            // tSpeak shows the tip bar with a fixed tip instead of the input bar.
            tServerCD.gameObject.SetActive(false);

            m_Send.gameObject.SetActive(true);
            m_SendBtn.spriteName = "AnNiu_1";

            bottomPart1.SetActive(false);
            bottomPart2.SetActive(true);
            bottomTips.text = DataManager.GetStringLangById(98314006);
        }
        else if (ChatForm.mShowAndSendMsgType == ChatDef.MessageType.tServerMsg || ChatForm.mShowAndSendMsgType == ChatDef.MessageType.tServerNotice || ChatForm.mShowAndSendMsgType == ChatDef.MessageType.tRecruit)
        {
            // System, notice and recruit channels also show only the tip bar, each with its own
            // tip text.
            bottomPart1.SetActive(false);
            bottomPart2.SetActive(true);
            if (ChatForm.mShowAndSendMsgType == ChatDef.MessageType.tServerMsg)
            {
                bottomTips.text = DataManager.GetStringLangById(98314008);
            }
            else if (ChatForm.mShowAndSendMsgType == ChatDef.MessageType.tServerNotice)
            {
                bottomTips.text = DataManager.GetStringLangById(520000660);
            }
            else if (ChatForm.mShowAndSendMsgType == ChatDef.MessageType.tRecruit)
            {
                bottomTips.text = DataManager.GetStringLangById(520000659);
            }
        }
        else
        {
            // Any other channel gets the input bar; the world channel adds a level gate and the
            // cooldown display.
            if (ChatForm.mShowAndSendMsgType == ChatDef.MessageType.tServer)
            {
                // Below level 21, the world channel shows a tip and returns before the input bar
                // is enabled, so the input is not cleared either.
                if (Hero.MyHero.Level < 21)
                {
                    bottomPart1.SetActive(false);
                    bottomPart2.SetActive(true);
                    bottomTips.text = DataManager.GetStringLangById(98314007);
                    return;
                }

                // A cooldown end still ahead of server time hides the send label, shows the
                // countdown and uses the AnNiu_2 sprite.
                if (m_tServerCD - (long)Hero.MyHero.GameServerTime > 0)
                {
                    tServerCD.gameObject.SetActive(true);

                    m_Send.gameObject.SetActive(false);
                    m_SendBtn.spriteName = "AnNiu_2";
                }
                else
                {
                    m_Send.gameObject.SetActive(true);
                    tServerCD.gameObject.SetActive(false);

                    m_SendBtn.spriteName = "AnNiu_1";
                }
            }

            bottomPart1.SetActive(true);
            bottomPart2.SetActive(false);

            ClearInputBar();
        }

        
    }

    protected override void OnOpen()
    {
        mInstance = this;

        base.OnOpen();

        // Replaces the limit set in Awake; OnSelectFaceExpression checks against this value.
        m_input_chat.characterLimit = 80;

        // Map type 10 switches to the manor tab set, hides the bag and defaults to the manor gang
        // channel; any other map uses the normal tabs on the world channel.
        if (Hero.MyHero.mapInfo.maptype == 10)
        {
            bagObj.SetActive(false);
            leftPart.SetActive(false);
            leftPartManor.SetActive(true);
            toggleFirstManor.value = true;
            ChatForm.mShowAndSendMsgType = ChatDef.MessageType.tManorGang;
        }
        else
        {
            bagObj.SetActive(true);

            leftPart.SetActive(true);
            leftPartManor.SetActive(false);
            toggleFirst.value = true;
            ChatForm.mShowAndSendMsgType = ChatDef.MessageType.tServer;
        }

        // Resets the chat part's y to 0 while keeping its x.
        _mainChatPart.transform.localPosition = new Vector3(_mainChatPart.transform.localPosition.x, 0, 0);

        // The static channel was just reset, so the layout is reapplied and the messages reloaded
        // on every open.
        ChangeChannel();
        ShowMsg();
    }
        
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        // Events are ignored while the form is inactive. Only a new-whisper event whose UID equals
        // the current channel's numeric value reloads the list.
        if (args.Type == MPETypes.ADD_NEW_WHISPER && (int)args.UID == (int)ChatForm.mShowAndSendMsgType)
        {
            ShowMsg();
        }
    }

    protected override void OnReset()
    {
        base.OnReset();
    }

    public void ShowMsg()
    {
        // Messages come from the shared chat cache, keyed by the channel's integer value.
        var dataList = ServerDataCache.Instance._chatCache.GetCacheItemList((int)ChatForm.mShowAndSendMsgType);
        mainChatMsgGrid.DataProvider = dataList;

        // The scroll adjustment is scheduled only while the message panel is active.
        if (mainChatPanel.activeSelf)
        {
            StartCoroutine(WaitForTripleFrame());
        }
    }

    /// <summary>
    /// Waits for three end-of-frame points before laying out the grid. It then drags to the far end
    /// when the content is at least as tall as the view, and otherwise resets to the start
    /// position.
    /// </summary>
    IEnumerator WaitForTripleFrame()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        mainChatMsgGrid.Reposition();
        mainChatMsgScoll.CalculateEnable();

        if (mainChatMsgScoll.bounds.size.y >= mainChatMsgScoll.panel.GetViewSize().y)
        {
            mainChatMsgScoll.SetDragAmount(0, 1, false);
        }
        else
        {
            mainChatMsgScoll.ResetPosition();
        }
    }

    public void SendChatMessage(string content)
    {
        // Null or empty text never reaches the chat handler.
        if (string.IsNullOrEmpty(content))
        {
            return;
        }

        GameSession.Instance.m_ChatSocialHandler.SendChatMessage(ChatForm.mShowAndSendMsgType, 0, content);
    }

    public void SetIphoneX(ScreenOrientation ori)
    {
        // Acts only when the orientation changes. Orientations other than the two landscape ones
        // are stored but move nothing.
        if (xOrientation != ori)
        {
            xOrientation = ori;

            if (xOrientation == ScreenOrientation.LandscapeLeft)
            {
                gbLeftContent.transform.localPosition = new Vector3(50, 0, 0);
                gbrightContent.transform.localPosition = new Vector3(-515.0f, 0.0f, 0.0f);
            }
            else if (xOrientation == ScreenOrientation.LandscapeRight)
            {
                gbLeftContent.transform.localPosition = new Vector3(0, 0, 0);
                gbrightContent.transform.localPosition = new Vector3(-565.0f, 0.0f, 0.0f);
            }
        }
    }

    void ClearInputBar()
    {
        // The visible input and the assembled send string are cleared only when the input has
        // text; an empty input leaves mRealMainSendString as it is.
        if (!string.IsNullOrEmpty(m_input_chat.value))
        {
            m_input_chat.value = string.Empty;
            mRealMainSendString = string.Empty;
        }
    }

    void OnClickCloseRight()
    {
        // When the panel's x is greater than -887, it tweens over 0.5 s to m_oldPos and the arrow
        // is unrotated. Otherwise it tweens to m_HidPos and the arrow turns 180 degrees about y.
        if (gbRPanel.transform.localPosition.x > -887.0f)
        {
            TweenPosition.Begin(gbRPanel, 0.5f, m_oldPos);
            gbDir.transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            TweenPosition.Begin(gbRPanel, 0.5f, m_HidPos);
            gbDir.transform.localEulerAngles = new Vector3(0, 180, 0);
        }
    }

    /// <summary>
    /// Switches the insert area to the bag, ticks the first filter toggle and lists every item.
    /// </summary>
    public void OnClickShowBag()
    {
        insertPanelFace.SetActive(false);
        insertPanelBag.SetActive(true);
        insertToggleFirst.value = true;
        PrepareItemToShow(ItemPrototype.PageClass.e_PageAll);
    }

    void OnClickShowFace()
    {
        insertPanelFace.SetActive(true);
        insertPanelBag.SetActive(false);
    }

    public void OnClickitemType1()
    {
        PrepareItemToShow(ItemPrototype.PageClass.e_PageEquip);
    }

    public void OnClickitemType2()
    {
        PrepareItemToShow(ItemPrototype.PageClass.e_PageItem);
    }

    public void OnClickitemType3()
    {
        PrepareItemToShow(ItemPrototype.PageClass.e_PageOther);
    }

    /// <summary>
    /// Each tab handler acts only when its channel differs from the current one, so clicking the
    /// active tab neither clears the input nor reloads.
    /// </summary>
    public void OnClickAll()
    {
        if (ChatForm.mShowAndSendMsgType != ChatDef.MessageType.tSpeak)
        {
            ChatForm.mShowAndSendMsgType = ChatDef.MessageType.tSpeak;
            ChangeChannel();
            ShowMsg();
        }
    }

    public void OnClickWorld()
    {
        if (ChatForm.mShowAndSendMsgType != ChatDef.MessageType.tServer)
        {
            ChatForm.mShowAndSendMsgType = ChatDef.MessageType.tServer;
            ChangeChannel();
            ShowMsg();
        }
    }

    public void OnClickSystem()
    {
        if (ChatForm.mShowAndSendMsgType != ChatDef.MessageType.tServerMsg)
        {
            ChatForm.mShowAndSendMsgType = ChatDef.MessageType.tServerMsg;
            ChangeChannel();
            ShowMsg();
        }
    }

    public void OnClickGuild()
    {
        if (ChatForm.mShowAndSendMsgType != ChatDef.MessageType.tGang)
        {
            ChatForm.mShowAndSendMsgType = ChatDef.MessageType.tGang;
            ChangeChannel();
            ShowMsg();
        }
    }

    void OnClickTeam()
    {
        if (ChatForm.mShowAndSendMsgType != ChatDef.MessageType.tTeam)
        {
            ChatForm.mShowAndSendMsgType = ChatDef.MessageType.tTeam;
            ChangeChannel();
            ShowMsg();
        }
    }

    void OnClickNotice()
    {
        if (ChatForm.mShowAndSendMsgType != ChatDef.MessageType.tServerNotice)
        {
            ChatForm.mShowAndSendMsgType = ChatDef.MessageType.tServerNotice;
            ChangeChannel();
            ShowMsg();
        }
    }

    void OnClickRecruit()
    {
        if (ChatForm.mShowAndSendMsgType != ChatDef.MessageType.tRecruit)
        {
            ChatForm.mShowAndSendMsgType = ChatDef.MessageType.tRecruit;
            ChangeChannel();
            ShowMsg();
        }
    }

    /// <summary>
    /// Unlike the other tabs, the manor tabs skip ChangeChannel: they clear the input themselves
    /// and keep the current bar layout.
    /// </summary>
    public void OnClickManorPublic()
    {
        if (ChatForm.mShowAndSendMsgType != ChatDef.MessageType.tManorMap)
        {
            ClearInputBar();

            ChatForm.mShowAndSendMsgType = ChatDef.MessageType.tManorMap;
            ShowMsg();
        }
    }

    public void OnClickManorGang()
    {
        if (ChatForm.mShowAndSendMsgType != ChatDef.MessageType.tManorGang)
        {
            ClearInputBar();

            ChatForm.mShowAndSendMsgType = ChatDef.MessageType.tManorGang;
            ShowMsg();
        }
    }

    public void OnClickClose()
    {
        ZalleVik.Form.SafeClose(ZalleVik.FormType.FORM_TYPE_CHAT);
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    protected override void Update()
    {
        // Both countdowns run every frame; on devices flagged as iPhone X, the layout also follows
        // screen orientation.
        base.Update();

        BannedCD();
        ShowtServerDownCD();
        if (AppGame.Instance.m_bIsiPhoneX == true)
        {
            SetIphoneX(Screen.orientation);
        }
    }

    private void BannedCD()
    {
        // Runs only during a lockout. It recomputes the seconds left; once server time passes
        // bannedStartTime the difference turns negative, and the repeat count, last message and
        // timers are cleared.
        if (m_times == 4)
        {
            bannedCD = (int)(bannedStartTime - Hero.MyHero.GameServerTime);
            if (bannedCD < 0)
            {
                m_Msg = string.Empty;
                m_times = 0;
                bannedStartTime = 0;
                bannedCD = 0;
            }
        }
    }

    void ShowtServerDownCD()
    {
        // While the world cooldown runs, the label shows whole seconds left and the button state
        // follows the current channel; once the cooldown expires, isCount and m_tServerCD reset.
        // With no cooldown, the send label and AnNiu_1 sprite are restored every frame.
        if (isCount == true)
        {
            if (m_tServerCD - (long)Hero.MyHero.GameServerTime < 0)
            {
                isCount = false;
                m_tServerCD = 0;
            }
            tServerCD.text = ((int)(m_tServerCD - (long)Hero.MyHero.GameServerTime)).ToString();
            if (mShowAndSendMsgType == ChatDef.MessageType.tServer)
            {
                tServerCD.gameObject.SetActive(true);
                m_Send.gameObject.SetActive(false);
                m_SendBtn.spriteName = "AnNiu_2";
            }
            else
            {
                tServerCD.gameObject.SetActive(false);
                m_Send.gameObject.SetActive(true);
                m_SendBtn.spriteName = "AnNiu_1";
            }
        }
        else
        {
            isCount = false;
            tServerCD.gameObject.SetActive(false);
            m_Send.gameObject.SetActive(true);
            m_SendBtn.spriteName = "AnNiu_1";
        }
    }

    public void OnClickSendMsg()
    {
        if (m_input_chat.value == string.Empty)
        {
            return;
        }

        // During a lockout every send is refused with the seconds left, whatever the text.
        if (m_times >= 4)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000628), bannedCD), true);
            return;
        }

        // Repeats count up from 0. A first 'hi' sets 0, the next ones 1, 2 and 3, and the fifth
        // identical send makes 4, starts a 60-second lockout and is still sent; a sixth is
        // refused. Different text resets the count to 0.
        if (m_Msg == m_input_chat.value)
        {
            m_times++;
        }
        else if (m_Msg != m_input_chat.value)
        {
            m_times = 0;
        }

        if (m_times == 4)
        {
            bannedStartTime = Hero.MyHero.GameServerTime + 60;
        }

        // Recorded before the play and cooldown checks, so attempts that return early still count
        // toward repeats.
        m_Msg = m_input_chat.value;

        string[] playSound = m_input_chat.value.Split(' ');
        float playVolume;
        // Input of the form "play <clip> <volume>" plays a sound locally and is never sent.
        // Text whose volume is not a number is sent as ordinary chat.
        if (playSound != null && playSound.Length == 3 && playSound[0] == "play" && playSound[1].Length > 1 && playSound[2].Length > 0 && float.TryParse(playSound[2], out playVolume))
        {
            AudioController.Play(playSound[1], playVolume);
            return;
        }

        // mRealMainSendString holds the text to send with NGUI markup stripped. If it already
        // differs from the stripped input, the input minus that text is appended: holding 'abc'
        // with 'abcdef' typed gives strTail 'def' and a result of 'abcdef'. If it is empty, it
        // takes the stripped input; if it is equal, it is kept.
        if (!string.IsNullOrEmpty(mRealMainSendString) && !string.Equals(NGUIText.StripSymbols(mRealMainSendString), NGUIText.StripSymbols(m_input_chat.value)))
        {
            string strTail = m_input_chat.value.Replace(NGUIText.StripSymbols(mRealMainSendString), string.Empty);
            mRealMainSendString += strTail;
        }
        else if (string.IsNullOrEmpty(mRealMainSendString))
        {
            mRealMainSendString += NGUIText.StripSymbols(m_input_chat.value);
        }

        if (mShowAndSendMsgType == ChatDef.MessageType.tServer)
        {
            // The world channel allows one send per ten seconds of local time; inside that window
            // a hint is shown and the input keeps its text.
            if (Time.time - m_lastSendTime < 10f)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000826), true);
                return;
            }

            m_lastSendTime = Time.time;

            // The server-time countdown starts only if one is not already running;
            // ShowtServerDownCD displays it.
            if (!isCount)
            {
                m_tServerCD = Hero.MyHero.GameServerTime + 10u;
                isCount = true;
            }
        }

        // The assembled string is sent, not the raw input, and both are cleared afterwards.
        SendChatMessage(mRealMainSendString);
        m_input_chat.value = string.Empty;
        mRealMainSendString = string.Empty;

    }

    void OnSelectItem(ZalleVik.UIItemSlot selectItem)
    {
        if (selectItem != null)
        {
            // Selecting a bag item opens the GameTips form for that item.
            Item item = selectItem.GetItemData<Item>();
            if (item != null)
            {
                GameTipItem tiptemForm = ZalleVik.MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
                tiptemForm.SetItem(item, 7, true);
            }
        }
    }

    void OnClickSetting()
    {
        ZalleVik.MainUILayer.Instance.PushFormOne(ZalleVik.FormType.FORM_TYPE_MINICHAT_SETTING);
    }
}
