/*
 * Drives a form with two panels, chosen by a private flag: one shows the apprentices held by the
 * session's master handler, with a 3D model and quest progress for the selected one; the other
 * shows the player's own scores, history, saved questionnaire answers and application expiry. A
 * static four-question questionnaire list is shared by the form and its static entry point:
 * InquiryView fills in each question's chosen reply, and QuestEnd sends those reply indices to the
 * server. Server updates arrive as MASTERUPDATE events and flag the form with Dirty(true), the
 * same call the panel switches use. Several grid slot classes render apprentice rows, egg groups
 * and collapsible exchange groups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class MyStudentView : TableForm
{
    /// <summary>
    /// Set in Awake, so it points at whichever instance awoke most recently.
    /// </summary>
    public static MyStudentView Instance = null;
    public GameObject gbHaveStudent;
    public UILabel lblnotice;

    public UILabel[] lblapplyInfo = new UILabel[5];
    public UILabel[] lblapplyInfoName = new UILabel[5];
    public UILabel[] lblMyInfo = new UILabel[3];
    public UILabel[] lblneed = new UILabel[3];

    public UIItemGrid gridstudent;
    public GameObject gbNoStudent;
    public UIButton butApply;
    public UIButton butApplyMaster;
    public UIButton btnTeminate;
    public UIButton btnTalk;
    public UIToggle toggleMystudentInfo;
    public GameObject gbMyinfo;
    public GameObject gbMystudentInfo;
    public UIItemGrid gridHistoryInfo;
    public GameModel m_model;
    /// <summary>
    /// Static, so the questionnaire and the reply picks stored in it are shared by every instance
    /// and by the static OnClickShowQuest/QuestEnd path.
    /// </summary>
    public static List<QuestData> m_lstQ = new List<QuestData>();
    
    public UILabel[] lblstudentinfo;
    public UILabel[] lblstudentinfoValue;
    public UISlider slidertask;
    public UILabel lblstudentName;
    public UILabel lblstudentlv;


    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        InitQuestData();
    }
    /// <summary>
    /// Clears and rebuilds the four questions with fresh QuestData objects, which drops any earlier
    /// reply picks; the first question gets two replies and the others three, and the fourth reuses
    /// the first question's first two reply texts.
    /// </summary>
    internal static void InitQuestData()
    {
        m_lstQ.Clear();
        QuestData d1 = new QuestData();
        d1.quest = DataManager.GetStringLangById(98308069);
        d1.repy[0] = DataManager.GetStringLangById(98308070);
        d1.repy[1] = DataManager.GetStringLangById(98308071);
        m_lstQ.Add(d1);
        d1 = new QuestData();
        d1.quest = DataManager.GetStringLangById(98308072);
        d1.repy[0] = DataManager.GetStringLangById(98308073);
        d1.repy[1] = DataManager.GetStringLangById(98308074);
        d1.repy[2] = DataManager.GetStringLangById(98308075);
        m_lstQ.Add(d1);
        d1 = new QuestData();
        d1.quest = DataManager.GetStringLangById(98308076);
        d1.repy[0] = DataManager.GetStringLangById(98308077);
        d1.repy[1] = DataManager.GetStringLangById(98308078);
        d1.repy[2] = DataManager.GetStringLangById(98308079);
        m_lstQ.Add(d1);
        d1 = new QuestData();
        d1.quest = DataManager.GetStringLangById(98308080);
        d1.repy[0] = DataManager.GetStringLangById(98308070);
        d1.repy[1] = DataManager.GetStringLangById(98308071);
        d1.repy[2] = DataManager.GetStringLangById(98308081);
        m_lstQ.Add(d1);
    }
    /// <summary>
    /// Subscribing here and unsubscribing in OnClose keeps exactly one OnChangePlayer handler per
    /// open, and each open starts on the apprentice panel with the model texture hidden.
    /// </summary>
    protected override void OnOpen()
    {
        base.OnOpen();
        this.gridstudent._OnSelect += OnChangePlayer;
        m_bMyinfo = false;
        m_model.m_tex_model.gameObject.SetActive(false);
        this.toggleMystudentInfo.value = true;
    }

    /// <summary>
    /// Redraws the detail panel for the newly selected apprentice; a null selection leaves the
    /// previous details on screen.
    /// </summary>
    void OnChangePlayer(UIItemSlot selected)
    {
        if(selected!=null)
        {
            // Releases the previous model before drawing the new one so models do not pile up.
            m_model.Release();
            UnityHelper.SetBtn(this.btnTeminate, this.gridstudent.SelectItem!=null, string.Empty);
            UnityHelper.SetBtn(this.btnTalk, this.gridstudent.SelectItem != null, string.Empty);
            var da = selected.GetItemData<ApprenticeInfo>();
            m_model.DrawTargetModel(da.cls, da.weapon, da.weaponEffect, da.wing,
                da.wingEffect, (uint)this.GetFormType());
            lblstudentName.text = da.name;
            lblstudentlv.text = string.Format(DataManager.GetStringLangById(510000086), da.lv);
            // Both label arrays must hold at least six entries.
            lblstudentinfo[0].text = DataManager.GetStringLangById(98335128);
            lblstudentinfo[1].text = DataManager.GetStringLangById(98335129);
            lblstudentinfo[2].text = DataManager.GetStringLangById(98335130);
            lblstudentinfo[3].text = DataManager.GetStringLangById(98335131);
            lblstudentinfo[4].text = DataManager.GetStringLangById(98335132);
            lblstudentinfo[5].text = DataManager.GetStringLangById(98335133);
            lblstudentinfoValue[0].text = DataManager.GetPlayerClassById(da.cls);
            lblstudentinfoValue[1].text = string.Empty;
            lblstudentinfoValue[2].text = string.Empty;
            lblstudentinfoValue[3].text = da.friendscore.ToString();
            lblstudentinfoValue[4].text = da.online ? DataManager.GetStringLangById(510001008) : DataManager.GetStringLangById(510001009);
            byte count = 0;
            // Quest count is shown against a fixed total of 30, e.g. 12 gives "12/30" and a slider
            // of 0.4; with no entry TryGetValue leaves count at 0, so the label reads "0/30" and
            // the slider is 0.
            if (GameSession.Instance.m_masterHandler.m_selfInfo.mapStudIdQuest.TryGetValue((uint)da.guid, out count))
            {
                lblstudentinfoValue[5].text = string.Format("{0}/{1}", count, 30);
                slidertask.value = count / 30.0f;
            }
            else
            {
                lblstudentinfoValue[5].text = string.Format("{0}/{1}", count, 30);
                slidertask.value = 0;
            }
        }

    }

    protected override void OnClose()
    {
        base.OnClose();
        this.gridstudent._OnSelect -= OnChangePlayer;
        m_model.Release();
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// Rebuilds whichever panel m_bMyinfo selects.
    /// </summary>
    protected override void OnReset()
    {
        base.OnReset();
        if (!m_bMyinfo)
        {
            gbMyinfo.SetActive(false);
            gbMystudentInfo.SetActive(true);
            this.gridstudent.DataProvider = GameSession.Instance.m_masterHandler.m_lstApprentice;
            // Selecting slot 0 makes the first apprentice show at once; with an empty list there
            // is no selection and both buttons are disabled.
            this.gridstudent.SelectItemSlot(0);
            UnityHelper.SetBtn(this.btnTeminate, this.gridstudent.SelectItem != null, string.Empty);
            UnityHelper.SetBtn(this.btnTalk, this.gridstudent.SelectItem != null, string.Empty);
        }
        else
        {
            gbMyinfo.SetActive(true);
            gbMystudentInfo.SetActive(false);
            this.gridHistoryInfo.DataProvider = GameSession.Instance.m_masterHandler.m_lstHistory;
            lblMyInfo[0].text = GameSession.Instance.m_masterHandler.ShiShengScore.ToString();
            lblMyInfo[1].text = GameSession.Instance.m_masterHandler.ShiDeScore.ToString();
            lblMyInfo[2].text = string.Format("{0}/64", GameSession.Instance.m_masterHandler.chushiCount);
            lblnotice.text = GameSession.Instance.m_masterHandler.masterdes;
            // questid[i] is used as an index into question i's reply array, so each stored answer
            // must be within that question's reply count.
            for (int i = 0; i < 4; i++)
            {
                lblapplyInfoName[i].text = m_lstQ[i].quest;
                lblapplyInfo[i].text = m_lstQ[i].repy[GameSession.Instance.m_masterHandler.questid[i]];
            }
            lblapplyInfoName[4].text = DataManager.GetStringLangById(510000995);
            // An empty TimeDiff result is treated as no active application: the "apply" text and
            // style are shown; otherwise the remaining time is formatted into the label and a
            // different button style is used.
            if (UnityHelper.TimeDiff(GameSession.Instance.m_masterHandler.expireTime) == string.Empty)
            {
                lblapplyInfo[4].text = DataManager.GetStringLangById(510000996);
                UnityHelper.ShowOrHideBtn(this.butApply, true, DataManager.GetStringLangById(510000997), "AnNiu(Da)");
            }
            else
            {
                UnityHelper.ShowOrHideBtn(this.butApply, true, DataManager.GetStringLangById(510000998), "AnNiu_2");
                lblapplyInfo[4].text = string.Format(DataManager.GetStringLangById(510000999), UnityHelper.TimeDiff(GameSession.Instance.m_masterHandler.expireTime));
            }
            int lvLimit = 60;
            // Whatever the expiry state, the apply button is only enabled from level 60.
            UnityHelper.SetBtn(this.butApply, Hero.MyHero.Level >= lvLimit, string.Empty);
        }
    }
    bool m_bMyinfo = false;
    void OnClickMyInfo()
    {
        m_bMyinfo = true;
        Dirty(true);
    }
    void OnClickStudentInfo()
    {
        m_bMyinfo = false;
        Dirty(true);
    }

    /// <summary>
    /// Entry point usable without an open instance; below level 46 it shows a message and stops.
    /// </summary>
    public static void OnClickShowQuest()
    {
        if (Hero.MyHero.Level < 46)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001001), true);
            return;
        }
        var ui = MainUILayer.Instance.PushForm("InquiryView") as InquiryView;
        // Reinitialised after pushing the view so the questionnaire starts with new entries before
        // SetData receives it.
        InitQuestData();
        ui.SetData(m_lstQ, QuestEnd);
    }
    /// <summary>
    /// Callback run when the questionnaire finishes; it lists each question with the reply at its
    /// repyId and asks for confirmation.
    /// </summary>
    static void QuestEnd()
    {
        string strQ = DataManager.GetStringLangById(98308090) + "\n";
        for(int i=0;i<m_lstQ.Count;i++)
        {
            var da = m_lstQ[i];
            strQ += da.quest + " " + da.repy[da.repyId] + "\n";
        }
        MessageManager.Instance.PopMsgBox(strQ, DataManager.GetCommandName(CommandName.eOK), (x) =>
        {
            // Only the OK button sends; Cancel passes a null callback and nothing is sent, and the
            // list must still hold at least four entries.
            Hero.MyHero.GameServerSession.m_masterHandler.SendMasterApply(m_lstQ[0].repyId, m_lstQ[1].repyId,
                m_lstQ[2].repyId, m_lstQ[3].repyId);
        }, DataManager.GetCommandName(CommandName.eCancel), null);
    }
    /// <summary>
    /// A non-empty TimeDiff means an application is still pending, so a message is shown instead of
    /// opening the questionnaire.
    /// </summary>
    void OnClickApply()
    {
        if(UnityHelper.TimeDiff(GameSession.Instance.m_masterHandler.expireTime) != string.Empty)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001002), true);
            return;
        }
        var ui = MainUILayer.Instance.PushForm("InquiryView") as InquiryView;
        ui.SetData(m_lstQ, QuestEnd);
    }

    /// <summary>
    /// Opens chat with the selected apprentice using its guid, name, level and class; with nothing
    /// selected a message is shown.
    /// </summary>
    void OnClickChat()
    {
        if (gridstudent.SelectItem != null)
        {
            var da = gridstudent.SelectItem.GetItemData<ApprenticeInfo>();
            SocialForm.GoToChat(new SocialItemData()
            {
                m_socialGuid = (uint)da.guid,
                m_strName = da.name,
                m_level = da.lv,
                m_class = da.cls
            });
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001003), true);
        }
    }
    void OnClickTeminate()
    {
        if (gridstudent.SelectItem != null)
        {
            var da = gridstudent.SelectItem.GetItemData<ApprenticeInfo>();

            // TimeDiffDay is negated before the cast, e.g. -3 becomes 3 and picks the first
            // warning; 5 or more days picks the second, and a positive TimeDiffDay wraps to a
            // large unsigned value and also picks the second.
            uint timediff = (uint)-UnityHelper.TimeDiffDay(da.lastOnlineTime);
            uint tip = timediff < 5 ? 98308053u : 98308054;

            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(tip),
            DataManager.GetCommandName(CommandName.eOK), (box) =>
            {
                // The guid is taken from da, the apprentice the warning was shown for, even if
                // the selection changed while the box was open.
                GameSession.Instance.m_masterHandler.SendMasterTermiateApprentice(da.guid);
            }, DataManager.GetCommandName(CommandName.eCancel), null);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001003), true);
        }
    }

    /// <summary>
    /// Opens the text-entry window preset with a title and default text, limited to 80 characters,
    /// with SaveEdit as its callback.
    /// </summary>
    void OnClickEdit()
    {
        var ui = ZalleVik.MainUILayer.Instance.PushForm("WriteWnd") as WriteForm;
        ui.lblTitle.text = DataManager.GetStringLangById(510001005);
        ui.m_inpute.value = DataManager.GetStringLangById(510001006);
        ui.m_inpute.characterLimit = 80;
        ui.m_callbk = SaveEdit;
    }
    /// <summary>
    /// Sends the edited description and then pops the top form, expected to be the text-entry
    /// window.
    /// </summary>
    void SaveEdit(string text, Form form)
    {
        GameSession.Instance.m_masterHandler.SendMasterModDes(text);
        MainUILayer.Instance.PopForm();
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while the form is inactive.
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }
        if (args.Type == MPETypes.MASTERUPDATE)
        {
            this.Dirty(true);
        }
    }
}

public class StudentItemSlot : UIItemSlot
{
    public UILabel lblname;
    public UILabel lbllv;
    public UISprite icon;
    private void Start()
    {
    }

    private void OnDestroy()
    {
    }
    /// <summary>
    /// Fills the head icon, name and level from the slot's apprentice data; null data leaves the
    /// previous contents.
    /// </summary>
    protected override void OnReset()
    {
        base.OnReset();
        var da = this.GetItemData<ApprenticeInfo>();
        if (da != null)
        {
            IconSet.Instance.SetPlayerHeadIconClass(icon, (PlayerClass)da.cls);
            lblname.text = da.name;
            lbllv.text = da.lv.ToString();
        }
    }
}

public class StudentTaskItemslot : UIItemSlot
{
    public UILabel lblname;
    public UISprite icon;
    public UILabel lbllv;
    public UISlider process;
    private void Start()
    {
    }

    private void OnDestroy()
    {
    }
    /// <summary>
    /// Progress uses the same fixed total of 30 as the detail panel, e.g. taskcount 15 gives 0.5.
    /// </summary>
    protected override void OnReset()
    {
        base.OnReset();
        var da = this.GetItemData<ApprenticeInfo>();
        if (da != null)
        {
            lblname.text = string.Format(DataManager.GetStringLangById(510001010), da.name, da.taskcount);
            lbllv.text = da.lv.ToString();
            icon.atlas = IconSet.Instance.GetPlayerHeadIconAtlas();
            icon.spriteName = IconSet.Instance.GetPlayerHeadIconByClass((PlayerClass)da.cls);
            process.value = da.taskcount / 30.0f;
        }
    }
}

public  class EggHathingItemSlot : UIItemSlot
{
    public UIButton btnHathAdd;          // 孵化界面中的加速按钮

    public UISprite iconEggHathing;      // 正在孵化的蛋的头像
    public UILabel lblHathingEggName;    // 正在孵化的蛋的名字
    public UILabel lblHathingEggTime;    // 孵化剩余时间

    public UILabel lblState;
    public UILabel lblHathingName;       // 孵化界面中的蛋的名字

    public UISprite iconQuality;         // 孵化界面中的蛋的品质

    private Item data;

    protected override void OnReset()
    {
        base.OnReset();
    }

    protected override void Update()
    {
    }


    private void OnclickHatchWnd()
    {

        if (nIndex == 2)
        {

        }
        else
        {
            HatchNext(null);
        }
    }

    private void HatchNext(MessageBox box)
    {
    }
}

public class EggItemSlot : UIItemSlot
{
    public UISprite iconeggQuality;                                             // 蛋的品质图片
    public UIItemGrid gridEgg;   // 装蛋的grid
    public GameObject gbCheck;

    void Awake()
    {
    }
    /// <summary>
    /// Hooks the egg grid's selection to ChangeEggSelect each time the slot is enabled.
    /// </summary>
    void OnEnable()
    {
        this.gridEgg._OnSelect += ChangeEggSelect;
    }
    void OnDisable()
    {
    }
    /// <summary>
    /// Pushes the chosen egg into the UIPetHatch instance and refreshes its material display and
    /// icons; a null selection clears the two egg sprites when that instance exists.
    /// </summary>
    public void ChangeEggSelect(UIItemSlot selected)
    {
        // A disabled slot ignores selection events.
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (selected != null)
        {
            UIPetHatch.mInstance.m_selectEgg = selected.GetItemData<Item>();
            UIPetHatch.mInstance.ShowEggNeedMate();
            // The grid's selection is set to the EggItemSlot that contains the chosen item, not
            // the item itself.
            this.gridEgg.SelectItem = selected.gameObject.GetComponentInParent<EggItemSlot>();

            this.OnClickItem();
            DataManager.GetItemIconPath(UIPetHatch.mInstance.m_selectEgg.GetItemId(), UIPetHatch.mInstance.iconEgg);
            DataManager.GetItemQualitySprite(UIPetHatch.mInstance.m_selectEgg.GetItemId(), UIPetHatch.mInstance.iconEggQuality);
        }
        else
        {
            if (UIPetHatch.mInstance != null)
            {
                UIPetHatch.mInstance.iconEgg.spriteName = string.Empty;
                UIPetHatch.mInstance.iconEggQuality.spriteName = string.Empty;
            }
        }
    }
    /// <summary>
    /// Rows with no LstData are hidden; otherwise the inner grid allows multi-select and is filled
    /// from the row's data.
    /// </summary>
    protected override void OnReset()
    {
        base.OnReset();
        LstData da = this.GetItemData<LstData>();
        if (da == null)
        {
            this.gameObject.SetActive(false);
            return;
        }
        this.gridEgg.canSelectMultiple = true;
        this.gridEgg.DataProvider = da.Data;
        this.gridEgg.Reposition();
        // The quality sprite counts down with the row index, e.g. nIndex 0 gives "cw_tuan_5" and
        // nIndex 4 gives "cw_tuan_1".
        this.iconeggQuality.spriteName = "cw_tuan_" + (5 - this.nIndex);
        gbCheck.SetActive(this.gridEgg.mChooseAll);
    }
    /// <summary>
    /// Toggles choose-all on the inner grid, mirrors the result in the check mark and refreshes the
    /// required materials.
    /// </summary>
    void OnClickCheckAll()
    {
        this.gridEgg.ChooseAll();
        gbCheck.SetActive(this.gridEgg.mChooseAll);
        UIPetHatch.mInstance.ShowEggNeedMate();
    }
}


public class GridItemSlot : UIItemSlot
{
    public UILabel num;
    public UILabel name;
    public UISprite icon;
    public UIItemGrid grid;

    /// <summary>
    /// Uses ItemExchangeForm.Instance, which must already exist when this slot awakes; auto-select
    /// is off so expanding the group selects a child only through OnClickItem.
    /// </summary>
    void Awake()
    {
        this.grid._OnSelect += ItemExchangeForm.Instance.MoneyChangeSelect;
        grid.AutoSelect = false;
    }

    protected override void OnReset()
    {
        base.OnReset();
        LstData da = this.GetItemData<LstData>();
        if (da == null)
        {
            this.gameObject.SetActive(false);
            return;
        }
        // The grid is briefly activated while its data is assigned and then collapsed, so each
        // group starts folded.
        grid.gameObject.SetActive(true);
        this.grid.DataProvider = da.Data;
        grid.gameObject.SetActive(false);
        if (icon != null)
        {
            icon.spriteName = da.icon;
        }
        if (name != null)
        {
            name.text = string.Format("{0}", da.name);
        }
        if (num != null)
        {
            int ncount = 0;
            // The true argument includes inactive children, which is required because the grid was
            // just hidden.
            var slots = this.grid.GetComponentsInChildren<ResExchangeItemSlot>(true);
            for (int i = 0; i < slots.Length; i++)
            {
                ncount += slots[i].trueCombineNum;
            }
            // Totals above 999 show "[999+]", totals below 1 show nothing, and e.g. 12 shows
            // "[12]".
            if (ncount > 999)
            {
                num.text = string.Format("[{0}]", "999+");
            }
            else if(ncount<1)
            {
                num.text = string.Empty;
            }
            else
            {
                num.text = string.Format("[{0}]", ncount);
            }
        }
    }

    /// <summary>
    /// Clicking toggles the group open or closed and then recalculates grid spacing for this row in
    /// both cases.
    /// </summary>
    public override void OnClickItem()
    {
        base.OnClickItem();
        if (!grid.gameObject.activeSelf)
        {
            grid.gameObject.SetActive(true);
            // Collected right after activation; without the inactive flag only active children are
            // found.
            var slots = this.grid.GetComponentsInChildren<UIItemSlot>();
            // A pending combine request reopens the sub-item at curSubIndex and clears the flag;
            // otherwise the first sub-item is clicked.
            if (ItemExchangeForm.Instance.isCombineFlag == true)
            {
                slots[ItemExchangeForm.Instance.curSubIndex].OnClickItem();
                ItemExchangeForm.Instance.isCombineFlag = false;
            }
            else
            {
                slots[0].OnClickItem();
            }
        }
        else
        {
            grid.gameObject.SetActive(false);
        }
        ItemExchangeForm.Instance.ResetGridDistance(this.nIndex);
    }
}




public class MountAttItemSlot : UIItemSlot
{
    public UILabel lblName;
    public UILabel lblValue;

    protected override void OnReset()
    {
    }
}


/// <summary>
/// Item-data type carrying four string fields and three int fields, with no behaviour of its own.
/// </summary>
class  StringData : ZalleVik.UIItemData
{
    public string a;
    public string b;
    public string c;
    public string d;
    public int na;
    public int nb;
    public int nc;
}
