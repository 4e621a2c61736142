/*
 * Runs the main in-game screen. It shows the hero's portrait, HP, experience, level, fighting
 * power, map name, buffs, red-dot hints, network, battery and clock, the PK mode menu and the
 * quest/team panel, and it routes button clicks to other forms. OnOpen subscribes to the hero's
 * two attribute-change events and to the red-hint event, and starts repeating timers; OnClose
 * removes those subscriptions, so the two methods must stay paired. Redraws happen in three
 * places: OnReset rebuilds the portrait and hint state, the attribute callbacks switch on
 * attribute ids, and OnMPEventHandler switches on event types. Update polls every frame for the
 * holy well cooldown, the low-HP effect, the leader icon, the death countdown, FPS, limited-time
 * module red points and weapon decoration expiry. A static instance is set in Awake and cleared in
 * OnDestroy, and other code reaches this form through it.
 */
using UnityEngine;
using System.Collections;
using ZalleVik;
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Overrides the open, close, reset, update and event hooks of SpellContainerDirForm, so the base
/// behaviour always runs first in each override and this class adds its own widgets on top.
/// </summary>
public class MainView : SpellContainerDirForm
{
    /// <summary>
    /// Marked Serializable so the group of widget references can be assigned as one foldout in the
    /// Unity inspector; the same pattern is used for every nested struct below.
    /// </summary>
    [Serializable]
    public struct PlayerMainInfo
    {
        public UISprite HeadIcon;

        public UISlider Hp;
        public UILabel PlayerLevel;

        public UISlider expSlider;
        public UISprite expSp;
        public UILabel lblexp;
        public UILabel lbl_hp;
        public UILabel lbl_fighting1;
        public UILabel lbl_name;
        public UILabel lbl_exp;

        /// <summary>
        /// Shown by ShowExpFullTip when current experience exceeds the amount needed, and never at
        /// maximum level. In OnOpen its null check also gates the hiding of the unlock panel, the
        /// wing and direction widgets, and the spell-group toggle.
        /// </summary>
        public GameObject goLevelupTip;

        /// <summary>
        /// Toggled from Update every frame: active only while the hero has a team with members and
        /// the hero's guid equals the team's leader guid.
        /// </summary>
        public GameObject leaderObj;
    }
    public PlayerMainInfo _playerMainInfo;
    [Serializable]
    public struct GhostRewardInfo
    {
        /// <summary>
        /// Panel animated by WaitForMirrorQuestReward: it starts off to the left at x = -360,
        /// slides to the origin, holds, then slides back and is deactivated.
        /// </summary>
        public GameObject ghostQuestRewardObj;
        public UILabel ghostQuestRewardDesc;
        public UILabel ghostQuestRewardLbl;
        public UIItemGrid ghostQuestRewardGrid;
    }
    public GhostRewardInfo _ghostRewardInfo;

    [Serializable]
    public struct UnLockFunctionInfo
    {
        public GameObject functionUnlockDetailObj;
        public GameObject functionUnlockDiffObj;
        public UILabel functionUnlockTitle;

        public UISprite functionUnlockIcon;
        public UILabel functionUnlockDes;
    }
    public UnLockFunctionInfo _functionUnLockInfo;

    [Serializable]
    public struct MapDirGo
    {
        public GameObject gbDir;
        public UISprite dirSpr;
        public UISprite dirIcon;
    }
    public MapDirGo mapDirGo;

    [Serializable]
    public struct MainRedInfo
    {
        public GameObject gbRedTip;
        /// <summary>
        /// Aggregate hint that mirrors HaveActiveRedTip, so it must be refreshed after the five
        /// flags that method reads, as SetRedTip does last.
        /// </summary>
        public GameObject gbNavRedTip;
        public GameObject gbCharRedTip;
        public GameObject gbDemonRedTip;
        public GameObject gbGangRedTip;
        public GameObject activityRedPoint;
        public GameObject socialRedHint;
        public GameObject go_TeamApplyPoint;
        public GameObject questNewMsgPoint;
        public GameObject gbPetRedPoint;
        /// <summary>
        /// The three apply buttons are laid out side by side by ShowHinBtn according to which ones
        /// are active, so call ShowHinBtn after changing any of them.
        /// </summary>
        public GameObject gbFriendApplyHinBtn;
        public GameObject gbGangApplyHinBtn;
        public GameObject gbTeamApplyHinBtn;
        public GameObject gbPetRedTip;
    }
    public MainRedInfo _mainRedInfo;

    [Serializable]
    public struct SystemMainInfo
    {
        public UISprite iconSystemPower;
        public UISprite iconNetwork;
        public UILabel lblSystemTime;
    }
    public SystemMainInfo _systemMainInfo;

    [Serializable]
    public struct MineSmashInfo
    {
        public UILabel mineSmashNum;
        public UILabel mineSmashName;
        public UILabel mineSmashScore;
    }
    public MineSmashInfo _mineSmashInfo;

    [Serializable]
    public struct MapMainInfo
    {
        public GameObject litMapObj;
        public UITexture radarMap;
        public UILabel lblMapName;
    }
    public MapMainInfo _mapMainInfo;

    [Serializable]
    public struct BuffMainInfo
    {
        public UIItemGrid selfBuffGrid;
        public GameObject buffObj;
        public UIItemGrid buffGridDes;
        public GameObject pkBuff;
        public GameObject pkBuffDes;
        public UILabel lbl_PkBuffDes;
    }
    public BuffMainInfo _buffMainInfo;
    /// <summary>
    /// Reused scratch list for IsHaveRedPoint. Ids are collected here while a collection is
    /// enumerated and removed only after the loop ends, because removing entries during a foreach
    /// would invalidate the enumerator.
    /// </summary>
    List<uint> removeIndex = new List<uint>();

    [Serializable]
    public struct GuaJiInstanceInfo
    {
        public GameObject gbGuajiInstanceInfo;
        public UILabel lblGuajiInfl;
        public UISprite iconGuajiInfo;
        public GameObject gbAutoFight;
    }
    public GuaJiInstanceInfo _guaJiInstanceInfo;

    [Serializable]
    public struct HolyWell
    {
        public UISprite holyWellIcon;
        public UISprite holyWellCDbg;
        public UILabel CDTime;
        public UISprite holyWellAdd;
    }
    public HolyWell m_HolyWell;

    [Serializable]
    public struct NpcChatMainInfo
    {
        public GameObject npcChatGo;
        public UILabel npcName;
    }
    public NpcChatMainInfo _npcChatMainInfo;

    public GameObject m_FireSfx;
    public UILabel lblGameMode;
    public UILabel lblGuaJi;
    public UISprite spr_guaji;
    public GameObject btn_guaji;

    public UIToggle m_toggleQuest;
    public UIToggle m_toggleTeam;

    public GameObject questandteamGOMoveBtn;
    public GameObject questandteamGO;

    public GameObject rankingListObj;
    public UIItemGrid rankingListGrid;

    public GameObject stateSuccessSfx;
    public UILabel stateSuccessNote;

    public UILabel stateFailNote;
    public UISprite finfinishTask;
    public UISprite finfinishTask1;
    public GameObject sfx_58503_renwu;

    public UILabel lbl_teamTitle;
    public UILabel lbl_fps;

    public InstanceInfo instanceInfo;

    public GameObject m_TaskPanel;
    /// <summary>
    /// True while the task panel is at its shown position; OnClickShowHideTask flips it, and
    /// ShowQuestTrack only snaps the panel back when it is true.
    /// </summary>
    bool m_bInvsibleQuestPanel = true;
    public GameObject m_ShowHide;

    public GameObject biaojuButtonGO;

    public GameObject addPointBtn;

    public GameObject BenefitLvObj;

    public UIButton btnBiaoChe;
    /// <summary>
    /// Cached creature found by OnClickBiaoChe on its first click and used as the path target on
    /// later clicks; OnOpen clears it so a stale object from a previous map is not reused.
    /// </summary>
    LocatableController m_gbbiaoChe;
    StringBuilder fpsBuilder = new StringBuilder();
    /// <summary>
    /// FPS sampling state: DrawFps counts frames here and reports once at least
    /// m_UpdateShowDeltaTime seconds of real time have passed since m_LastUpdateShowTime.
    /// </summary>
    private int m_FrameUpdate = 0;
    private float m_LastUpdateShowTime = 0f;
    private float m_UpdateShowDeltaTime = 1f;

    public UIItemGrid gridSkillBuffer;
    public UILabel lblCoolDown;

    public GameObject gb_spell;
    public GameObject gb_wing;
    public UISprite iconWingRate;
    
    public MainMenu m_menu;
    public GameObject spellGroupObj;
    public SubMenu subMenu;
    public GameObject menuBag;
    public GameObject commanderBtnObj;
    public GameObject commonHint;
    public UILabel commonMessageLabel;
    public GameObject gbPkMenu;//模式按钮

    public GameObject gbsfxBlood;
    [HideInInspector]
    public ulong _npcchatObjGUID = 0;
    /// <summary>
    /// uint.MaxValue is a sentinel meaning no baseline yet: the first ShowExp call only sets the
    /// bar and stores the value, without showing a "+N" gain.
    /// </summary>
    uint m_oldExp = uint.MaxValue;
    /// <summary>
    /// -1 is a sentinel meaning no baseline level; OnOpen resets it so the first ShowLevelUp after
    /// opening records the level instead of playing a level-up.
    /// </summary>
    int m_oldLevel = -1;
    bool m_bClickgacha = false;
    [HideInInspector]
    public UILabel activeTime;
    static MainView mInstance;
    /// <summary>
    /// Time.time captured in OnOpen; ShowXianShiActivityTime subtracts the seconds elapsed since
    /// then from the activity's remaining time.
    /// </summary>
    float m_openTime;

    public GameObject talouBtn;

    public GameObject lowHP_sfx;

    public GameObject gbLeftContent;
    public GameObject gbrightContent;

    /// <summary>
    /// Starts as Portrait, so the first landscape reading in SetIphoneX counts as a change and
    /// applies an offset; later calls only move content when the orientation actually changes.
    /// </summary>
    ScreenOrientation xOrientation = ScreenOrientation.Portrait;
    public static MainView Instance
    {
        get
        {
            return mInstance;
        }
    }
    /// <summary>
    /// Reads storage slot 7. An empty slot shows the add button and clears the icon; an occupied
    /// slot hides the add button and loads the icon for the item's prototype id.
    /// </summary>
    void SetHolyWell()
    {
        Item m_flask = ((Hero)Hero.MyHero).GetItemStorage().GetItem(7);
        if (m_flask == null)
        {
            m_HolyWell.holyWellAdd.gameObject.SetActive(true);
            m_HolyWell.holyWellIcon.spriteName = String.Empty;
            return;
        }
        m_HolyWell.holyWellAdd.gameObject.SetActive(false);
        DataManager.GetItemIconPath(m_flask.m_pProto.itemId, m_HolyWell.holyWellIcon);
    }

    /// <summary>
    /// Called every frame from Update. The remaining time is 55 plus the slot-7 item's
    /// m_strengthenLevel minus the server time. For example, 1000 + 55 - 1030 gives 25, which is
    /// shown with the background raised to depth 3. Once the result is negative, the label hides
    /// and the depth returns to 1.
    /// </summary>
    void SetHolyWellCDTime()
    {
        Item m_flask = ((Hero)Hero.MyHero).GetItemStorage().GetItem(7);
        if (m_flask == null)
        {
            m_HolyWell.CDTime.text = string.Empty;
        }
        long cd = 55;
        long time = 0;
        if (m_flask == null)
        {
            return;
        }

        time = cd + m_flask.m_strengthenLevel - ((Hero)Hero.MyHero).GameServerTime;
        if (time < 0)
        {
            m_HolyWell.CDTime.gameObject.SetActive(false);
            m_HolyWell.holyWellCDbg.depth = 1;
        }
        else
        {
            m_HolyWell.CDTime.gameObject.SetActive(true);
            m_HolyWell.holyWellCDbg.depth = 3;
            m_HolyWell.CDTime.text = time.ToString();
        }
    }

    /// <summary>
    /// Map type 10 blocks opening the inventory here; the same guard appears in OnClickBagView,
    /// OnClickBloodBuy and OnClickHead.
    /// </summary>
    public void OnClickMedicine()
    {
        if (Hero.MyHero.mapInfo != null && Hero.MyHero.mapInfo.maptype != 10)
        {
            SystemInventoryForm from = (SystemInventoryForm)MainUILayer.Instance.PushForm(FormType.FORM_TYPE_SYSTEM_INVENTORY);
            from.OnClickMedicine();
        }
    }

    /// <summary>
    /// Passing true activates both the quest/team panel and its move button; passing false hides
    /// both, as DisplayMirrorQuestRewardAnim does while its reward panel is on screen.
    /// </summary>
    public void SetQuestPanelHide(bool isDisplay)
    {
        questandteamGO.SetActive(isDisplay);
        questandteamGOMoveBtn.SetActive(isDisplay);
    }
    public void SetSpellGroupAndFunctionUnlockHide(bool isHide)
    {
        spellGroupObj.SetActive(!isHide);
    }
    /// <summary>
    /// Builds the reward grid from an experience entry when rewardExp &gt; 0, plus one entry for
    /// each nonzero rewardMoney[i], typed by moneyTye[i] at the same index; moneyTye must be at
    /// least as long as rewardMoney. Example: rewardExp 0, rewardMoney {0, 50}, moneyTye {1, 2}
    /// gives one entry of currency 2 with amount 50. With no entries, the no-reward text is shown
    /// and the grid is emptied.
    /// </summary>
    public void DisplayMirrorQuestRewardAnim(uint rewardExp,uint[] rewardMoney,uint[] moneyTye,uint spenttime,uint finishNum,uint timeLimit)
    {
        SetQuestPanelHide(false);
        this._ghostRewardInfo.ghostQuestRewardObj.SetActive(true);
        this._ghostRewardInfo.ghostQuestRewardDesc.text = string.Format(DataManager.GetStringLangById(98321007), finishNum, timeLimit);
        List<UIItemData> rewards = new List<UIItemData>();
        if (rewardExp > 0)
        {
            UIGameItemData data = new UIGameItemData();
            data.currencyType = CurrencyType.eExp;
            data.number = rewardExp;
            rewards.Add(data);
        }
        for (int i = 0; i < rewardMoney.Length; i++)
        {
            if (rewardMoney[i] > 0)
            {
                UIGameItemData data = new UIGameItemData();
                data.currencyType = (CurrencyType)moneyTye[i];
                data.number = rewardMoney[i];
                rewards.Add(data);
            }
        }
        if (rewards.Count == 0)
        {
            this._ghostRewardInfo.ghostQuestRewardLbl.text = DataManager.GetStringLangById(98321008);
            this._ghostRewardInfo.ghostQuestRewardGrid.DataProvider = null;
        }
        else
        {
            this._ghostRewardInfo.ghostQuestRewardLbl.text = DataManager.GetStringLangById(520000533);//恭喜获得
            this._ghostRewardInfo.ghostQuestRewardGrid.DataProvider = rewards;
        }
        this.StartCoroutine(this.WaitForMirrorQuestReward());
    }
    /// <summary>
    /// Timeline: the panel is placed at x = -360, waits 0.5 s, slides in over 0.5 s, holds for 3 s,
    /// slides out over 0.5 s, and after 1 s more the quest panel returns and the reward panel is
    /// hidden, about 5 s in all.
    /// </summary>
    IEnumerator WaitForMirrorQuestReward()
    {
        this._ghostRewardInfo.ghostQuestRewardObj.transform.localPosition = new Vector3(-360, 0, 0);
        yield return new WaitForSeconds(0.5f);
        TweenPosition.Begin(this._ghostRewardInfo.ghostQuestRewardObj, 0.5f, Vector3.zero);
        yield return new WaitForSeconds(3);
        TweenPosition.Begin(this._ghostRewardInfo.ghostQuestRewardObj, 0.5f, new Vector3(-360, 0, 0));
        yield return new WaitForSeconds(1);
        SetQuestPanelHide(true);
        this._ghostRewardInfo.ghostQuestRewardObj.SetActive(false);
    }

    override public FormType GetFormType()
    {
        return FormType.FORM_TYPE_MAINVIEW;
    }

    /// <summary>
    /// Returns false for the listed map types and subtype 12, and true otherwise; RefreshMapName
    /// and RefreshMapTipName append the instance SID to the map name only when this returns true.
    /// </summary>
    public bool IsCanThread()
    {
        if (Hero.MyHero.mapInfo.maptype == 3 || Hero.MyHero.mapInfo.maptype == 3
             || Hero.MyHero.mapInfo.maptype == 8
             || Hero.MyHero.mapInfo.subType == 12)
        {
            return false;
        }
        if(Hero.MyHero.mapInfo.maptype == 3 || Hero.MyHero.mapInfo.maptype == 2
            || Hero.MyHero.mapInfo.maptype == 5 || Hero.MyHero.mapInfo.maptype == 9)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// With no text, the method plays a sound and shows the finish sprite right away; with text, it
    /// only sets the success note. Both paths hand off to ShowQuestState with the failure flag.
    /// </summary>
    public void DisplayQuestStateNote( string str = null, bool isFailed = false)
    {
        if (str == null)
        {
            AudioController.Play("ui_19");
            finfinishTask.gameObject.SetActive(true);
       }
        else
        {
            this.stateSuccessNote.text = str;
        }
        this.StartCoroutine(ShowQuestState(isFailed));
    }

    /// <summary>
    /// Waits one frame at a time until this form is the topmost shown form, so the note is not
    /// played behind another window. On map type 2 subtype 37, the second sprite is used, with
    /// "tzcg" on success or "tzsb" on failure; elsewhere the first sprite is shown. After a
    /// 2-second effect, both sprites are hidden.
    /// </summary>
    public IEnumerator ShowQuestState(bool isFailed)
    {
        {
            while (true)
            {
                if (!MainUILayer.Instance.IsTopmostFormInShowByType(GetFormType()))
                {
                    yield return new WaitForEndOfFrame();
                    continue;
                }
                if (Hero.MyHero.mapInfo.maptype == 2 && Hero.MyHero.mapInfo.subType == 37)
                {
                    finfinishTask1.gameObject.SetActive(true);
                    if (!isFailed)
                    {
                        finfinishTask1.spriteName = "tzcg";
                    }
                    else
                    {
                        finfinishTask1.spriteName = "tzsb";
                    }
                }
                else
                {
                    finfinishTask.gameObject.SetActive(true);
                }
                this.sfx_58503_renwu.SetActive(true);
                stateSuccessNote.alpha = 1.0f;
                yield return new WaitForSeconds(2);
                this.sfx_58503_renwu.SetActive(false);
                finfinishTask.gameObject.SetActive(false);
                finfinishTask1.gameObject.SetActive(false);
                break;
            }
        }
    }

    /// <summary>
    /// Picks the fail or success label text from the language table and starts the matching fade
    /// coroutine. OnOpen sets both labels' alpha to 0, so each coroutine first restores it to 1.
    /// </summary>
    public void DisplayChanllengeStateNote(bool isFailed)
    {
        if (isFailed)
        {
            stateFailNote.text = DataManager.GetStringLangById(520000455);//挑战失败
            this.StartCoroutine(ShowChanllengeFailState());
        }
        else
        {
            stateSuccessNote.text = DataManager.GetStringLangById(520000454);//挑战成功
            this.StartCoroutine(ShowChanllengeSuccessState());
        }
    }

    /// <summary>
    /// Shows the success effect and note at full alpha for 1 s, fades the note to 0 over 0.5 s, and
    /// then turns the effect off.
    /// </summary>
    public IEnumerator ShowChanllengeSuccessState()
    {
        stateSuccessSfx.SetActive(true);
        stateSuccessNote.alpha = 1.0f;
        yield return new WaitForSeconds(1);
        TweenAlpha.Begin(stateSuccessNote.gameObject, 0.5f, 0);
        yield return new WaitForSeconds(0.5f);
        stateSuccessSfx.SetActive(false);
    }
    public IEnumerator ShowChanllengeFailState()
    {
        stateFailNote.alpha = 1.0f;
        yield return new WaitForSeconds(1);
        TweenAlpha.Begin(stateFailNote.gameObject, 0.5f, 0);
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Runs OnClose before OnOpen so the attribute and red-hint handlers are removed before OnOpen
    /// adds them again, which keeps each handler subscribed once; Dirty then schedules a redraw.
    /// </summary>
    public override bool ReOpen()
    {
        this.OnClose();
        this.OnOpen();
        Dirty();
        return true;
    }



    /// <summary>
    /// Called from Update on devices the app flags. LandscapeLeft shifts the left content 50 units
    /// right, and LandscapeRight shifts the right content 50 units left. Any other orientation is
    /// stored without moving anything.
    /// </summary>
    public void SetIphoneX(ScreenOrientation ori)
    {
        if (xOrientation != ori)
        {
            xOrientation = ori;
            if (xOrientation == ScreenOrientation.LandscapeLeft)
            {
                gbLeftContent.transform.localPosition = new Vector3(50, 0, 0);
                gbrightContent.transform.localPosition = new Vector3(0, -357.9f, 0);
            }
            else if (xOrientation == ScreenOrientation.LandscapeRight)
            {
                gbrightContent.transform.localPosition = new Vector3(-50, -357.9f, 0);
                gbLeftContent.transform.localPosition = new Vector3(0, 0, 0);
            }
        }
    }
    override protected void OnOpen()
    {
        base.OnOpen();
        SetHolyWell();
        this.m_openTime = Time.time;
        SubMenu.Instance.SetGangView();

        // Instance is this same form, set in Awake, so this hides its own fire effect.
        Instance.m_FireSfx.SetActive(false);
        if (_playerMainInfo.goLevelupTip != null)
        {
            this._playerMainInfo.goLevelupTip.SetActive(false);
            _functionUnLockInfo.functionUnlockDetailObj.SetActive(false);
            gb_wing.SetActive(false);
            // When hero attribute 21 equals 2, the spell group is hidden. The same test parks the
            // quest panel off to the side further down and drives the quest panel's visibility in
            // myOnAtrDataChanged.
            if (Hero.MyHero.GetI32Value(21) == 2)
            {
                NGUITools.SetActive(gb_spell, false);
            }
            else
            {
                NGUITools.SetActive(gb_spell, true);
            }
            mapDirGo.gbDir.SetActive(false);
        }

        if (lbl_fps != null)
        {
            NGUITools.SetActive(lbl_fps.gameObject, AppGame.Instance.isShowFps);
        }
        this.m_bClickgacha = false;
        if (gridSkillBuffer != null)
        {
            gridSkillBuffer.DataProvider = null;
        }
       (Hero.MyHero as Hero).onAttrDataChanged += myOnAtrDataChanged;
       Hero.MyHero.selfValueMaskObject.onAttrDataChanged += mySelfOnAtrDataChanged;

        this.m_oldLevel = -1;

        ShowTeamTip();
        SetSpellGroupAndFunctionUnlockHide(false);

        subMenu.ResetMenus();
        // When the map type can be left as a normal instance, the main menu is shown only for
        // ghost type 2; on maps that cannot be left, it is always shown and reset.
        if (DataManager.CanLeaveInstanceMapType((MapInfo.EMAPTYPE)Hero.MyHero.mapInfo.maptype, MapInfo.EMAPSUBTYPE.MST_NORMAL))
        {
            if (Hero.MyHero.ghostMapGUID.GHOSTTYPE == 2)
            {
                m_menu.gameObject.SetActive(true);
                m_menu.ResetMenus();
            }
            else
            {
                m_menu.gameObject.SetActive(false);
            }
        }
        else
        {
            m_menu.gameObject.SetActive(true);
            m_menu.ResetMenus();
        }
        
        ShowSystemInfo();

        // ShowSystemInfo was just called directly, so its repeat waits 5 s and then runs every 5
        // s. UpdateInstanceOpenTip starts immediately and repeats every 3 s.
        InvokeRepeating("ShowSystemInfo", 5, 5);
        InvokeRepeating("UpdateInstanceOpenTip", 0, 3f);
        GameSession.Instance.m_InstanceSecGetReward = false;

        if (MiniMapTable.Instance != null)
        {
            MiniMapTable.Instance.Config();
        }

        this.RefreshMapName();
        NGUITools.SetActive(this.biaojuButtonGO, false);
        NGUITools.SetActive(this.addPointBtn, false);
        this.stateSuccessNote.alpha = 0.0f;
        this.stateFailNote.alpha = 0.0f;
        this.stateSuccessSfx.SetActive(false);
        this.finfinishTask.gameObject.SetActive(false);
        this.finfinishTask1.gameObject.SetActive(false);

        this.sfx_58503_renwu.SetActive(false);

        Hero.MyHero.m_comboSpell = 0;

        _mainRedInfo.questNewMsgPoint.SetActive(SystemQuestView.ShowAllPoint());
        _ghostRewardInfo.ghostQuestRewardObj.SetActive(false);
        commanderBtnObj.SetActive(false);
        btn_guaji.SetActive(true);
        
        SpellForm.Instance.Open();
        // Map types 8, 9, 10 and 11 hide the auto-fight button and park the quest panel at x =
        // -360 with its move button at x = -300. Type 9 also fills the ranking list; other maps
        // place the panel according to hero attribute 21.
        if (Hero.MyHero.mapInfo.maptype == 8)
        {
            btn_guaji.SetActive(false);
            questandteamGO.gameObject.transform.localPosition = new Vector3(-360, 0, 0);
            questandteamGOMoveBtn.transform.localPosition = new Vector3(-300, 152, 0);
            NGUITools.SetActive(rankingListObj, false);
        }
        else if (Hero.MyHero.mapInfo.maptype == 9)
        {
            btn_guaji.SetActive(false);
            questandteamGO.gameObject.transform.localPosition = new Vector3(-360, 0, 0);
            questandteamGOMoveBtn.transform.localPosition = new Vector3(-300, 152, 0);
            NGUITools.SetActive(rankingListObj, true);
            List<UIItemData> items = new List<UIItemData>();
            // At most the first 8 ranking entries are shown; a list of 5 shows 5 rows, and an
            // empty list gives an empty grid.
            int length = Math.Min(8, ServerDataCache.Instance._ArenaSmashInfos.Count);
            for (int i = 0; i < length; i++)
            {
                items.Add(ServerDataCache.Instance._ArenaSmashInfos[i]);
            }
            this.rankingListGrid.DataProvider = items;
            _mineSmashInfo.mineSmashName.text = Hero.MyHero.Name;
            _mineSmashInfo.mineSmashNum.text = DataManager.GetStringLangById(520000032);
            _mineSmashInfo.mineSmashScore.text = "0";
            // Finds the hero's entry by matching playerId with GuidLow and shows its 1-based rank,
            // so index 2 displays "3". If there is no match, the default text from string
            // 520000032 and a score of "0" remain.
            for (int i = 0; i < ServerDataCache.Instance._ArenaSmashInfos.Count; i++)
            {
                if (ServerDataCache.Instance._ArenaSmashInfos[i].playerId == Hero.MyHero.GuidLow)
                {
                    _mineSmashInfo.mineSmashNum.text = (i+1).ToString();
                    _mineSmashInfo.mineSmashScore.text = ServerDataCache.Instance._ArenaSmashInfos[i].score.ToString();
                    _mineSmashInfo.mineSmashName.text = Hero.MyHero.Name;
                }
            }
        }
        else if(Hero.MyHero.mapInfo.maptype == 10 || Hero.MyHero.mapInfo.maptype == 11)
        {
            // The commander button appears only on map type 11 subtype 0, and only when the league
            // handler names this hero as commander.
            if (Hero.MyHero.mapInfo.maptype == 11 && Hero.MyHero.mapInfo.subType == 0 && Hero.MyHero.GameServerSession.m_leagueHandler.m_commander == Hero.MyHero.GuidLow)
            {
                commanderBtnObj.SetActive(true);
            }
            btn_guaji.SetActive(false);
            NGUITools.SetActive(rankingListObj, false);
            questandteamGO.gameObject.transform.localPosition = new Vector3(-360, 0, 0);
            questandteamGOMoveBtn.transform.localPosition = new Vector3(-300, 152, 0);
        }
        else
        {
            NGUITools.SetActive(questandteamGO, true);
            NGUITools.SetActive(rankingListObj, false);
            int curState = ((Hero)Hero.MyHero).GetI32Value(21);
            if (curState == 2)
            {
                questandteamGO.gameObject.transform.localPosition = new Vector3(-360, 0, 0);
                questandteamGOMoveBtn.transform.localPosition = new Vector3(-300, 152, 0);
            }
            else
            {
                questandteamGO.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                questandteamGOMoveBtn.transform.localPosition = new Vector3(18, 152, 0);
                questandteamGOMoveBtn.transform.localRotation = Quaternion.identity;
                m_toggleQuest.value = true;

                SetNextTable("QuestTable", false);
            }
        }
        SetCurClass();
        SetRedTip();
        this.m_gbbiaoChe = null;
        gbPkMenu.SetActive(false);

        MPEventManager.Instance.onMPRedHintEvent += OnMPRedHintHandler;
        ShowSocialRedHint();
        ShowApplyFriendHin();
        ShowHinBtn();
        // Without 3D camera support, the view is forced to 2D; otherwise it follows either the
        // current 3D state or the user's stored preference.
        if (!CameraController.Instance.Can3DCamera)
        {
            LockView(false);
        }
        else
        {
            LockView(AppGame.Instance.Is3DCamera || AppGame.Instance.CustomIs3DCamera);
        }
        ShowGuaJi();
        XianShiBtn.SetActive(false);
        XianShiTime.text = string.Empty;
        ShowXianShiBtn();
        gb_LianZhan.SetActive(false);
        lbl_LianZhanNum.text = string.Empty;
        sfx_58149_lz1.SetActive(false);
        sfx_58149_lz2.SetActive(false);
        sfx_58149_lz3.SetActive(false);
        GangBossDamageRank.SetActive(false);

        _buffMainInfo.pkBuff.SetActive(false);
        _buffMainInfo.pkBuffDes.SetActive(false);

        instanceInfo.lblLeavInstanceTime.gameObject.SetActive(false);
        // The PK buff check runs once, 2 s after opening; later changes come through attribute 34
        // in myOnAtrDataChanged.
        Invoke("ShowPkBuff", 2f);

        ShowUIInLingdiZhan();
    }
    void OnClickGoogleRank()
    {
    }
    void OnClickShowGooleAchievement()
    {
    }
    void OnClickShowGooleRank()
    {
    }

    public GameObject GangBossDamageRank;
    public UIItemGrid GangBossDamageRankGrid;
    public List<UIItemData> m_GangBossRankList = new List<UIItemData>();

    public GangBossDamageRankData m_MyHeroGangBossRankData;
    public UILabel lbl_GangBossDamageRankMyHeroName;
    public UILabel lbl_GangBossDamageRankMyHeroRank;
    public UILabel lbl_GangBossDamageRankMyHeroDamage;

    /// <summary>
    /// Runs only on map type 5 when a rank list exists. If the quest panel is expanded (move button
    /// rotation y below 90), the panel is collapsed first. The hero's damage share is multiplied by
    /// 100 and printed with two decimals, so 0.1234 shows "12.34%". The rank panel hides after 10
    /// s.
    /// </summary>
    IEnumerator ShowGangBossDamageRank()
    {
        if (Hero.MyHero.mapInfo.maptype == 5 && m_GangBossRankList != null)
        {
            GangBossDamageRank.SetActive(true);
            if (questandteamGOMoveBtn.transform.localEulerAngles.y < 90f)
            {
                TweenRotation.Begin(questandteamGOMoveBtn, 0.3f, Quaternion.Euler(0, 180, 0));
                TweenPosition.Begin(questandteamGO, 0.3f, new Vector3(-360, 0, 0));
            }
            GangBossDamageRankGrid.DataProvider = m_GangBossRankList;
            if (m_MyHeroGangBossRankData != null)
            {
                lbl_GangBossDamageRankMyHeroName.text = ((Hero)Hero.MyHero).Name;
                lbl_GangBossDamageRankMyHeroRank.text = m_MyHeroGangBossRankData.m_rank.ToString();
                lbl_GangBossDamageRankMyHeroDamage.text = string.Format("{0}{1}", (m_MyHeroGangBossRankData.m_Damage * 100).ToString("f2"), "%");
            }

            yield return new WaitForSeconds(10);
            GangBossDamageRank.SetActive(false);
        }
    }
    public GameObject sfx_58149_lz1;
    public GameObject sfx_58149_lz2;
    public GameObject sfx_58149_lz3;
    public GameObject gb_LianZhan;
    public UILabel lbl_LianZhanNum;

    /// <summary>
    /// Applies on map types 10 and 11 or subtype 41. Self attribute 34 is read as unsigned; a count
    /// above zero shows the number and starts the pulse animation, and zero clears and hides it.
    /// </summary>
    void ShowLianZhan()
    {
        if (Hero.MyHero.mapInfo.maptype == 10 || Hero.MyHero.mapInfo.maptype == 11 || Hero.MyHero.mapInfo.subType == 41)
        {
            if ((uint)Hero.MyHero.selfValueMaskObject.GetI32Value(34) > 0)
            {
                gb_LianZhan.SetActive(true);
                lbl_LianZhanNum.text = Hero.MyHero.selfValueMaskObject.GetI32Value(34).ToString();
                StartCoroutine(ShowLianZhanNum());
            }
            else
            {
                gb_LianZhan.SetActive(false);
                lbl_LianZhanNum.text = string.Empty;
            }
        }
    }
    /// <summary>
    /// Picks a tier from self attribute 34: 3 to 5 pulses the label to 1.5x and shows effect 1, 6
    /// to 10 pulses to 2x with effect 2, and above 10 pulses to 2.5x with effect 3. Each pulse
    /// scales up over 0.1 s, waits 0.15 s, then returns to 1x. Counts of 1 or 2 get no animation.
    /// </summary>
    IEnumerator ShowLianZhanNum()
    {
        if ((uint)Hero.MyHero.selfValueMaskObject.GetI32Value(34) > 2 && (uint)Hero.MyHero.selfValueMaskObject.GetI32Value(34) < 6)
        {
            TweenScale.Begin(lbl_LianZhanNum.gameObject, 0.1f, new Vector3(1.5f, 1.5f, 1.5f));
            yield return new WaitForSeconds(0.15f);
            TweenScale.Begin(lbl_LianZhanNum.gameObject, 0.1f, new Vector3(1, 1, 1));
            sfx_58149_lz1.SetActive(true);
            sfx_58149_lz2.SetActive(false);
            sfx_58149_lz3.SetActive(false);
        }
        else if ((uint)Hero.MyHero.selfValueMaskObject.GetI32Value(34) > 5 && (uint)Hero.MyHero.selfValueMaskObject.GetI32Value(34) < 11)
        {
            TweenScale.Begin(lbl_LianZhanNum.gameObject, 0.1f, new Vector3(2, 2, 2));
            yield return new WaitForSeconds(0.15f);
            TweenScale.Begin(lbl_LianZhanNum.gameObject, 0.1f, new Vector3(1, 1, 1));
            sfx_58149_lz1.SetActive(false);
            sfx_58149_lz2.SetActive(true);
            sfx_58149_lz3.SetActive(false);
        }
        else if ((uint)Hero.MyHero.selfValueMaskObject.GetI32Value(34) > 10)
        {
            TweenScale.Begin(lbl_LianZhanNum.gameObject, 0.1f, new Vector3(2.5f, 2.5f, 2.5f));
            yield return new WaitForSeconds(0.15f);
            TweenScale.Begin(lbl_LianZhanNum.gameObject, 0.1f, new Vector3(1, 1, 1));
            sfx_58149_lz1.SetActive(false);
            sfx_58149_lz2.SetActive(false);
            sfx_58149_lz3.SetActive(true);
        }
    }

    public GameObject XianShiBtn;
    public UILabel XianShiTime;
    Activity m_Activity;
    /// <summary>
    /// Called every frame from Update. The remaining time is the activity's mRemainTime minus the
    /// whole seconds since the form opened; 3725 s formats as 3725/3600 = 1, (3725-3600)/60 = 2 and
    /// 3725%60 = 5, shown as "01:02:05". At zero or below, the button hides and "00:00:00" is
    /// shown.
    /// </summary>
    void ShowXianShiActivityTime()
    {
        if (m_Activity != null && m_Activity != null)
        {
            int restTime = (int)m_Activity.mRemainTime - (int)(Time.time - m_openTime);
            if (restTime > 0)
            {
                int mHour = restTime / 3600;
                int mMint = (restTime - mHour * 3600) / 60;
                XianShiTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", mHour, mMint, restTime % 60);
            }
            else
            {
                XianShiBtn.SetActive(false);
                XianShiTime.text = string.Format("00:00:00");
            }
        }
    }

    void ShowXianShiBtn()
    {
    }

    /// <summary>
    /// Lays out the active apply buttons in the fixed order friend, gang, team, starting at x =
    /// -240 and stepping 80 at y = 190. With only the gang and team buttons active, gang goes to
    /// -240 and team to -160.
    /// </summary>
    public void ShowHinBtn()
    {
        List<GameObject> btnHin = new List<GameObject>();
        btnHin.Clear();
        if (_mainRedInfo.gbFriendApplyHinBtn.activeSelf)
        {
            btnHin.Add(_mainRedInfo.gbFriendApplyHinBtn);
        }
        if (_mainRedInfo.gbGangApplyHinBtn.activeSelf)
        {
            btnHin.Add(_mainRedInfo.gbGangApplyHinBtn);
        }
        if (_mainRedInfo.gbTeamApplyHinBtn.activeSelf)
        {
            btnHin.Add(_mainRedInfo.gbTeamApplyHinBtn);
        }
        for (int i = 0; i < btnHin.Count; i++)
        {
            btnHin[i].gameObject.transform.localPosition = new Vector3(-240 + i * 80, 190, 0);
        }
    }

    /// <summary>
    /// Search radius for OnClickSwitchTarget, used for both creatures and players.
    /// </summary>
    float Max_SwitchDis = 18.0f;
    static System.Comparison<LocatableController> ow;
    [HideInInspector]
    public int swithIndex = 0;

    public GameObject gbViewlock;
    public GameObject gbViewFree;

    /// <summary>
    /// Shows the free-view icon in 3D and the lock icon otherwise; LockView calls this last so the
    /// icons match the mode it settled on.
    /// </summary>
    void Set3DCameraSet(bool is3D)
    {
        this.gbViewFree.SetActive(is3D);
        this.gbViewlock.SetActive(!is3D);
    }

    void OnClickEnterSelIns()
    {
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEWSECRET);
    }

    /// <summary>
    /// Shows the benefit panel and marks it dirty on map types 1, 4 and 5, and hides it on all
    /// other maps; a missing mapInfo returns without changing anything.
    /// </summary>
    public void ShowBenefitLv()
    {
        if (Hero.MyHero.mapInfo == null)
        {
            return;
        }

        if ((Hero.MyHero.mapInfo != null && Hero.MyHero.mapInfo.maptype == 1) ||
            (Hero.MyHero.mapInfo.maptype == 4) ||
            (Hero.MyHero.mapInfo.maptype == 5))
        {
            BenefitLvObj.SetActive(true);
            BenefitLvObj.GetComponent<BenefitLvPanel>().Dirty();
        }
        else
        {
            BenefitLvObj.SetActive(false);
        }
    }

    /// <summary>
    /// True when any of the demon, character, gang, pet point or pet tip hints is active; it reads
    /// activeSelf, so those hints must be set before this is called.
    /// </summary>
    public bool HaveActiveRedTip()
    {
        return this._mainRedInfo.gbDemonRedTip.activeSelf
            || this._mainRedInfo.gbCharRedTip.activeSelf
            || this._mainRedInfo.gbGangRedTip.activeSelf
            || this._mainRedInfo.gbPetRedPoint.activeSelf 
            || this._mainRedInfo.gbPetRedTip.activeSelf;
    }

    /// <summary>
    /// True when any of the six listed red-hint flags is set; it drives the social hint and is
    /// refreshed by OnMPRedHintHandler.
    /// </summary>
    bool HasSocialRedTip
    {
        get
        {
            if (RedHintPointMgr.GetRedHintFlags(MPETypes.HasMailRedTip)
                || RedHintPointMgr.GetRedHintFlags(MPETypes.HasWhisperMsgRedTip)
                || RedHintPointMgr.GetRedHintFlags(MPETypes.RED_HINT_BEGIN)
                || RedHintPointMgr.GetRedHintFlags(MPETypes.HasApplyFriendRedTip)
                || RedHintPointMgr.GetRedHintFlags(MPETypes.HasMailGiftRedTip)
                || RedHintPointMgr.GetRedHintFlags(MPETypes.HasWhisperMsgRedTipSys))
            {
                return true;
            }
            return false;
        }
    }
    bool HasNewFriendHit
    {
        get
        {
            if (RedHintPointMgr.GetRedHintFlags(MPETypes.HasApplyFriendRedTip))
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// The refuse-friend-invite setting takes priority: while it is on, the friend apply button
    /// stays hidden even when an application is pending.
    /// </summary>
    void ShowApplyFriendHin()
    {
        if (!GameSetting.Instance.m_refuseFriendInvite)
        {
            _mainRedInfo.gbFriendApplyHinBtn.SetActive(HasNewFriendHit);
        }
        else
        {
            _mainRedInfo.gbFriendApplyHinBtn.SetActive(false);
        }
    }
    void ShowSocialRedHint()
    {
        if (this._mainRedInfo.socialRedHint != null)
        {
            this._mainRedInfo.socialRedHint.SetActive(HasSocialRedTip);
        }
    }
    /// <summary>
    /// Recomputes each hint from its source check; the navigation hint is set last because
    /// HaveActiveRedTip reads the flags set above it. gbRedTip and gbCharRedTip are both driven by
    /// the same CharacterBagForm check.
    /// </summary>
    public void SetRedTip()
    {
        if (DataManager.IsBenefitRedTip())
        {
            m_menu.gbRdBenefit.SetActive(true);
        }
        else
        {
            m_menu.gbRdBenefit.SetActive(false);
        }

        if (CharacterBagForm.HaveActiveRedTip())
        {
            _mainRedInfo.gbRedTip.SetActive(true);
        }
        else
        {
            _mainRedInfo.gbRedTip.SetActive(false);
        }

        if (CharacterBagForm.HaveActiveRedTip())
        {
            this._mainRedInfo.gbCharRedTip.SetActive(true);
        }
        else
        {
            this._mainRedInfo.gbCharRedTip.SetActive(false);
        }

        _mainRedInfo.gbPetRedPoint.SetActive(ShowPetRedPiont1() || ShowPetRedPiont2());
        
        if (SystemAchievementView.HaveActiveRedTip())
        {
            this._mainRedInfo.gbDemonRedTip.SetActive(true);
        }
        else
        {
            this._mainRedInfo.gbDemonRedTip.SetActive(false);
        }

        if (SystemGangView.HaveActiveRedTipInGang())
        {
            this._mainRedInfo.gbGangRedTip.SetActive(true);
        }
        else
        {
            this._mainRedInfo.gbGangRedTip.SetActive(false);
        }

        if (GangHallView.HaveApplyPlayer())
        {
            this._mainRedInfo.gbGangApplyHinBtn.SetActive(true);
        }
        else
        {
            this._mainRedInfo.gbGangApplyHinBtn.SetActive(false);
        }

        if (RedHintPointMgr.HaveEggToPet() || RedHintPointMgr.HaveEquipPet() || RedHintPointMgr.HaveSoleToEgg())
        {
            this._mainRedInfo.gbPetRedTip.SetActive(true);
        }
        else
        {
            this._mainRedInfo.gbPetRedTip.SetActive(false);
        }

        if (HaveActiveRedTip())
        {
            this._mainRedInfo.gbNavRedTip.SetActive(true);
        }
        else
        {
            this._mainRedInfo.gbNavRedTip.SetActive(false);
        }
    }

    /// <summary>
    /// For each owned mount with a template and a talent level below 4, the method scans bag slots
    /// 20 up to 20 + bag capacity - 1 for the talent's first consume item of item type 30. It
    /// returns true once the hero's total count of that item reaches the required number.
    /// </summary>
    public static bool ShowPetRedPiont()
    {
        List<UIItemData> listdata = new List<UIItemData>();
        bool isCanLevelupPet = false;
        foreach (KeyValuePair<uint, UIItemData> kv in Hero.MyHero.m_lstMountStruct)
        {
            MountStruct mount = (MountStruct)kv.Value;
            if (!mount.bHave)
            {
                continue;
            }

            ItemPet m_mount = null;
            if (!ItemPet.mTemplateList.TryGetValue(mount.m_nMountId, out m_mount) || m_mount.ismount == 0)
            {
                continue;
            }

            ItemPetTalent tal = ItemPetTalent.GetPetTalent(mount.m_nMountId, mount.m_nTalent);
            if (tal != null && tal.level < 4)
            {
                UIGameItemData talItemData = Item.CreateGameItemData(tal.consumeItemId1, tal.consumeItemCount1);
                if (talItemData != null)
                {
                    for (uint i = 20; i < 20 + Hero.MyHero.GetItemStorage().GetBagCapacity(); i++)
                    {
                        Item item1 = Hero.MyHero.GetItemStorage().GetItem(i);
                        if (item1 != null && item1.m_pProto.itemId == tal.consumeItemId1)
                        {
                            if (item1 != null && item1.GetItemType() == 30)
                            {
                                uint count = Hero.MyHero.GetItemStorage().GetItemCount(item1.GetItemId(), false);
                                if (count >= talItemData.number)
                                {
                                    isCanLevelupPet = true;
                                    break;
                                }
                            }
                        }
                        if (isCanLevelupPet)
                        {
                            break;
                        }
                    }
                }
            }
        }
        return isCanLevelupPet;
    }

    /// <summary>
    /// Returns false unless module 77 can be entered. The method builds a list in which every entry
    /// of m_lstMountStruct counts as owned, then adds unowned placeholders at talent 1 for mount
    /// templates not yet in the list. It returns true at the first owned mount below talent 4 whose
    /// consume items suffice, or the first unowned mount whose egg count and material count both
    /// meet the egg template.
    /// </summary>
    public static bool ShowPetRedPiont1()
    {
        if (!UnityHelper.CheckCanEnter(77))
        {
            return false;
        }
        List<MountStruct> lstMounts = new List<MountStruct>();
        foreach (KeyValuePair<uint, UIItemData> kv in Hero.MyHero.m_lstMountStruct)
        {
            MountStruct mount = (MountStruct)kv.Value;
            mount.bHave = true;
            ItemPet m_mount;
            if (ItemPet.mTemplateList.TryGetValue(mount.m_nMountId, out m_mount) && m_mount.ismount != 0)
            {
                mount.m_eggId = m_mount.itemeggId;

                lstMounts.Add(mount);
            }
        }

        foreach (KeyValuePair<uint, ItemPet> kv in ItemPet.mTemplateList)
        {
            ItemPet petId = kv.Value;
            if (petId.ismount != 0)
            {
                bool isExit = false;
                foreach (var item in lstMounts)
                {
                    MountStruct ms = item;
                    if (ms.m_nMountId == petId.itemid)
                    {
                        isExit = true;
                        break;
                    }
                }

                if (!isExit)
                {
                    MountStruct mount = new MountStruct();
                    mount.bHave = false;
                    mount.isUse = false;
                    mount.m_nTalent = 1;
                    mount.m_nPetSpell = petId.speed;
                    mount.m_nMountId = petId.itemid;
                    mount.m_eggId = petId.itemeggId;
                    lstMounts.Add(mount);
                }
            }
        }

        for (int i = 0; i < lstMounts.Count; i++)
        {
            ItemPetTalent tal = ItemPetTalent.GetPetTalent(lstMounts[i].m_nMountId, lstMounts[i].m_nTalent);
            if (tal == null) continue;

            if (lstMounts[i].bHave)
            {
                if (Hero.MyHero.GetItemStorage().GetItemCount(tal.consumeItemId1) >= tal.consumeItemCount1 && lstMounts[i].m_nTalent<4)
                {
                    return true;
                }
            }
            else
            {
                ItemEgg mountEgg;
                if (ItemEgg.mTemplateList.TryGetValue(lstMounts[i].m_eggId, out mountEgg))
                {
                    if (Hero.MyHero.GetItemStorage().GetItemCount(mountEgg.itemid) >= mountEgg.needEggCount)
                    {
                        if (Hero.MyHero.GetItemStorage().GetItemCount(mountEgg.matitemid) >= mountEgg.matcount)
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Walks the class-filtered mTemplateList, so SetCurClass must have run. A decoration that is
    /// absent from the dictionary, or present with lockType 0, is flagged when the needed item
    /// count reaches any of the three thresholds, which in effect means the smallest one. An
    /// unlocked decoration is flagged when slot 1 or 2 is not marked locked and IsCanLock allows
    /// it.
    /// </summary>
    public static bool ShowPetRedPiont2()
    {
        if (!UnityHelper.CheckCanEnter(77))
        {
            return false;
        }

        for (int k = 0; k < mTemplateList.Count; k++)
        {
            WeaponDecorateStruct data = null;
            WeaponDecorate mountTemplate = mTemplateList[k];
            if (GameSession.Instance.m_CharacterHandler.weaponDecorateStructDic.TryGetValue(mountTemplate.id, out data) == false
                || (data!=null && (int)data.lockType == 0))
            {
                if (Hero.MyHero.GetItemStorage().GetItemCount(mountTemplate.needItemid) >= mountTemplate.needItemNum1)
                {
                    return true;
                }
                else if (Hero.MyHero.GetItemStorage().GetItemCount(mountTemplate.needItemid) >= mountTemplate.needItemNum2)
                {
                    return true;
                }
                else if (Hero.MyHero.GetItemStorage().GetItemCount(mountTemplate.needItemid) >= mountTemplate.needItemNum3)
                {
                    return true;
                }
            }
            else
            {
                //解锁状态
                if (data == null) continue;

                for (int i = 1; i <= 2; i++)
                {
                    if (i == 1)
                    {
                        if (data.isLockDecorate1 == 1) continue;
                    }
                    else if (i == 2)
                    {
                        if (data.isLockDecorate2 == 1) continue;
                    }
                    if (WeaponDecorateInfo.IsCanLock(mountTemplate, i) == true)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Static, so it is shared by every MainView; SetCurClass clears and refills it on each OnOpen
    /// and OnReset.
    /// </summary>
    public static List<WeaponDecorate> mTemplateList = new List<WeaponDecorate>();
    /// <summary>
    /// Keeps only the templates for the hero's class group: roleClass 1, 2 and 8 each accept four
    /// PlayerClass values, and templates with any other roleClass are dropped.
    /// </summary>
    static void SetCurClass()
    {
        mTemplateList.Clear();
        foreach (var kv in WeaponDecorate.mTemplateList)
        {
            uint roleClass = kv.Value.roleClass;
            if (roleClass == 1)
            {
                if (Hero.MyHero.Class == PlayerClass.CLASS_ZHANSHI || Hero.MyHero.Class == PlayerClass.CLASS_AZHANSHI || Hero.MyHero.Class == PlayerClass.CLASS_MZHANSHI || Hero.MyHero.Class == PlayerClass.CLASS_DZHANSHI)
                {
                    mTemplateList.Add(kv.Value);
                    continue;
                }
            }

            if (roleClass == 2)
            {
                if (Hero.MyHero.Class == PlayerClass.CLASS_ALIEREN || Hero.MyHero.Class == PlayerClass.CLASS_MLIEREN || Hero.MyHero.Class == PlayerClass.CLASS_DLIEREN || Hero.MyHero.Class == PlayerClass.CLASS_LIEREN)
                {
                    mTemplateList.Add(kv.Value);
                    continue;
                }
            }

            if (roleClass == 8)
            {
                if (Hero.MyHero.Class == PlayerClass.CLASS_FASHI || Hero.MyHero.Class == PlayerClass.CLASS_AFASHI || Hero.MyHero.Class == PlayerClass.CLASS_MFASHI || Hero.MyHero.Class == PlayerClass.CLASS_DFASHI)
                {
                    mTemplateList.Add(kv.Value);
                }
            }
        }
    }

    public void ShowBtnFormNewPlay()
    {
    }
    /// <summary>
    /// Mirrors OnOpen: it closes the spell form, cancels the system-info and gang-name timers, and
    /// removes the three event subscriptions that OnOpen added.
    /// </summary>
    override protected void OnClose()
    {
        base.OnClose();
        SpellForm.Instance.Close();
        CancelInvoke("ShowSystemInfo");
        CancelInvoke("ShowOtherGangName");
        NPCBubblingBoxManager.Instance.CloseForm();
        (Hero.MyHero as Hero).onAttrDataChanged -= myOnAtrDataChanged;
       Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= mySelfOnAtrDataChanged;
        MPEventManager.Instance.onMPRedHintEvent -= OnMPRedHintHandler;
    }

    /// <summary>
    /// The static instance is set before base.Awake runs, and the FPS window starts from this
    /// moment so the first reading covers real frames.
    /// </summary>
    protected override void Awake()
    {           
        mInstance = this;
        base.Awake();
        m_LastUpdateShowTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// The fill is self attribute 31 divided by Shield. For example, 50 of 100 gives 0.5, while 5
    /// of 100 gives 0.05, which is below 0.1 and shows as empty. A hero without a wing returns
    /// before any of this.
    /// </summary>
    private void ShowWingInfo()
    {
        if (Hero.MyHero.WingId == 0)
        {
            return;
        }
        float a = ((Hero)Hero.MyHero).GetI32Value(31) * 1f;
        float b = ((Hero)Hero.MyHero).Shield * 1f;
        float scale = a / b;
        if (scale < 0.1f)
        {
            iconWingRate.fillAmount = 0f;
        }
        else
        {
            iconWingRate.fillAmount = scale;
        }
        gb_wing.SetActive(!(((Hero)Hero.MyHero).WingId == 0));
    }

    /// <summary>
    /// Without a wing, a message is shown. When the wing is not in use, attribute 31 over attribute
    /// 32 must be at least 0.1 before the request is sent; the request asks for the opposite of the
    /// current use state.
    /// </summary>
    void OnClickUseWing()
    {
        if (((Hero)Hero.MyHero).WingId == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000451), true);
            return;
        }

        bool use = ((Hero)Hero.MyHero).Use == 0 ? false : true;
        if (!use)
        {
            float a = ((Hero)Hero.MyHero).GetI32Value(31) * 1f;
            float b = ((Hero)Hero.MyHero).GetI32Value(32);
            float scale = a / b;
            if (scale < 0.1f)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000452), true);
                return;
            }
        }
        GameSession.Instance.m_ItemHandler.SendUseWing(!use);
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    /// <summary>
    /// Starts the coroutine by its string name with the total time less 50, so StopCoroutine with
    /// the same name can cancel it.
    /// </summary>
    public void SetExpInsTime(uint allTime)
    {
        StartCoroutine("WaitForExpInsTime", allTime - 50);
    }

    /// <summary>
    /// Runs every frame. The holy well, low-HP and leader checks run first; if instanceInfo is
    /// missing, the method returns and skips the countdown, FPS, red points, buff panel, activity
    /// timer and weapon expiry.
    /// </summary>
    override protected void Update()
    {
        base.Update();

        if (AppGame.Instance != null && AppGame.Instance.m_bIsiPhoneX)
        {
            SetIphoneX(Screen.orientation);
        }
        SetHolyWellCDTime();

        // Shows the low-HP effect at 30% or less, so 300 of 1000 HP turns it on. The activeSelf
        // checks avoid calling SetActive every frame when nothing has changed.
        if (((float)Hero.MyHero.HP / (float)Hero.MyHero.MaxHP) <= 0.3f)
        {
            if (!lowHP_sfx.activeSelf)
            {
                lowHP_sfx.SetActive(true);
            }
        }
        else
        {
            if (lowHP_sfx.activeSelf)
            {
                lowHP_sfx.SetActive(false);
            }
        }


        if (Hero.MyHero.m_Team != null&&Hero.MyHero.m_Team.m_members!=null)
        {
            if (Hero.MyHero.m_Team.m_leaderGuid == Hero.MyHero.Guid)
            {
                if (!_playerMainInfo.leaderObj.activeSelf)
                {
                    _playerMainInfo.leaderObj.SetActive(true);
                }
            }
            else
            {
                if (_playerMainInfo.leaderObj.activeSelf)
                {
                    _playerMainInfo.leaderObj.SetActive(false);
                }
            }
        }
        else
        {
            if (_playerMainInfo.leaderObj.activeSelf)
            {
                _playerMainInfo.leaderObj.SetActive(false);
            }
        }
        if (instanceInfo == null)
        {
            return;
        }
        UpdateTimeCountDown();
        if (instanceInfo.gameObject.activeSelf)
        {
            this.instanceInfo.Show();
        }
        if (lbl_fps.gameObject.activeSelf)
        {
            this.DrawFps();
        }
        IsHaveRedPoint();

        // Closes the buff detail panel once its grid has no data, for example after the last buff
        // expires.
        if ((this._buffMainInfo.buffGridDes.DataProvider == null) || (this._buffMainInfo.buffGridDes.DataProvider.Count== 0))
        {
            if (_buffMainInfo.buffObj.activeSelf)
            {
                _buffMainInfo.buffObj.SetActive(false);
                _buffMainInfo.buffGridDes.DataProvider = null;
            }
        }
        ShowXianShiActivityTime();

        // Checks timed weapon decorations against server time: unlock type 0 relocks after 604800
        // s (7 days) and type 1 after 2592000 s (30 days). The lock is set on the local struct,
        // and one TEAM_FOLLOW_UPDATE event is raised if anything relocked.
        bool m_isHaveFollowWeh = false;
        for (int i = 0; i < GameSession.Instance.m_CharacterHandler.m_weapons.Count; i++)
        {
            CharacterHandler.CharacterWeapon chaW = GameSession.Instance.m_CharacterHandler.m_weapons.ElementAt(i).Value;
            WeaponDecorateStruct deW = null;
            if (GameSession.Instance.m_CharacterHandler.weaponDecorateStructDic.TryGetValue(chaW.weaponId, out deW))
            {
                if (deW.lockType == WeaponUnLockType.UnLockAndTime)
                {
                    int time = (int)(Hero.MyHero.GameServerTime - deW.time);
                    if (chaW.unlockType == 0 && time >= 604800)
                    {
                        deW.lockType = WeaponUnLockType.Lock;
                        m_isHaveFollowWeh = true;
                    }
                    else if (chaW.unlockType == 1 && time >= 2592000)
                    {
                        deW.lockType = WeaponUnLockType.Lock;
                        m_isHaveFollowWeh = true;
                    }
                }
            }
        }

        if (m_isHaveFollowWeh)
        {
            MPEventManager.Instance.AddNewEvent(MPETypes.TEAM_FOLLOW_UPDATE);
        }
    }

    /// <summary>
    /// Shows the team apply dot and button only when blood-friend applications exist and the hero
    /// leads a team; without social data, or for a non-leader, both are hidden.
    /// </summary>
    public void ShowTeamTip()
    {
        if (Hero.MyHero.m_Social != null)
        {
            if (Hero.MyHero.m_Social._BloodFriendAddList.Count == 0)
            {
                _mainRedInfo.go_TeamApplyPoint.SetActive(false);
                _mainRedInfo.gbTeamApplyHinBtn.SetActive(false);
            }
            else
            {
                if (Hero.MyHero.m_Team != null && Hero.MyHero.Guid == Hero.MyHero.m_Team.m_leaderGuid)
                {
                    _mainRedInfo.go_TeamApplyPoint.SetActive(true);
                    _mainRedInfo.gbTeamApplyHinBtn.SetActive(true);
                }
                else
                {
                    _mainRedInfo.go_TeamApplyPoint.SetActive(false);
                    _mainRedInfo.gbTeamApplyHinBtn.SetActive(false);
                }
            }
        }
        else
        {
            _mainRedInfo.go_TeamApplyPoint.SetActive(false);
            _mainRedInfo.gbTeamApplyHinBtn.SetActive(false);
        }
    }
    /// <summary>
    /// Blinks the message hint: it stays visible for 2 s, hides for 0.5 s, shows again for 1 s, and
    /// then hides.
    /// </summary>
    IEnumerator HideCommonMessageHint()
    {
        yield return new WaitForSeconds(2);
        NGUITools.SetActive(this.commonHint.gameObject, false);
        yield return new WaitForSeconds(0.5f);
        NGUITools.SetActive(this.commonHint.gameObject, true);
        yield return new WaitForSeconds(1);
        NGUITools.SetActive(this.commonHint.gameObject, false);
    }

    /// <summary>
    /// Ascending order by levelLimit, used to sort the blood item candidates; both arguments are
    /// expected to be ItemPrototype instances.
    /// </summary>
    int SortMedicine(UIItemData data1, UIItemData data2)
    {
        ItemPrototype proto1 = data1 as ItemPrototype;
        ItemPrototype proto2 = data2 as ItemPrototype;
        return proto1.levelLimit.CompareTo(proto2.levelLimit);
    }

    /// <summary>
    /// Any social-related hint type refreshes the social dot; friend applications also refresh the
    /// apply button and re-lay out the apply buttons.
    /// </summary>
    protected void OnMPRedHintHandler(MPEventArgs args)
    {
        if (args.Type == MPETypes.HasMailRedTip || args.Type == MPETypes.HasNewMailRedTip ||
            args.Type == MPETypes.HasWhisperMsgRedTip || args.Type == MPETypes.HasWhisperMsgRedTipSys || args.Type == MPETypes.RED_HINT_BEGIN
            || args.Type == MPETypes.HasApplyFriendRedTip || args.Type == MPETypes.HasMailGiftRedTip)
        {
            this.ShowSocialRedHint();
        }
        if (args.Type == MPETypes.HasApplyFriendRedTip)
        {
            ShowApplyFriendHin();
            ShowHinBtn();
        }
    }

    /// <summary>
    /// Routes the event through OnMPEventHandler, so the same inactive-form guard applies.
    /// </summary>
    public void OnDirectEvent(MPEventArgs args)
    {
        this.OnMPEventHandler(args);
    }

    /// <summary>
    /// Buff data comes from the first match, in priority order: the boss controller, the
    /// interactive creature, the hero (which fills the self grid instead), then another player. For
    /// another player the grid moves to x = count × 10, so 3 buffs place it at (30, -45). A visible
    /// boss blood bar first moves the grid to (0, -173).
    /// </summary>
    public void CheckGridSkilBuffer(ulong objGuid)
    {
        if (SecondHeadForm.Instance != null && SecondHeadForm.Instance._bossBloodInfo.m_BossBlood.gameObject.activeInHierarchy)
        {
            this.gridSkillBuffer.gameObject.transform.localPosition = new Vector3(0, -173f, 0);
        }
        if ((SecondHeadForm.Instance != null) && (SecondHeadForm.Instance.m_bossController != null) && (SecondHeadForm.Instance.m_bossController.MyGuid == objGuid))
        {
            this.gridSkillBuffer.DataProvider = SecondHeadForm.Instance.m_bossController.getBuffData().getItemVec();
            _buffMainInfo.buffGridDes.DataProvider = SecondHeadForm.Instance.m_bossController.getBuffData().getItemVec();
        }
        else if ((SecondHeadForm.Instance != null) && (SecondHeadForm.Instance.interGo != null) && (SecondHeadForm.Instance.m_creaturecon != null) && (SecondHeadForm.Instance.m_creaturecon.MyGuid == objGuid))
        {
            this.gridSkillBuffer.DataProvider = SecondHeadForm.Instance.m_creaturecon.getBuffData().getItemVec();
            _buffMainInfo.buffGridDes.DataProvider = SecondHeadForm.Instance.m_creaturecon.getBuffData().getItemVec();
        }
        else if (Hero.MyHero.Controller != null && Hero.MyHero.Guid == objGuid)
        {
            _buffMainInfo.selfBuffGrid.DataProvider = Hero.MyHero.Controller.getBuffData().getItemVec();
            _buffMainInfo.buffGridDes.DataProvider = Hero.MyHero.Controller.getBuffData().getItemVec();
        }
        else
        {
            LocatableController player;
            if (AppGame.Instance.m_PlayersDir.TryGetValue(objGuid, out player))
            {
                UnitController temp_UnitController = (UnitController)player;
                if (temp_UnitController.getBuffData().getItemVec().Count > 0 && SecondHeadForm.Instance != null)
                {
                    SecondHeadForm.Instance.SetInteractiveGO(objGuid, false);
                }
                this.gridSkillBuffer.DataProvider = temp_UnitController.getBuffData().getItemVec();
                _buffMainInfo.buffGridDes.DataProvider = temp_UnitController.getBuffData().getItemVec();
                int a = this.gridSkillBuffer.DataProvider.Count;
                Vector3 pos = new Vector3(a * 10, -45, 0);
                this.gridSkillBuffer.gameObject.transform.localPosition = pos;
            }
        }
    }
    /// <summary>
    /// Ignored while the form is inactive. Some types, such as TEAM_UPDATE and BENEFIT_UPDATE, are
    /// handled both by the checks above the switch and by a case inside it, so both actions run for
    /// them.
    /// </summary>
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (this.gameObject == null || !this.gameObject.activeSelf)
        {
            return;
        }
        if (args.Type == MPETypes.TEAM_UPDATE || args.Type == MPETypes.TEAM_INFO_UPDATE
            || args.Type == MPETypes.NEW_FRIENDS_UPDATA || args.Type == MPETypes.QUIT_TEAM)
        {
            ShowTeamTip();
            ShowHinBtn();
            if (MiniMapTable.Instance != null && _mapMainInfo.litMapObj.activeSelf)
            {
                MiniMapTable.Instance.Config();
                MiniMapTable.Instance.UpdatePlayerIcon();
            }
        }
        if (args.Type == MPETypes.MPE_ADDDEBUFF || args.Type == MPETypes.MPE_REMOVEDEBUFF)
        {
            CheckGridSkilBuffer(args.UID);
        }
        if (args.Type == MPETypes.BENEFIT_UPDATE)
        {
            SetRedTip();
        }
        switch (args.Type)
        {
            case MPETypes.POP_HINT_TIME:
                instanceInfo.gbNpcInfo.SetActive(true);
                break;
            case MPETypes.POP_HINT_CREATURE:
                NGUITools.SetActive(this.commonHint.gameObject, true);
                // Params[0] carries a language string id, which is cast to uint and shown in the
                // hint before the blink coroutine starts.
                this.commonMessageLabel.text = DataManager.GetStringLangById((uint)args.Params[0]);
                this.StartCoroutine(this.HideCommonMessageHint());
                break;
            case MPETypes.TOWER_TARGET_COUNT:
            case MPETypes.ARENA_TIME_UPDATE:
                break;
            case MPETypes.REFRESH_MAP_NAME:
                this.RefreshMapName();
                break;
            case MPETypes.PVP_ARENA_TYPE:
            case MPETypes.ARENA_WAIT_FORM_UPDATE:
                break;
            case MPETypes.BIAOJU_JIEBIAO_SHOW:
                if (Hero.MyHero.mapInfo.maptype == 4
                    || Hero.MyHero.mapInfo.maptype == 1)
                {
                    NGUITools.SetActive(this.biaojuButtonGO, Hero.MyHero.m_biaojuMan.YunBiaoIng);
                }
                break;
            case MPETypes.UPDATE_BIAOJU_STATUS:
                break;
            case MPETypes.UPDATE_BIAOJU_DURATION:
                if (Hero.MyHero.mapInfo.maptype == 4
                    || Hero.MyHero.mapInfo.maptype == 1)
                {
                    NGUITools.SetActive(this.biaojuButtonGO, true);
                }
                break;
            case MPETypes.BOSS_BLOOD_CHANGE:
                break;
            case MPETypes.HERO_CHANGE_FIGHT:
                ShowFighting();
                break;
            case MPETypes.SWITCH_THREAD:                
                RefreshMapName();
                break;
            case MPETypes.PLAYER_GET_SID:
                this.Dirty(false);
                break;
            case MPETypes.TEAM_UPDATE:                
                this.Dirty();
                break;
            case MPETypes.GET_VIP_INFO:
                this.Dirty();
                break;
            // The level-limit message appears only when the click flag is set, and the flag is
            // cleared so the message shows once; the benefits flag is set on every gacha update.
            case MPETypes.GACHA_UPDATE:
                if (m_bClickgacha)
                {
                    m_bClickgacha = false;
                    if (Hero.MyHero.GetLevel() < Hero.MyHero.GetGachaConfigData().m_limitLevel)
                    {
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000923), true);
                    }
                }
                Hero.MyHero.m_benefitsMod = true;
                break;
            case MPETypes.PLAYER_UPDATE_ADD_POINT:
                NGUITools.SetActive(addPointBtn, true);
                break;
            case MPETypes.ACTIVITY_CHECK_ACTIVITY_OPENED:
            case MPETypes.GET_ACTIVITY_SUCC:
                break;
            case MPETypes.SPELLFORM_EQUIP:
                {
                    // Params hold the skill id and then the cell index; a skill id of 0 shows
                    // nothing, and otherwise the unlock panel is shown while the spell flies to
                    // its cell.
                    uint skillId = (uint)args.Params[0];
                    uint cellIndex = (uint)args.Params[1];

                    if (skillId != 0)
                    {
                        _functionUnLockInfo.functionUnlockDetailObj.SetActive(true);
                        _functionUnLockInfo.functionUnlockDiffObj.SetActive(false);
                        _functionUnLockInfo.functionUnlockTitle.text = DataManager.GetStringLangById(520000443);
                        SpellForm.Instance.FlySpellCell(cellIndex, skillId, _functionUnLockInfo.functionUnlockDetailObj);
                    }
                }
                break;
            case MPETypes.SKILL_EQUIPE:
            case MPETypes.SKILL_UPGRADE:
                SetRedTip();
                break;
            case MPETypes.PLAYER_TITLE_ADD:
                SetRedTip();
                this._mainRedInfo.gbDemonRedTip.SetActive(SystemAchievementView.HaveActiveRedTip());
                this._mainRedInfo.gbNavRedTip.SetActive(HaveActiveRedTip());
                break;
            case MPETypes.QUEST_LOAD:
            case MPETypes.QUEST_ACCEPT:
            case MPETypes.QUEST_UPDATE:
            case MPETypes.QUEST_COMPLETE:
            case MPETypes.QUEST_BECANFINISHED:
                this._mainRedInfo.questNewMsgPoint.SetActive(SystemQuestView.ShowAllPoint());
                SetRedTip();
                this._mainRedInfo.gbDemonRedTip.SetActive(SystemAchievementView.HaveActiveRedTip());
                this._mainRedInfo.gbNavRedTip.SetActive(HaveActiveRedTip());
                break;
            case MPETypes.ITEMSTORAGE_LOAD:
            case MPETypes.ITEM_REMOVE:
            case MPETypes.ITEMSTORAGE_SWAP:
            case MPETypes.ITEM_SELL:
            case MPETypes.ITEM_ADD:
                {
                    SetRedTip();
                    Item m_flask = Hero.MyHero.GetItemStorage().GetItem(7);
                    // Auto-equip of a blood item, applied when the setting is on and the flask
                    // slot is empty or its remaining count is at most 0. Candidates are sorted by
                    // levelLimit, ascending. Only type 11 subtype 7 items that are held in the bag
                    // qualify, and the first one is equipped.
                    if (GameSetting.Instance.isSetsq)
                    {
                        // Runs only when slot 7 is empty or its m_starLevel has reached 0 or less.
                        if (m_flask == null || m_flask.m_starLevel <= 0)
                        {
                            List<UIItemData> items = new List<UIItemData>();
                            foreach (var kv in ItemPrototype.mTemplateBloodDic)
                            {
                                items.Add(kv.Value);
                            }
                            items.Sort(SortMedicine);
                            bool isExit = false;
                            for (int i = 0; i < items.Count; i++)
                            {
                                ItemPrototype item = items[i] as ItemPrototype;
                                if (item != null)
                                {
                                    if (item.type == 14)
                                    {
                                        isExit = false;
                                    }
                                    else if (item.type == 11 &&
                                        item.subType == 7)
                                    {
                                        isExit = true;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                    if (!isExit)
                                    {
                                        continue;
                                    }

                                    uint itemId = Hero.MyHero.GetItemStorage().GetItemCountFromBag(item.itemId);
                                    if (itemId <= 0)
                                    {
                                        continue;
                                    }
                                    Item cur = Hero.MyHero.GetItemStorage().GetItemById(item.itemId);
                                    Hero.MyHero.GetItemStorage().EquipItem(cur);
                                    break;
                                }
                            }
                        }
                    }

                    // Item changes can affect pet egg and decoration material counts, so the pet
                    // point is recomputed here as well.
                    _mainRedInfo.gbPetRedPoint.SetActive(ShowPetRedPiont1() || ShowPetRedPiont2());
                    Dirty();
                }
                break;
            case MPETypes.GANG_AUTO_ADD:
            case MPETypes.GANG_MSG_INVITE:
                SetRedTip();
                this._mainRedInfo.gbGangRedTip.SetActive(SystemGangView.HaveActiveRedTipInGang());
                this._mainRedInfo.gbGangApplyHinBtn.SetActive(GangHallView.HaveApplyPlayer());
                this._mainRedInfo.gbNavRedTip.SetActive(HaveActiveRedTip());
                ShowHinBtn();
                break;
            case MPETypes.ACHIEVEMENT_GET_BACK:
            case MPETypes.ACHIEVEMTNT_REFRESH:
                SetRedTip();
                break;
            case MPETypes.BENEFITGET:
            case MPETypes.UPDATA_INSTANCE_NUM:
                break;
            case MPETypes.BENEFIT_UPDATE:
            case MPETypes.BLESS_INFO_REFRESH:
                ShowBenefitLv();
                break;
            case MPETypes.PAY_REWARD_STATE:
                m_menu.RefreshPayIcon();
                break;
            case MPETypes.SMASH_RANKINGLIST_UPDATE_LIST:
                List<UIItemData> items1 = new List<UIItemData>();
                // Rebuilds the top 8 rows and the hero's own rank, score and name the same way as
                // OnOpen does on map type 9.
                int length = Math.Min(8, ServerDataCache.Instance._ArenaSmashInfos.Count);
                for (int i = 0; i < length; i++)
                {
                    items1.Add(ServerDataCache.Instance._ArenaSmashInfos[i]);
                }
                this.rankingListGrid.DataProvider = items1;
                for (int i = 0; i < ServerDataCache.Instance._ArenaSmashInfos.Count; i++)
                {
                    if (ServerDataCache.Instance._ArenaSmashInfos[i].playerId == Hero.MyHero.GuidLow)
                    {
                        _mineSmashInfo.mineSmashNum.text = (i+1).ToString();
                        _mineSmashInfo.mineSmashScore.text = ServerDataCache.Instance._ArenaSmashInfos[i].score.ToString();
                        _mineSmashInfo.mineSmashName.text = Hero.MyHero.Name;
                    }
                }
                break;
            case MPETypes.NEW_FRIENDS_UPDATA:
                this.Dirty(true);
                break;
            case MPETypes.Biao_Che_Update:
                this.btnBiaoChe.gameObject.SetActive(true);
                // The event's UID is formatted into the button label through language string
                // 520000442.
                this.btnBiaoChe.GetComponentInChildren<UILabel>().text = string.Format(DataManager.GetStringLangById(520000442), args.UID);
                break;
            case MPETypes.CROSS_UPDATE:
                break;
            case MPETypes.LEAGUE_SIMPLE_BATTLEINFO:
                if (Hero.MyHero.mapInfo.subType == 0 && Hero.MyHero.GameServerSession.m_leagueHandler.m_commander == Hero.MyHero.GuidLow)
                {
                    commanderBtnObj.SetActive(true);
                }
                break;
            case MPETypes.GHOST_MAP_DATA_REFRESH:
                // Closes and reopens the whole form, so every OnOpen layout decision is taken
                // again for the new ghost map data.
                ReOpen();
                break;
            case MPETypes.MAIL_REQ_LIST:
            case MPETypes.MAIL_CHOOSEITEM:
            case MPETypes.MAIL_SEND_SUC:
            case MPETypes.MAIL_DEL_SUC:
            case MPETypes.MAIL_GET_ATTACH:
            case MPETypes.MAIL_RECEIVE:
                SetRedTip();
                break;
            case MPETypes.ACTITITY_UPDATE:
                // The activity dot is shown when either the open check or the box check reports a
                // red point; IsHaveRedPoint raises this event.
                if (DailyActiveQuestView.isHaveRedPointOpen(Hero.MyHero.m_gg_data) || DailyActiveQuestView.isHaveRedPointBox())
                {
                    this.SetActivityRedPoint(true);
                }
                else
                {
                    this.SetActivityRedPoint(false);
                }
                break;
            case MPETypes.ACTIIVITY_RED:
                m_menu.RefreshActivityRedPoint();
                break;
        }
        if (args.Type == MPETypes.MAP_TEXTURE_CHANGE)
        {
            this._mapMainInfo.radarMap.mainTexture = Hero.MyHero.MapTextures;
        }

        if (args.Type == MPETypes.GANGBOSSDAMAGERANK)
        {
            StartCoroutine(ShowGangBossDamageRank());
        }

        if (args.Type == MPETypes.WEAPON_DECORATE_UPDATE || args.Type == MPETypes.WEAPON_DECORATE)
        {
            _mainRedInfo.gbPetRedPoint.SetActive(ShowPetRedPiont1() || ShowPetRedPiont2());
        }

        if (args.Type == MPETypes.PLAYER_TITLE_SET 
            || args.Type == MPETypes.PLAYER_TITLE_ADD 
            || args.Type == MPETypes.PET_COMPOUND 
            || args.Type == MPETypes.PET_EGG_COMPOUND
            || args.Type == MPETypes.MOUNT_EQUIP_SUC)
        {
            SetRedTip();
        }
    }
    public void SetActivityRedPoint(bool isShow)
    {
        _mainRedInfo.activityRedPoint.SetActive(isShow);
    }
    public void SetAddPoint()
    {
        NGUITools.SetActive(addPointBtn, false);
    }

    override protected void Start()
    {
        base.Start();
    }
    
    /// <summary>
    /// Repeats every 3 s. A tip qualifies when the hero's level meets its minimum, its module opens
    /// in 1 to 300 minutes, and it has not yet been shown. It is marked shown before the box pops,
    /// so the next repeat does not pop it again.
    /// </summary>
    void UpdateInstanceOpenTip()
    {
        if (Hero.MyHero == null)
        {
            return;
        }
        foreach (GameGuiderData tipData in Hero.MyHero.openTipList)
        {
            if ((tipData.levelminlimit != 0) && (tipData.levelminlimit > Hero.MyHero.Level))
            {
                continue;
            }
            int restMins = (int)UnityHelper.GetRemainTimeOpen((Struct_ModuleConfig.EModule)tipData.configId);
            if (restMins <= 0)
            {
                continue;
            }
            if ((restMins <= 300) && (Hero.MyHero.finishTipDic[tipData.id] == 0))
            {
                // For isNote 3 the setting index is 2. The subtraction runs before the zero check,
                // so for isNote 0 its result is replaced by 0. When that daily setting is off, the
                // method returns and skips any remaining tips in this pass.
                uint notetype = (tipData.isNote - 1);
                if (tipData.isNote == 0) notetype = 0;
                if (!GameSetting.Instance.dailyOpens[notetype]) return;
                Hero.MyHero.finishTipDic[tipData.id] = 1;
                this.curTipData = tipData;
                string Msg = string.Format(DataManager.GetStringLangById(98325002), tipData.des3);
                MessageManager.Instance.PopMsgBox(Msg, DataManager.GetStringLangById(510000509),
                    new Response(GoToInsNpc), DataManager.GetCommandName(CommandName.eCancel), null);
            }
        }
    }
    GameGuiderData curTipData;

    /// <summary>
    /// Uses the tip stored by UpdateInstanceOpenTip: ggtype 37 opens the dedicated tips form, and
    /// any other type starts travel to the tip's NPC.
    /// </summary>
    void GoToInsNpc(MessageBox messageBox)
    {
        if (this.curTipData.ggtype == 37)
        {
            DailyQuestTipsMoZhu form = (DailyQuestTipsMoZhu)MainUILayer.Instance.PushForm("DailyQuestTipsMoZhu");
            form.SetItem(this.curTipData);
        }
        else
        {
            DataManager.OnClickGoToNpc(curTipData);
        }
    }
    /// <summary>
    /// The MaxHP &gt; 0 check avoids dividing by zero; the text label is updated even when the
    /// slider is not.
    /// </summary>
    void ShowHp()
    {
        if (Hero.MyHero.MaxHP > 0 && this._playerMainInfo.Hp != null)
        {
            this._playerMainInfo.Hp.value = ((float)Hero.MyHero.HP / (float)Hero.MyHero.MaxHP);
        }
        if (this._playerMainInfo.lbl_hp != null)
        {
            this._playerMainInfo.lbl_hp.text = Hero.MyHero.HP.ToString() + " / " + Hero.MyHero.MaxHP.ToString();
        }
    }
    bool isShowLevelUp = false;
    /// <summary>
    /// The first call only records the level. A rise, for example from 10 to 11, starts the
    /// full-bar animation and sets isShowLevelUp so that ShowExp does not animate the experience
    /// drop that follows.
    /// </summary>
    void ShowLevelUp()
    {
        if (m_oldLevel == -1)
        {
            m_oldLevel = Hero.MyHero.Level;
            return;
        }
        int div = Hero.MyHero.Level - m_oldLevel;
        if (div > 0)
        {
            isShowLevelUp = true;
            this.StartCoroutine(this.WaitLevelUp());
            this.m_oldLevel = Hero.MyHero.Level;
        }
    }
    
    /// <summary>
    /// Self attributes 14 and 15 hold current and required experience, and the method is skipped
    /// during role or server changes or when the required amount is 0. For a gain from 400 to 450
    /// of 1000, the bar shows 0.45, the label "45%" and the popup "+50" for 2 s. Above the required
    /// amount, for example 1200 of 1000, the label reads "120%" and the level-up tip appears.
    /// </summary>
    void ShowExp()
    {
        this.ShowLevelUp();
        if (Hero.MyHero.m_isChangeRole || Hero.MyHero.m_isChangeSever)
        {
            return;
        }
        uint nowExp = Hero.MyHero.selfValueMaskObject.GetU32Value(14);
        uint fullExp = Hero.MyHero.selfValueMaskObject.GetU32Value(15);
        if (fullExp == 0)
        {
            return;
        }
        if (m_oldExp == uint.MaxValue)
        {
            this._playerMainInfo.expSlider.value = (float)nowExp / fullExp;
            this._playerMainInfo.lbl_exp.text = (int)(this._playerMainInfo.expSlider.value * 100) + "%";
            m_oldExp = nowExp;
            this._playerMainInfo.lblexp.text = String.Empty;
            return;
        }
        if (isShowLevelUp)
        {
            m_oldExp = nowExp;
            return;
        }
        uint div = 0;
        if (nowExp > m_oldExp)
        {
            div = nowExp - m_oldExp;
        }
        if (nowExp != m_oldExp)
        {
            this._playerMainInfo.expSlider.value = (float)nowExp / fullExp;
            this._playerMainInfo.lbl_exp.text = (int)(this._playerMainInfo.expSlider.value * 100) + "%";
            if (div > 0)
            {
                NGUITools.SetActive(this._playerMainInfo.lblexp.gameObject, true);
                this._playerMainInfo.lblexp.text = string.Format("+{0}", div);
                this.StartCoroutine(this.WaitExc());
            }
            m_oldExp = nowExp;
        }
        if (nowExp > fullExp)
        {
            this.ShowExpFullTip(true);
            this._playerMainInfo.lbl_exp.text = (int)(((float)nowExp / fullExp) * 100) + "%";
        }
        else
        {
            this.ShowExpFullTip(false);
        }
    }

    void OnClickLevelUpSelf()
    {
        CharacterBagForm from = (CharacterBagForm)MainUILayer.Instance.PushForm(FormType.FORM_TYPE_CHARACTER_BAG);
        from.OnClickCharacter();
    }

    /// <summary>
    /// Updates the fighting power label and reports the same value as a score through the app's
    /// plugin.
    /// </summary>
    void ShowFighting()
    {
        _playerMainInfo.lbl_fighting1.text = Hero.MyHero.m_Fighting.ToString();
        AppGame.Instance.m_UnityPlugin.GPGS_ReportScore(Hero.MyHero.m_Fighting);
    }

    /// <summary>
    /// Runs on open and then every 5 s. No network empties the icon and colours it red. On a local
    /// network the wifi sprite is chosen by thirds of the signal, so 0.5 shows "main_wifi2" in
    /// yellow. On carrier data the "main_4g" sprite is filled horizontally by the signal. The clock
    /// uses HH:mm, and the battery icon is filled by the power level.
    /// </summary>
    void ShowSystemInfo()
    {
        if (AppGame.Instance == null)
        {
            return;
        }
        ClientSystemInfo info = AppGame.Instance.GetClientSystemInfo();
        if (info.GetSystemNetworkType() == NetworkReachability.NotReachable)
        {
            _systemMainInfo.iconNetwork.fillAmount = 0;
            SetSingalColor(0, _systemMainInfo.iconNetwork);
        }
        else if (info.GetSystemNetworkType() == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            SetSingalColor(info.singal, _systemMainInfo.iconNetwork);
            if (info.singal <= 0.33333334f)
            {
                _systemMainInfo.iconNetwork.spriteName = "main_wifi1";
            }
            else if (info.singal <= 0.6666667f)
            {
                _systemMainInfo.iconNetwork.spriteName = "main_wifi2";
            }
            else
            {
                _systemMainInfo.iconNetwork.spriteName = "main_wifi3";
            }
        }
        else if (info.GetSystemNetworkType() == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            _systemMainInfo.iconNetwork.spriteName = "main_4g";
            _systemMainInfo.iconNetwork.fillDirection = UIBasicSprite.FillDirection.Horizontal;
            _systemMainInfo.iconNetwork.fillAmount = info.singal;
            SetSingalColor(info.singal, _systemMainInfo.iconNetwork);
        }
        _systemMainInfo.lblSystemTime.text = info.time.ToString("HH:mm");
        _systemMainInfo.iconSystemPower.fillAmount = info.power;
    }

    /// <summary>
    /// Colours by thirds of a 0 to 1 signal: up to 1/3 is red, up to 2/3 is yellow, and above that
    /// is green.
    /// </summary>
    void SetSingalColor(float singal, UISprite sp)
    {
        if (singal <= 0.33333334f)
        {
            sp.color = Color.red;
        }
        else if (singal <= 0.6666667f)
        {
            sp.color = Color.yellow;
        }
        else
        {
            sp.color = Color.green;
        }
    }

    /// <summary>
    /// Full redraw of the portrait and hint state. With no hero, the name is cleared and the level
    /// shows "0"; without the game mode label, the method returns before anything else is drawn.
    /// </summary>
    override protected void OnReset()
    {
        base.OnReset();
        AutoUesHpMedicine();
        SubMenu.Instance.SetGangView();
        if (Hero.MyHero == null)
        {
            _playerMainInfo.lbl_name.text = string.Empty;
            _playerMainInfo.PlayerLevel.text = "0";
            return;
        }
        if (lblGameMode == null)
        {
            return;
        }
        // The game mode label text is the GameMode entry indexed by hero attribute 35.
        lblGameMode.text = UnitDef.GameMode[((Hero)Hero.MyHero).GetI32Value(35)];
        _playerMainInfo.PlayerLevel.text = Hero.MyHero.Level.ToString();
        _playerMainInfo.lbl_name.text = Hero.MyHero.Name;
        _playerMainInfo.HeadIcon.atlas = IconSet.Instance.GetPlayerHeadIconAtlas();
        _playerMainInfo.HeadIcon.spriteName = IconSet.Instance.GetPlayerHeadIconByClass(Hero.MyHero.Class);
        this.ShowHp();
        this.ShowExp();
        this.ShowFighting();

        if (Hero.MyHero.mapInfo != null)
        {
            // Only the instance info visibility depends on whether the map can be left; the
            // minimap is activated and the map name moved to (-74, -160) in both cases.
            if (DataManager.CanLeaveInstanceMapType((MapInfo.EMAPTYPE)Hero.MyHero.mapInfo.maptype, (MapInfo.EMAPSUBTYPE)Hero.MyHero.mapInfo.subType))
            {
                NGUITools.SetActive(instanceInfo.gameObject, true);
                _mapMainInfo.litMapObj.SetActive(true);
                this._mapMainInfo.lblMapName.transform.parent.parent.localPosition = new Vector3(-74f, -160f, 0);
            }
            else
            {
                NGUITools.SetActive(instanceInfo.gameObject, false);
                _mapMainInfo.litMapObj.SetActive(true);
                this._mapMainInfo.lblMapName.transform.parent.parent.localPosition = new Vector3(-74f, -160f, 0);
            }
            if (SubMenu.Instance != null)
            {
                SubMenu.Instance.ShowDoorBtn();
            }
            ShowGuaJiInfo();
        }
        ShowWingInfo();
        SetCurClass();
        SetRedTip();
        ShowBenefitLv();
        ShowYunBiao();
        CheckMonster();
        ShowSocialRedHint();
        Item m_flask = Hero.MyHero.GetItemStorage().GetItem(7);
        // The blood effect is active only while storage slot 7 holds an item.
        gbsfxBlood.SetActive(m_flask == null ? false : true);

        ShowHinBtn();
        SetHolyWell();
        ShowXianShiBtn();
    }

    /// <summary>
    /// Float attribute 34 above 30 shows the PK buff. Two flags make each message pair play once
    /// per threshold crossing. At 40, with both flags true, the first pair plays and flag 1 clears.
    /// At 65 the second pair plays, flag 1 is set again and flag 2 clears, so falling to 45 replays
    /// the first pair. Falling to 30 or below resets both flags.
    /// </summary>
    void ShowPkBuff()
    {
        if (Hero.MyHero.GetF32Value(34) > 30)
        {
            _buffMainInfo.pkBuff.SetActive(true);
        }
        else
        {
            _buffMainInfo.pkBuff.SetActive(false);
            _buffMainInfo.pkBuffDes.SetActive(false);
        }

        if (Hero.MyHero.GetF32Value(34) > 30 && isShowPkBuffDes1 && Hero.MyHero.GetF32Value(34) < 60)
        {
            StartCoroutine(ShowPkBuffDes1());
            isShowPkBuffDes1 = false;
            isShowPkBuffDes2 = true;
        }
        if (Hero.MyHero.GetF32Value(34) >= 60 && isShowPkBuffDes2)
        {
            StartCoroutine(ShowPkBuffDes2());
            isShowPkBuffDes1 = true;
            isShowPkBuffDes2 = false;
        }
        if (Hero.MyHero.GetF32Value(34) <= 30)
        {
            isShowPkBuffDes1 = true;
            isShowPkBuffDes2 = true;
        }
    }

    bool isShowPkBuffDes1 = true;
    bool isShowPkBuffDes2 = true;
    IEnumerator ShowPkBuffDes1()
    {
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(3034), true);
        yield return new WaitForSeconds(2);
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(3035), true);
    }
    IEnumerator ShowPkBuffDes2()
    {
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(3036), true);
        yield return new WaitForSeconds(2);
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(3037), true);
    }

    /// <summary>
    /// Below 60 the detail text uses string 3035, and from 60 up it uses 3037, matching the second
    /// message of each pair above.
    /// </summary>
    void OnClickShowPkBuffDes()
    {
        _buffMainInfo.pkBuffDes.SetActive(true);
        if (Hero.MyHero.GetF32Value(34) < 60)
        {
            _buffMainInfo.lbl_PkBuffDes.text = DataManager.GetStringLangById(3035);
        }
        else
        {
            _buffMainInfo.lbl_PkBuffDes.text = DataManager.GetStringLangById(3037);
        }
    }

    void OnClickClosePkBuffDes()
    {
        _buffMainInfo.pkBuffDes.SetActive(false);
    }

    /// <summary>
    /// Only on subtype 30. Self attribute 4, divided by 3600000, gives hours: under 1 h shows
    /// "900%" with a full icon, under 3 h shows "300%" at 0.8, and otherwise "100%" at 0.3. For
    /// example, 7200000 gives 2 h, which shows 300%.
    /// </summary>
    void ShowGuaJiInfo()
    {
        if (Hero.MyHero.mapInfo.subType == 30)
        {
            _guaJiInstanceInfo.gbGuajiInstanceInfo.SetActive(true);
            float time = Hero.MyHero.selfValueMaskObject.GetI32Value(4) / 3600000f;
            if (time < 1)
            {
                _guaJiInstanceInfo.lblGuajiInfl.text = "900%";
                _guaJiInstanceInfo.iconGuajiInfo.fillAmount = 1;
            }
            else if (time < 3)
            {
                _guaJiInstanceInfo.lblGuajiInfl.text = "300%";
                _guaJiInstanceInfo.iconGuajiInfo.fillAmount = 0.8f;
            }
            else
            {
                _guaJiInstanceInfo.lblGuajiInfl.text = "100%";
                _guaJiInstanceInfo.iconGuajiInfo.fillAmount = 0.3f;
            }
        }
        else
        {
            _guaJiInstanceInfo.gbGuajiInstanceInfo.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the button on every map except subtype 39; the Biao_Che_Update event is what shows it.
    /// </summary>
    void ShowYunBiao()
    {
        if (Hero.MyHero.mapInfo == null)
        {
            return;
        }
        if (Hero.MyHero.mapInfo.subType != 39)
        {
            btnBiaoChe.gameObject.SetActive(false);
        }
    }

    void OnClickGbGuaji()
    {
        MainUILayer.Instance.PushForm(FormType.FORM_TYPE_EXP_DETAIL);
    }

    public void OnClickLeaveDungeon()
    {
        if (InstanceInfo.Instance != null)
        {
            InstanceInfo.Instance.OnClickLeaveDungeon();
        }
    }

    /// <summary>
    /// Clears the "+N" experience popup 2 s after ShowExp sets it.
    /// </summary>
    public IEnumerator WaitExc()
    {
        yield return new WaitForSeconds(2f);
        this._playerMainInfo.lblexp.text = string.Empty;
    }

    /// <summary>
    /// Fills the bar to 100% for 0.5 s, then shows the new level's ratio from self attributes 14
    /// and 15. It also clears isShowLevelUp so that ShowExp resumes normal updates, and hides the
    /// level-up tip.
    /// </summary>
    public IEnumerator WaitLevelUp()
    {
        _playerMainInfo.expSlider.value = 1;
        _playerMainInfo.lbl_exp.text = "100%";
        yield return new WaitForSeconds(0.5f);
        int curExp = 0;
        int updateExp = 0;
        curExp = Hero.MyHero.selfValueMaskObject.GetI32Value(14);
        updateExp = Hero.MyHero.selfValueMaskObject.GetI32Value(15);
        this._playerMainInfo.expSlider.value = (float)curExp / (float)updateExp;
        this._playerMainInfo.lbl_exp.text = (int)(this._playerMainInfo.expSlider.value * 100) + "%";
        isShowLevelUp = false;
        this.ShowExpFullTip(false);
    }

    /// <summary>
    /// At PlayerDef.MAX_PLAYER_LEVEL the tip is always hidden, whatever is requested.
    /// </summary>
    void ShowExpFullTip(bool isShow )
    {
        if (this._playerMainInfo.goLevelupTip != null)
        {
            if (Hero.MyHero.Level == PlayerDef.MAX_PLAYER_LEVEL)
            {
                this._playerMainInfo.goLevelupTip.SetActive(false);
            }
            else
            {
                this._playerMainInfo.goLevelupTip.SetActive(isShow);
            }
        }
    }

    /// <summary>
    /// The map name gets the SID suffix when IsCanThread allows it. Inside another gang's
    /// territory, the name turns red, a red mask pulses in ping-pong, and the gang notice is filled
    /// in 3 s later; leaving that state hides both and cancels the pending notice.
    /// </summary>
    public void RefreshMapName()
    {
        _mapMainInfo.lblMapName.color = Color.white;
        if (IsCanThread())
        {
            _mapMainInfo.lblMapName.text = string.Format(DataManager.GetStringLangById(520000439), Hero.MyHero.mapName, Hero.MyHero.InstanceID.SID);
        }
        else
        {
            _mapMainInfo.lblMapName.text = Hero.MyHero.mapName;
        }
        if (Hero.MyHero.IsInOtherGang)//攻打别的行会占领地情况
        {
            this.lbl_otherGangName.gameObject.SetActive(true);
            this.lbl_otherGangName.text = string.Empty;
            Invoke("ShowOtherGangName", 3);

            this.sp_RedMask.gameObject.SetActive(true);
            this.sp_RedMask.alpha = 0;
            TweenAlpha tweenAlpha = TweenAlpha.Begin(this.sp_RedMask.gameObject, 1f, 1f);
            tweenAlpha.style = UITweener.Style.PingPong;
            _mapMainInfo.lblMapName.color = Color.red;
        }
        else
        {
            this.sp_RedMask.gameObject.SetActive(false);
            this.lbl_otherGangName.gameObject.SetActive(false);
            _mapMainInfo.lblMapName.color = Color.white;
            CancelInvoke("ShowOtherGangName");
        }
        this.RefreshMapTipName();
    }

    void ShowOtherGangName()
    {
        this.lbl_otherGangName.text = string.Format(DataManager.GetStringLangById(520000440), Hero.MyHero.mapName);
        this.lbl_otherGangName.color = Color.red;
    }

    public UISprite sp_RedMask;
    public UILabel lbl_otherGangName;
    public MapNameTipForm goMapNameTip;
    public void SetMapName(string content)
    {
        if (this.goMapNameTip == null)
        {
            return;
        }
        this.goMapNameTip.gameObject.SetActive(true);

        this.goMapNameTip.ShowContent(content);
    }

    /// <summary>
    /// Three cases: thread-capable maps show the name with the SID, maps other than type 5 show the
    /// plain name, and type 5 (or a missing mapInfo) needs both a map name and a gang, marking the
    /// notice when inside another gang's territory.
    /// </summary>
    public void RefreshMapTipName()
    {
        if (this.goMapNameTip == null)
        {
            return;
        }
        this.goMapNameTip.gameObject.SetActive(true);
        if (this.IsCanThread())
        {
            this.goMapNameTip.ShowContent(string.Format(DataManager.GetStringLangById(520000439), Hero.MyHero.mapName, Hero.MyHero.InstanceID.SID));
        }
        else if (Hero.MyHero.mapInfo != null && Hero.MyHero.mapInfo.maptype != 5)
        {
            this.goMapNameTip.ShowContent(Hero.MyHero.mapName);
        }
        else
        {
            if (Hero.MyHero.mapName == null || Hero.MyHero.m_gang == null)
            {
                return;
            }
            if (Hero.MyHero.IsInOtherGang)//攻打别的行会占领地情况
            {
                this.goMapNameTip.ShowContent(Hero.MyHero.mapName, true);
            }
            else
            {
                this.goMapNameTip.ShowContent(Hero.MyHero.mapName);
            }
        }
    }

    /// <summary>
    /// Map type 10 blocks opening the character bag from the head icon.
    /// </summary>
    void OnClickHead()
    {
        if (Hero.MyHero.mapInfo != null && Hero.MyHero.mapInfo.maptype == 10)
        {
            return;
        }
        CharacterBagForm from = (CharacterBagForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_CHARACTER_BAG);
        from.OnClickCharacter();
    }
    /// <summary>
    /// Handles attribute ids from the self value mask, and returns early while the form is inactive
    /// or the hero has no controller. Ids 14 and 15 redraw experience, 4 redraws the GuaJi info, 34
    /// redraws the LianZhan count, 33 raises a head-display event, and the remaining listed ids
    /// refresh red tips.
    /// </summary>
    private void mySelfOnAtrDataChanged(uint attrId)
    {
        if (!this.gameObject.activeSelf || Hero.MyHero.Controller == null)
        {
            return;
        }
        switch (attrId)
        {
            case 16:
            case 17:
            case 18:
            case 20:
            case 0:
            case 1:
                SetRedTip();
                this._mainRedInfo.gbDemonRedTip.SetActive(SystemAchievementView.HaveActiveRedTip());
                this._mainRedInfo.gbNavRedTip.SetActive(HaveActiveRedTip());
                break;
            case 14:
                ShowExp();
                break;
            case 15:
                ShowExp();
                break;
            case 33:
                MPEventManager.Instance.AddNewEvent(MPETypes.CHANGE_HEAD_SHOW);
                break;
            case 4:
                ShowGuaJiInfo();
                break;
            case 34:
                ShowLianZhan();
                break;
        }
    }
    /// <summary>
    /// Handles hero attribute ids with the same guard: 5 and 6 redraw HP, 16 and 3 refresh benefits
    /// and quest tracking, 21 toggles the quest panel outside map type 10, 35 relabels the game
    /// mode, 24 rechecks spells, 34 rechecks the PK buff, and the level field updates the level
    /// text.
    /// </summary>
    private void myOnAtrDataChanged(uint attrId)
    {
        if (!this.gameObject.activeSelf || Hero.MyHero.Controller == null)
        {
            return;
        }
        switch (attrId)
        {
            case 5:
            case 6:
                ShowHp();
                break;
            case 16:
            case 3:
                Hero.MyHero.UpdatePlayerBenefit();
                if (GameUIQuestTrack.Instance != null)
                {
                    GameUIQuestTrack.Instance.Dirty(false);
                }
                break;
            case 21:
                if (Hero.MyHero.mapInfo.maptype != 10)
                {
                    this.questandteamGO.SetActive(!(((Hero)Hero.MyHero).GetI32Value(21) == 2));
                    this.questandteamGOMoveBtn.SetActive(!(((Hero)Hero.MyHero).GetI32Value(21) == 2));
                }
                break;
            case 33:
                break;
            case 35:
                if (lblGameMode != null)
                {
                    lblGameMode.text = UnitDef.GameMode[((Hero)Hero.MyHero).GetI32Value(35)];
                }
                break;
            case 24:
                CheckMonster();
                break;
            case 34:
                ShowPkBuff();
                break;
            case UNIT_FIELDS.UNIT_FIELD_LEVEL:
                _playerMainInfo.PlayerLevel.text = Hero.MyHero.Level.ToString();
                break;
        }
    }
    /// <summary>
    /// When hero attribute 24 is 0, spells are enabled and the wing follows WingId; the auto-fight
    /// button and spell cells are restored only outside map types 2, 3 and 8 to 11. Any nonzero
    /// value disables spells and hides the wing and the auto-fight button.
    /// </summary>
    void CheckMonster()
    {
        if (Hero.MyHero.mapInfo == null)
            return;
        if (((Hero)Hero.MyHero).GetI32Value(24) == 0)
        {
            SpellForm.Instance.IsOpenSpell(true);
            gb_wing.SetActive(!(((Hero)Hero.MyHero).WingId == 0));
            if (Hero.MyHero.mapInfo.maptype != 3
               && Hero.MyHero.mapInfo.maptype != 8
               && Hero.MyHero.mapInfo.maptype != 9
               && Hero.MyHero.mapInfo.maptype != 10
               && Hero.MyHero.mapInfo.maptype != 11
               && Hero.MyHero.mapInfo.maptype != 2)
            {
                btn_guaji.SetActive(true);
                SpellForm.Instance.SetSpellCell();
            }            
        }
        else
        {
            SpellForm.Instance.IsOpenSpell(false);
            if (gb_wing != null)
            {
                gb_wing.SetActive(false);
            }
            btn_guaji.SetActive(false);
        }
    }
    /// <summary>
    /// Counts frames and emits one reading per window; 58 frames over 1.02 s gives 56.86, shown
    /// green (under 20 is red, under 40 yellow). The read, write and packet counters are divided by
    /// the server time since the last reading, and then they and that start time are reset for the
    /// next window.
    /// </summary>
    void DrawFps()
    {
        m_FrameUpdate++;
        {
            if (Time.realtimeSinceStartup - m_LastUpdateShowTime >= (m_UpdateShowDeltaTime))
            {
                float fps = m_FrameUpdate / (Time.realtimeSinceStartup - m_LastUpdateShowTime);
                m_FrameUpdate = 0;
                m_LastUpdateShowTime = Time.realtimeSinceStartup;

                this.fpsBuilder.Length = 0;
                fpsBuilder.AppendFormat("FPS:{0:F2} ", fps);
                m_FrameUpdate = 0;
                if (fps < 20)
                {
                    lbl_fps.color = Color.red;
                }
                else if (fps < 40)
                {
                    lbl_fps.color = Color.yellow;
                }
                else
                {
                    lbl_fps.color = Color.green;
                }
                Hero.MyHero.spellDebugStrInfo = 0;
                uint length = (uint)(AppGame.Instance.byteCount / 1024);
                float  rSpeed = AppGame.Instance.rPs / (Hero.MyHero.GameServerTime - AppGame.Instance.deltaTimePs);
                float wSpeed = AppGame.Instance.wPs / (Hero.MyHero.GameServerTime - AppGame.Instance.deltaTimePs);
                float rPackSpeed = AppGame.Instance.rPackCount / (Hero.MyHero.GameServerTime - AppGame.Instance.deltaTimePs);
                fpsBuilder.AppendFormat(" M: {0}, G: {1}, R: {2}, W: {3}, rPk: {4} ,Screen {5} x {6}, C:{7} ",
                    AppGame.Instance.m_MapRTT, AppGame.Instance.m_GameRTT, rSpeed, wSpeed, rPackSpeed,
                    Screen.currentResolution.width, Screen.currentResolution.height, Hero.MyHero.GameServerSession.IsConnectionOk());
                lbl_fps.text = this.fpsBuilder.ToString();
                AppGame.Instance.deltaTimePs = (int)Hero.MyHero.GameServerTime;
                AppGame.Instance.rPs = 0;
                AppGame.Instance.wPs = 0;
                AppGame.Instance.rPackCount = 0;
            }
        }
    }

    /// <summary>
    /// Runs every frame as a two-list state machine. Entries in limitTime count down to their
    /// opening; at zero or below they are marked red, get a new negated start time and move to
    /// limitTimeOpen. There they are decremented again, and below zero they are marked not red,
    /// reset to the -1000000 sentinel and moved back. Any move raises ACTITITY_UPDATE.
    /// </summary>
    public void IsHaveRedPoint()
    {
        bool isUpdate = false;
        removeIndex.Clear();
        int m_level = Hero.MyHero.GetLevel();
        foreach (var kv in Hero.MyHero.limitTime)
        {
            if (kv.Value.struct_ModuleConfig == null)
            {
                continue;
            }
            if (m_level < kv.Value.levelminlimit)
            {
                continue;
            }

            // Reads the last close time of the module config, so endCloseTime is expected to be
            // nonempty; a last value of 0 leaves the entry untouched.
            var temp = kv.Value.struct_ModuleConfig.endCloseTime[kv.Value.struct_ModuleConfig.endCloseTime.Count - 1];
            if (temp == 0)
            {
                continue;
            }

            // The -1000000 sentinel means counting has not started, so the first pass loads the
            // seconds until opening instead of subtracting this frame's delta.
            if (kv.Value.beginTime == -1000000)//第一次计时
            {
                kv.Value.beginTime = UnityHelper.GetModuleConfigBeginTimeFloat(kv.Value.struct_ModuleConfig);
            }
            else
            {
                kv.Value.beginTime -= AppGame.Instance.realDeltaTime;
            }
            if (kv.Value.beginTime > 0)
            {
                continue;
            }
            kv.Value.beginTime = -UnityHelper.GetModuleConfigBeginTimeFloat(kv.Value.struct_ModuleConfig);
            isUpdate = true;

            if (DailyActiveQuestView.redPointList.ContainsKey(kv.Value.id))
            {
                DailyActiveQuestView.redPointList[kv.Value.id] = true;
            }
            else
            {
                DailyActiveQuestView.redPointList.Add(kv.Value.id, true);
            }
            removeIndex.Add(kv.Value.id);
            if (!Hero.MyHero.limitTimeOpen.ContainsKey(kv.Value.id))
            {
                Hero.MyHero.limitTimeOpen.Add(kv.Value.id, kv.Value);
            }
        }

        for (int i = 0; i < removeIndex.Count; i++)
        {
            Hero.MyHero.limitTime.Remove(removeIndex[i]);
        }
        removeIndex.Clear();
        // Entries that the first loop just moved are also visited here in the same call, because
        // they were added before this loop began.
        foreach (var kv in Hero.MyHero.limitTimeOpen)
        {
            kv.Value.beginTime -= AppGame.Instance.realDeltaTime;
            if (kv.Value.beginTime < 0)
            {
                kv.Value.beginTime = -1000000;
                isUpdate = true;

                if (DailyActiveQuestView.redPointList.ContainsKey(kv.Value.id))
                {
                    DailyActiveQuestView.redPointList[kv.Value.id] = false;
                }
                else
                {
                    DailyActiveQuestView.redPointList.Add(kv.Value.id, false);
                }
                removeIndex.Add(kv.Value.id);
                if (!Hero.MyHero.limitTime.ContainsKey(kv.Value.id))
                {
                    Hero.MyHero.limitTime.Add(kv.Value.id, kv.Value);
                }

            }
        }
        for (int i = 0; i < removeIndex.Count; i++)
        {
            Hero.MyHero.limitTimeOpen.Remove(removeIndex[i]);
        }
        if (isUpdate)
        {
            MPEventManager.Instance.AddNewEvent(MPETypes.ACTITITY_UPDATE);
        }
    }

    /// <summary>
    /// The death cooldown is truncated to a whole number for display, so 4.7 shows "4", and the
    /// label hides once the cooldown reaches 0.
    /// </summary>
    public void UpdateTimeCountDown()
    {
        if (this.lblCoolDown == null)
        {
            return;
        }
        if (Hero.MyHero.deadCooldown > 0)
        {
            NGUITools.SetActive(this.lblCoolDown.gameObject, true);
            this.lblCoolDown.text = ((uint)(Hero.MyHero.deadCooldown)).ToString();
        }
        else
        {
            NGUITools.SetActive(this.lblCoolDown.gameObject, false);
        }
    }

    public void ShowNavIcon(bool enable)
    {

    }

    public void ShowQuestReward(uint Questid, float asp)
    {
        HintUILayer.Instance.PopMsgBox(DataManager.GetQuestRewardItem(Questid, asp));
    }

    public void OnClickCommander()
    {
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_COMMANDER);
    }

    public void OnClickCharacterHead()
    {
        BagForm form = (BagForm)MainUILayer.Instance.PushForm(FormType.FORM_TYPE_BAG_FORM);
    }

    /// <summary>
    /// Gathers creatures and then players within Max_SwitchDis in a full 360-degree search, sorts
    /// them by distance and selects the entry at swithIndex. The list is rebuilt and re-sorted on
    /// every click, so the index refers to the current order, and it wraps to 0 once it is past the
    /// end.
    /// </summary>
    void OnClickSwitchTarget()
    {
        List<LocatableController> creatures = new List<LocatableController>();
        List<LocatableController> players = new List<LocatableController>();
        creatures = PlayerActionComponent.FindTargetsNear(Hero.MyHero.Controller, AppGame.Instance.m_CreatureDir, 360, Hero.MyHero.Controller.gameObject.transform.rotation, 0, this.Max_SwitchDis);
        players = PlayerActionComponent.FindTargetsNear(Hero.MyHero.Controller, AppGame.Instance.m_PlayersDir, 360, Hero.MyHero.Controller.gameObject.transform.rotation, 0, this.Max_SwitchDis);
        for (int i = 0; i < players.Count; i++)
        {
            creatures.Add(players[i]);
        }
        if (creatures.Count == 0)
        {
            return;
        }
        creatures.Sort(PlayerActionComponent.SortTargetsByDis);
        if (swithIndex >= creatures.Count)
        {
            swithIndex = 0;
        }
        LocatableController c = creatures[swithIndex];
        swithIndex++;
        CreatureController creatureController = c.GetComponent<CreatureController>();
        if (creatureController != null)
        {
            if (creatureController.m_Creature != null)
            {
                if (SecondHeadForm.Instance != null)
                {
                    SecondHeadForm.Instance.SetInteractiveGO(creatureController._locatable.Guid);
                }
                Hero.MyHero.Controller.PlaySelecterSFX(creatureController.m_Creature.Guid, true);
            }

        }
        else
        {
            UnitController unitController = c as UnitController;
            if (unitController != null)
            {
                if (SecondHeadForm.Instance != null)
                {
                    SecondHeadForm.Instance.SetInteractiveGO(c._locatable.Guid);
                }
                Hero.MyHero.Controller.PlaySelecterSFX(c._locatable.Guid, true);
            }
        }
    }

    public void OnClickYunBiaoInfo()
    {
        if (!Hero.MyHero.m_biaojuMan.YunBiaoIng)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000437), true);
            return;
        }
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BIAOJU_TIP);
    }

    public void OnClickAddPoint()
    {
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_CHARACTER_BAG);
    }

    public void OnClickSocial()
    {
        SystemGangView from = (SystemGangView)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_SYSTEM_GANG);
        from.OnClickGangView();
    }

    public void OnClickEquipResolve()
    {
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_EQUIP_RESOLVE);
    }

    public void OnClickAchievement()
    {
        SystemAchievementView from = (SystemAchievementView)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_SYSTEM_ACHIEVEMENT);
        from.SetNextTableId(0);
    }

    /// <summary>
    /// When the hero needs piece mode, a message replaces the menu; otherwise the PK menu toggles.
    /// </summary>
    void OnClickGameModel()
    {
        if(Hero.MyHero.isNeedPieceMode)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(94200008), true);
            return;
        }
        gbPkMenu.SetActive(!gbPkMenu.activeInHierarchy);
    }

    /// <summary>
    /// Sends the change only when the mode differs, and sets attribute 35 locally and broadcasts it
    /// without waiting for a reply. The menu always closes and a head-display event is raised.
    /// </summary>
    void OnClickChangePKMode(ObjectDef.PLAYER_PK_MODE mode)
    {
        int modeType = (int)mode;
        if (Hero.MyHero.GetI32Value(35) != modeType)
        {
            Hero.MyHero.GameServerSession.SendChangePKMode(modeType);
            Hero.MyHero.SetI32Value(35, modeType);
            ((Hero)Hero.MyHero).BoardCastAttrDataChanged(35, false);
        }
        gbPkMenu.SetActive(false);
        MPEventManager.Instance.AddNewEvent(MPETypes.CHANGE_HEAD_SHOW);
    }

    void OnClickGM1()
    {
        OnClickChangePKMode(ObjectDef.PLAYER_PK_MODE.PK_MODE_PIECE);
    }

    void OnClickGM2()
    {
        OnClickChangePKMode(ObjectDef.PLAYER_PK_MODE.PK_MODE_XIAYI);
    }

    void OnClickGM3()
    {
        OnClickChangePKMode(ObjectDef.PLAYER_PK_MODE.PK_MODE_BAD);
    }

    void OnClickGM4()
    {
        MainUILayer.Instance.PushForm("PkRuleView");
        gbPkMenu.SetActive(false);
    }

    void OnClickGM5()
    {
        FAQForm from = (FAQForm)MainUILayer.Instance.PushForm("UIFAQ");
        from.ShowDATA(FAQTYPE.Pk_rule);
        gbPkMenu.SetActive(false);
    }

    void OnClickStrong()
    {
        if (!UnityHelper.CheckCanEnter(113, true))
        {
            return;
        }
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_HELP_STRENGTH);
    }

    void OnClickWorldMap()
    {
        if (((Hero)Hero.MyHero).ghostMapGUID.GHOSTTYPE == 2)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98306002), true);
            return;
        }
        WorldMapView form = (WorldMapView)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_WORLDMAP);
        form.OnClickAreaMap();
    }

    void OnClickInstanceMap()
    {
        WorldMapView form = (WorldMapView)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_WORLDMAP);
        form.OnClickAreaMap();
    }

    void OnClickMount()
    {
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_MOUNT);
    }

    void OnClickWing()
    {
        MainUILayer.Instance.PushForm("WingForm");
    }

    void OnClickNeighbor()
    {
        MainUILayer.Instance.PushForm("TeamAmbientView");
    }

    public void OnClickMall()
    {
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_SHOP);
    }

    void OnClickPVP()
    {
        if (!UnityHelper.CheckCanEnter(6, true))
        {
            return;
        }
        FightAreaView form = (FightAreaView)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_FIGHT_AREA);
        form.SetBtns(true);
    }

    void OnClickSmash()
    {
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_SMASH);
    }

    public void OnClickEquip()
    {
        SystemEquipView from = (SystemEquipView)MainUILayer.Instance.PushForm(FormType.FORM_TYPE_SYSTEM_EQUIPE);
        from.SetNextTableId(0);
    }

    public void ShowGuaJi()
    {
        if (Hero.MyHero.IsAutoAction)
        {
            spr_guaji.spriteName = "gj";
            lblGuaJi.text = DataManager.GetStringLangById(520000548);
            lblGuaJi.color = new Color(1.0f, 0.9882353f, 0.9254902f);
        }
        else
        {
            spr_guaji.spriteName = "gj2";
            lblGuaJi.text = DataManager.GetStringLangById(520000549);
            lblGuaJi.color = new Color(0.7372549f, 0.7294118f, 0.6862745f);
        }
    }

    /// <summary>
    /// Only flips the flag; ShowGuaJi reads the same flag to choose the icon, label text and
    /// colour.
    /// </summary>
    public void OnClickGuaJi()
    {
        Hero.MyHero.IsAutoAction = !Hero.MyHero.IsAutoAction;
    }

    void OnClickSwitchButtonGroup()
    {
        if (Hero.MyHero.m_tutorialPrototype != null)
        {
            if (Hero.MyHero.m_tutorialPrototype.excommand == "openHead")
            {
                return;
            }
            else if (Hero.MyHero.m_tutorialPrototype.excommand == "closeHead")
            {
                return;
            }
        }
    }

    void OnClickSkipNewPlayer()
    {
        MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(40000037),
            DataManager.GetCommandName(CommandName.eOK), new Response(FinishNewPlayerInstance),
            DataManager.GetCommandName(CommandName.eCancel), null);
    }

    private void FinishNewPlayerInstance(MessageBox box)
    {
        Hero.MyHero.GameServerSession.m_QuestHandler.SendFinishNewPlayerInstance();
    }

    /// <summary>
    /// When the quest toggle is already on, a second click opens the full quest list; otherwise the
    /// tab switches to the quest table.
    /// </summary>
    void OnClickQuestTable()
    {
        if (m_toggleQuest.value)
        {
            MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_ALL_QUEST);
        }
        else
        {
            SetNextTable("QuestTable", false);
        }
    }
    
    /// <summary>
    /// With a team, the click opens the team form. Without one, map types 2, 3, 8, 9 and 10 show a
    /// message instead, and other maps open the team hall on its info tab.
    /// </summary>
    void OnClickTeamTable()
    {
        if (m_toggleTeam.value)
        {
            if (Hero.MyHero.m_Team != null)
            {
                MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_MY_TEAM);
            }
            else
            {
                if (Hero.MyHero.mapInfo.maptype == 2
                    || Hero.MyHero.mapInfo.maptype == 10
                    || Hero.MyHero.mapInfo.maptype == 9
                    || Hero.MyHero.mapInfo.maptype == 8
                    || Hero.MyHero.mapInfo.maptype == 3)
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100677),true);
                    return;
                }
                TeamHallForm form = (TeamHallForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_TEAM_HALL);
                if (form != null)
                {
                    form.SetNextTable("TeamInfoForm", true);
                    form.lbl_title.text = DataManager.GetStringLangById(520000398);
                }
            }
        }
        else
        {
            SetNextTable("TeamTable", false);
        }
    }

    /// <summary>
    /// The click is ignored when the tutorial step is "openTask" and the panel is hidden, or
    /// "closeTask" and the panel is shown. Otherwise the panel slides to x = -224 and fades out, or
    /// returns to the origin and fades in, over 0.5 s, with the toggle button moved and its child
    /// rotated to match.
    /// </summary>
    void OnClickShowHideTask()
    {
        if (Hero.MyHero.m_tutorialPrototype != null)
        {
            if (Hero.MyHero.m_tutorialPrototype.excommand == "openTask" && !m_bInvsibleQuestPanel)
            {
                return;
            }
            else if (Hero.MyHero.m_tutorialPrototype.excommand == "closeTask" && m_bInvsibleQuestPanel)
            {
                return;
            }
        }

        if (m_bInvsibleQuestPanel)
        {
            TweenPosition.Begin(m_TaskPanel, 0.5f, new Vector3(-224, 0, 0));
            TweenAlpha.Begin(m_TaskPanel, 0.5f, 0);
            m_bInvsibleQuestPanel = false;
            TweenPosition.Begin(m_ShowHide, 0.5f, new Vector3(20, 159, 0));
            TweenRotation.Begin(m_ShowHide.transform.GetChild(0).gameObject, 0.5f, new Quaternion(0, 180, 0, 0));
        }
        else
        {
            TweenPosition.Begin(m_TaskPanel, 0.5f, new Vector3(0, 0, 0));
            TweenAlpha.Begin(m_TaskPanel, 0.5f, 1);
            m_bInvsibleQuestPanel = true;
            TweenPosition.Begin(m_ShowHide, 0.5f, new Vector3(206, 159, 0));
            TweenRotation.Begin(m_ShowHide.transform.GetChild(0).gameObject, 0.5f, new Quaternion(0, 0, 0, 0));
        }
    }

    public void ShowQuestTrack()
    {
        if (m_bInvsibleQuestPanel)
        {
            m_TaskPanel.transform.localPosition = new Vector3(0, 0, 0);
            m_ShowHide.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
    }

    void OnClickShowQuestLog()
    {
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_ALL_QUEST);
    }

    void OnClickSetCameScale()
    {
        if (CameraController.Instance != null)
        {
            CameraController.Instance.SetCamSale(1.5f);
        }
    }

    void OnClickBloodTeam()
    {
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BloodMemView);
    }

    /// <summary>
    /// A move button rotation y below 90 means the panel is expanded; the click rotates the button
    /// 180 degrees and slides the panel to x = -360, or reverses both.
    /// </summary>
    void OnClickShowOrHideQuestPanel()
    {
        if (questandteamGOMoveBtn.transform.localEulerAngles.y < 90f)
        {
            TweenRotation.Begin(questandteamGOMoveBtn, 0.3f, Quaternion.Euler(0, 180, 0));
            TweenPosition.Begin(questandteamGO, 0.3f, new Vector3(-360, 0, 0));
        }
        else
        {
            TweenRotation.Begin(questandteamGOMoveBtn, 0.3f, Quaternion.identity);
            TweenPosition.Begin(questandteamGO, 0.3f, Vector3.zero);
        }
    }

    /// <summary>
    /// Outside map type 10, the quick-buy view opens only when nothing is equipped in the slot that
    /// equip slot 7 maps to.
    /// </summary>
    void OnClickBloodBuy()
    {
        if (Hero.MyHero.mapInfo.maptype != 10)
        {
            uint itemId = ((Hero)Hero.MyHero).GetItemStorage().GetEquipSlotSlotId(7);
            Item m_flask = Hero.MyHero.GetItemStorage().GetItem(itemId);
            if (m_flask == null)
            {
                MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_SIMPLE_BUY_VIEW);
            }
        }
    }

    /// <summary>
    /// Showing starts a repeating ShowNavDir call every second; hiding cancels it, so the two calls
    /// must stay paired.
    /// </summary>
    public void SetShowNavDir(bool show)
    {
        if (show)
        {
            this.mapDirGo.gbDir.SetActive(true);
            InvokeRepeating("ShowNavDir", 0, 1f);
        }
        else
        {
            this.mapDirGo.gbDir.SetActive(false);
            CancelInvoke("ShowNavDir");
        }
    }

    /// <summary>
    /// Order types -1, 0 and 1 pick the sprite pair; any other value keeps the previous sprites.
    /// The icon is then resized to its atlas sprite's native size.
    /// </summary>
    public void SetNavIconType(int _orderType)
    {
        switch (_orderType)
        {
            case -1:
                this.mapDirGo.dirSpr.spriteName = "fangyuzhiyin_01";
                this.mapDirGo.dirIcon.spriteName = "go";
                break;
            case 0:
                this.mapDirGo.dirSpr.spriteName = "fangyuzhiyin_01";
                this.mapDirGo.dirIcon.spriteName = "fangyuzhiyin_02";
                break;
            case 1:
                this.mapDirGo.dirSpr.spriteName = "gongjizhiyin_01";
                this.mapDirGo.dirIcon.spriteName = "gongjizhiyin_02";
                break;
        }
        if (mapDirGo.dirIcon.GetAtlasSprite() != null)
        {
            this.mapDirGo.dirIcon.SetDimensions(this.mapDirGo.dirIcon.GetAtlasSprite().width, this.mapDirGo.dirIcon.GetAtlasSprite().height);
        }
    }

    /// <summary>
    /// The arrow is hidden during combat. It is rotated by quat and placed 200 units along the
    /// rotated right vector, so a 90-degree turn about z puts it at (0, 200, 0).
    /// </summary>
    public void ShowNavIconDir(bool isShow, Quaternion quat)
    {
        this.mapDirGo.gbDir.SetActive(isShow && !Hero.MyHero.Controller.IsInCombat());
        if (isShow)
        {
            this.mapDirGo.dirSpr.transform.localRotation = quat;
            this.mapDirGo.gbDir.transform.localPosition = quat * Vector3.right * 200f;
        }
    }

    void ShowNavDir()
    {
    }

    /// <summary>
    /// The first click only searches for and caches the first creature of CreatureType 15; later
    /// clicks path the hero to the cached creature's position on the current map.
    /// </summary>
    private void OnClickBiaoChe()
    {
        if (this.m_gbbiaoChe == null)
        {
            foreach (KeyValuePair<ulong, LocatableController> kv in AppGame.Instance.m_CreatureDir)
            {
                CreatureController controller = kv.Value as CreatureController;
                if (controller != null)
                {
                    Creature creature = controller._locatable as Creature;
                    if (creature.m_CreatureProto.CreatureType == 15)
                    {
                        this.m_gbbiaoChe = kv.Value;
                        break;
                    }
                }
            }
        }
        else
        {
            Hero.MyHero.AutoWayToPosition((ushort)Hero.MyHero.GetPlayerMapId(), this.m_gbbiaoChe.transform.position, 0.5f);
        }

    }

    private void OnClickBagView()
    {
        if (Hero.MyHero.mapInfo != null && Hero.MyHero.mapInfo.maptype != 10)
        {
            SystemInventoryForm from = (SystemInventoryForm)MainUILayer.Instance.PushForm(FormType.FORM_TYPE_SYSTEM_INVENTORY);
            from.OnClickInventory();
        }
    }

    /// <summary>
    /// Only the "SubMenu" button defers to the sub menu's state check; every other name is reported
    /// as allowed.
    /// </summary>
    override public bool CheckBtnState(string btnName, bool state)
    {
        if (string.Compare(btnName, "SubMenu") == 0)
        {
            return subMenu.CheckSubMenuState(state);
        }
        return true;
    }

    /// <summary>
    /// Map type 2 blocks switching. Otherwise the camera mode flips and the user's choice is
    /// stored, and OnOpen reads that choice when it reopens.
    /// </summary>
    public void OnClickLockView()
    {
        if (Hero.MyHero.mapInfo.maptype == 2)
        {
            return;
        }
        LockView(!AppGame.Instance.Is3DCamera);
        AppGame.Instance.CustomIs3DCamera = !AppGame.Instance.Is3DCamera;
    }

    /// <summary>
    /// 3D without camera support shows a message, and any request during a camera change is
    /// ignored. Leaving 3D starts the camera's exit transition instead of setting the flag
    /// directly; other requests set Is3DCamera immediately. In 2D the camera then follows the hero,
    /// and the icons are updated last.
    /// </summary>
    public void LockView(bool is3D)
    {
        if (!CameraController.Instance.Can3DCamera && is3D)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335227), true);
            return;
        }
        if (CameraController.Instance.is3DChange)
        {
            return;
        }
        if (!is3D && CameraController.Instance.Can3DCamera)
        {
            if (is3D != AppGame.Instance.Is3DCamera)
            {
                CameraController.Instance.StartNo3d();
            }
        }
        else
        {
            AppGame.Instance.Is3DCamera = is3D;
            CameraController.Instance.is3DChange = false;
        }
        if (!is3D && CameraController.Instance != null && Hero.MyHero.Controller != null && Hero.MyHero.Controller.gameObject != null)
        {
            CameraController.Instance.SetFollowTarget(Hero.MyHero.Controller);
        }
        Set3DCameraSet(is3D);
    }

    /// <summary>
    /// Places the buff detail panel at an offset of (+79, +118) from the self buff grid, under the
    /// same parent, and fills it with the hero's buffs.
    /// </summary>
    public void OnClickBuff()
    {
        _buffMainInfo.buffObj.transform.localPosition = new Vector3(_buffMainInfo.selfBuffGrid.transform.localPosition.x + 79, _buffMainInfo.selfBuffGrid.transform.localPosition.y + 118, _buffMainInfo.selfBuffGrid.transform.localPosition.z) ;
        _buffMainInfo.buffObj.transform.parent = _buffMainInfo.selfBuffGrid.transform.parent;
        _buffMainInfo.buffObj.SetActive(true);
        _buffMainInfo.buffGridDes.DataProvider = Hero.MyHero.Controller.getBuffData().getItemVec();
    }

    /// <summary>
    /// Same panel as OnClickBuff, but placed at an offset of (+108, -38) from the target buff grid
    /// and showing that grid's data.
    /// </summary>
    public void OnClickBuff1()
    {
        _buffMainInfo.buffObj.transform.parent = gridSkillBuffer.transform.parent;
        _buffMainInfo.buffObj.transform.localPosition = new Vector3(gridSkillBuffer.transform.localPosition.x + 108, gridSkillBuffer.transform.localPosition.y - 38, gridSkillBuffer.transform.localPosition.z);
        _buffMainInfo.buffObj.SetActive(true);
        _buffMainInfo.buffGridDes.DataProvider = gridSkillBuffer.DataProvider;
    }

    [HideInInspector]
    public FAQTYPE type = FAQTYPE.talou;

    void OnClickFAQ1()
    {
        FAQForm from = (FAQForm)MainUILayer.Instance.PushForm("UIFAQ");
        from.ShowDATA(type);
    }

    void OnClickXianShiActivity()
    {
        GameSession.Instance.SendActivityGetList();
        ActivityView form = (ActivityView)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_ACTIVITY);
    }

    public void PlayDineSFX(uint playerGuid)
    {
        // The player GUID is rebuilt with high part TYPE_PLAYER to compare it with object GUIDs. The hero
        // gets the effect and its contribute form is closed.
        ulong objGuid = ObjectDef.MAKE_GUID(ObjectDef.TYPE_PLAYER, playerGuid);
        if (objGuid == Hero.MyHero.Guid)
        {
            EffectManager.Instance.PlayEffect(this, "sfx_jisi", Hero.MyHero.Controller.gameObject, true);
            Form.SafeClose(FormType.FORM_TYPE_GANG_CONTRIBUTE);
        }
        else
        {
            // Other players are matched by their dictionary key, and the effect plays on each
            // matching entry's game object.
            foreach (var item in AppGame.Instance.m_PlayersDir)
            {
                if (objGuid == item.Key)
                {
                    EffectManager.Instance.PlayEffect(this, "sfx_jisi", item.Value.gameObject, true);
                }
            }
        }
    }

    public void OnClickBuffClose()
    {
        _buffMainInfo.buffGridDes.DataProvider = null;
        _buffMainInfo.buffObj.SetActive(false);
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    /// <summary>
    /// DontRequireReceiver lets the message go to an NPC object that has no OnClick handler without
    /// Unity logging an error.
    /// </summary>
    private void OnClickGo()
    {
        if (this._npcchatObjGUID != 0L)
        {
            NpcController npcController = AppGame.Instance.GetGameObjectComponent<NpcController>(this._npcchatObjGUID);
            if (npcController != null)
            {
                npcController.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Showing the NPC that is already shown returns early; hiding still records the guid and name
    /// passed in, and nothing changes if either widget is missing.
    /// </summary>
    public void ShowChatNpc(bool isShow, ulong objGuid, string name)
    {
        if (isShow && this._npcchatObjGUID == objGuid)
        {
            return;
        }
        if (this._npcChatMainInfo.npcChatGo != null && this._npcChatMainInfo.npcName != null)
        {
            NGUITools.SetActive(this._npcChatMainInfo.npcChatGo, isShow);
            this._npcchatObjGUID = objGuid;
            this._npcChatMainInfo.npcName.text = name;
        }
    }

    void OnClickShowFriendApplyView()
    {
        ApplyFriendForm from = (ApplyFriendForm)MainUILayer.Instance.PushForm("ApplyFriendForm");
    }

    void OnClickShowGangApplyView()
    {
        MainUILayer.Instance.PushForm("GangInfoView");
    }

    /// <summary>
    /// With no pending blood-friend applications, a message is shown instead of the apply form.
    /// </summary>
    void OnClickShowTeamApplyView()
    {
        if (Hero.MyHero.m_Social._BloodFriendAddList.Count == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335149), true);
            return;
        }
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_TEAM_APPLY);
    }

    /// <summary>
    /// Self attributes 5 and 6 hold the HP and MP medicine ids. When no HP medicine is set, or none
    /// of it is held, the candidates are the medicine templates held in the bag. A single candidate
    /// is sent directly, several candidates go through the lowest-level pick below, and none leaves
    /// the setting unchanged. The MP id is always resent as it was.
    /// </summary>
    public void AutoUesHpMedicine()
    {
        uint hpMedicineid = (uint)Hero.MyHero.selfValueMaskObject.GetI32Value(5);
        uint mpMedicineId = (uint)Hero.MyHero.selfValueMaskObject.GetI32Value(6);

        if (hpMedicineid == 0 || (Hero.MyHero.GetItemStorage().GetItemCount(hpMedicineid) == 0))
        {
            List<UIItemData> items = new List<UIItemData>();
            foreach (var kv in ItemPrototype.mTemplateMedicineDic)
            {
                items.Add(kv.Value);
            }
            uint seleId = 0;
            List<ItemPrototype> itemProTem = new List<ItemPrototype>();
            if (items.Count != 0)
            {
                foreach (ItemPrototype item in items)
                {
                    uint itemId = Hero.MyHero.GetItemStorage().GetItemCountFromBag(item.itemId);
                    if (itemId > 0)
                    {
                        itemProTem.Add(item);
                    }
                }
            }
          
            // This picks the held medicine with the lowest levelLimit. When two have equal
            // limits, the first one listed is kept.
            if (itemProTem.Count >= 2)
            {
                ItemPrototype lowest = itemProTem[0];
                for (int i = 1; i < itemProTem.Count; i++)
                {
                    if (itemProTem[i].levelLimit < lowest.levelLimit)
                    {
                        lowest = itemProTem[i];
                    }
                }
                seleId = lowest.itemId;
                Hero.MyHero.GameServerSession.SendMedicineSetting(seleId, mpMedicineId);
            }
            
            if (itemProTem.Count == 1)
            {
                Hero.MyHero.GameServerSession.SendMedicineSetting(itemProTem[0].itemId, mpMedicineId);
            }

            if (itemProTem.Count == 0)
            {
                return;
            }
        }
    }
    /// <summary>
    /// On map type 10, the left content, the task toggle, the bag menu and the parent groups of the
    /// social and navigation hints are hidden; every other map restores them.
    /// </summary>
    void ShowUIInLingdiZhan()
    {
        if (Hero.MyHero.mapInfo != null && Hero.MyHero.mapInfo.maptype == 10)
        {
            gbLeftContent.SetActive(false);
            m_ShowHide.SetActive(false);
            menuBag.SetActive(false);
            _mainRedInfo.socialRedHint.transform.parent.gameObject.SetActive(false);
            _mainRedInfo.gbNavRedTip.transform.parent.parent.gameObject.SetActive(false);
        }
        else
        {
            m_ShowHide.SetActive(true);
            gbLeftContent.SetActive(true);
            menuBag.SetActive(true);
            _mainRedInfo.socialRedHint.transform.parent.gameObject.SetActive(true);
            _mainRedInfo.gbNavRedTip.transform.parent.parent.gameObject.SetActive(true);
        }
    }

    void OnClickShowNaverForumBtn()
    {
    }
    public GameObject m_GoogleRank;
    public GameObject m_GoogleHandShankBtn;
    public UISprite m_TopLeftBgSprite;
    public UISprite m_NaverButtonSprite;
}
