/*
 * Drives the gang dine-building panel. It shows the gang header, lists the dine donation options
 * in a grid, lets the player donate money, and lets the player start the totem. On open it
 * requests donation data, hooks grid selection and hero attribute changes, builds the grid from a
 * packed hero attribute, and sets the cooldown end one day after the last opening. OnClose unhooks
 * both handlers. selectDine is shared by the button-state, click and effect handlers. While
 * beginTotemTime is nonzero, ClickTime counts down once a second and clears it when the open
 * period ends.
 */
using System;
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

public class GangBuildDineForm : TableForm
{
    /// <summary>
    /// Cap on gang donations used by the progress label and slider; reaching it turns the label
    /// green.
    /// </summary>
    public static int CONTRIBUTE_MAX_TIMES = 100;
    /// <summary>
    /// Length in seconds of the open totem period, added to beginTotemTime in ClickTime to get the
    /// countdown end.
    /// </summary>
    public static int CONTRIBUTE_OPEN_TIME = 180;
    public static int GANGBUILD_DINE_EXP = 7607;

    public UILabel gangName;
    public UILabel gangMoney;
    public UILabel gangContribute;
    public UIItemGrid gangContributeGrid;
    public GameObject gbRedCanUpgrade;

    public GameObject contributeObj;
    public UILabel lblProgress;
    public UISlider sliderProgress;
    public GameObject[] objPos;
    public UILabel lblDesc;
    public GameObject timeRemainObj;
    public UILabel timeRemain;
    public UISprite contributeBtnSpr;
    public UISprite dineButtionSpr;
    public UIWidget iconSpr;
    public GameObject[] sfx_dineSucDis = new GameObject[3];
    /// <summary>
    /// Config of the grid item now selected, set by OnSelectChange or by RefreshContributeData
    /// picking the first slot.
    /// </summary>
    GangDineConfig selectDine;
    public UILabel lblNum;
    public UILabel totemTimeSpeed;              //时间限制
    /// <summary>
    /// Moment the next dine can open, one day after lastFiDonateTime; compared with server time
    /// every frame by updateTotemTime.
    /// </summary>
    DateTime endTime;
    TimeSpan span;
    protected override void OnOpen()
    {
        base.OnOpen();
        // Requests donation counts; RefreshContributeData later reads silverDonateNum and
        // bindGoldDonateNum from the same handler.
        GameSession.Instance.m_GangHandler.SendDonate();
        this.RefreshCurrencyNum();
        gangContributeGrid.AutoSelect = true;
        gangContributeGrid._OnSelect += OnSelectChange;
        //显示内容
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += mySelfOnAtrDataChanged;
        RefreshContributeData();
        // The cooldown ends one day after the last opening: an opening at 20:00 counts down to
        // 20:00 the next day.
        endTime = UnityHelper.ConvertIntDatetime((uint)Hero.MyHero.m_gang.m_gangInfo.lastFiDonateTime);

        endTime = endTime.AddDays(1);

    }
    protected override void Awake()
    {
        base.Awake();
        // Places four layout objects at fixed local offsets when the component wakes, so objPos
        // must hold at least four entries.
        objPos[0].transform.localPosition = new Vector3(-98f, 18f, 0f);
        objPos[1].transform.localPosition = new Vector3(-98f, -18f, 0f);
        objPos[2].transform.localPosition = new Vector3(-149.7f, 0f, 0f);
        objPos[3].transform.localPosition = new Vector3(15.8f, 0f, 0f);
    }
    protected override void Update()
    {
        base.Update();

        updateTotemTime();
    }
    /// <summary>
    /// Rewrites the time-limit label each frame: before endTime it shows the remaining time,
    /// afterwards one of two texts chosen by whether FiDonateCount is positive.
    /// </summary>
    protected void updateTotemTime()
    {
        DateTime nowTime = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime);
        // A negative span means the cooldown is still running.
        span = nowTime - endTime;
        if (span.TotalSeconds < 0)
        {
            totemTimeSpeed.text = string.Format(DataManager.GetStringLangById(13016), UnityHelper.DateStringFromNow1(endTime));
        }
        else
        {
            if (Hero.MyHero.m_gang.m_gangInfo.FiDonateCount > 0)
            {
                totemTimeSpeed.text = string.Format(DataManager.GetStringLangById(13016), ":") + DataManager.GetStringLangById(13019);
            }
            else
            {
                totemTimeSpeed.text = string.Format(DataManager.GetStringLangById(13016), ":") + DataManager.GetStringLangById(13020);
            }
        }

    }
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while the form's object is inactive.
        if (gameObject.activeSelf == false)
        {
            return;
        }
        if (args.Type == MPETypes.GANG_INFO_UPDATE)
        {
            Dirty(true);
        }
        else if (args.Type == MPETypes.GANG_INFO)
        {

            // Plays the success effect for the selected dine: modelId 1 to 3 indexes
            // sfx_dineSucDis 0 to 2; the instance sits under iconSpr and is destroyed after two
            // seconds.
            GameObject cho = NGUITools.AddChild(iconSpr.gameObject, sfx_dineSucDis[selectDine.modelId - 1]);
            // The render-queue component draws the effect's meshes and particles in front of
            // iconSpr.
            SFXRenderQueue sfxscene = cho.AddComponent<SFXRenderQueue>();
            sfxscene.m_order = SFXRenderQueue.RenderOrder.FRONT;
            sfxscene.m_type = SFXRenderQueue.RenderType.MESHES_AND_PARTICLES;
            sfxscene.Target = iconSpr;
            GameObject.Destroy(cho, 2);
            // Each of the three models plays its own UI sound; any other id plays none.
            if (selectDine.modelId == 1)
            {
                AudioController.Play("ui_10");
            }
            else if (selectDine.modelId == 2)
            {
                AudioController.Play("ui_11");
            }
            else if (selectDine.modelId == 3)
            {
                AudioController.Play("ui_12");
            }
            Dirty(true);
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Unhooks both handlers attached in OnOpen, so reopening doesn't attach them twice.
        gangContributeGrid.DataProvider = null;
        gangContributeGrid._OnSelect -= OnSelectChange;
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= mySelfOnAtrDataChanged;
    }

    /// <summary>
    /// A null slot is ignored; otherwise the chosen config becomes selectDine and both button
    /// states are recomputed.
    /// </summary>
    void OnSelectChange(UIItemSlot selected)
    {
        if (selected == null)
        {
            return;
        }
        selectDine = selected.GetItemData<GangDineConfig>();
        UpdateDonateBtnState();
        UpdateContributeBtnState();

    }

    /// <summary>
    /// Disabled when the selected dine has reached its cap or while a totem is running. A
    /// realmaxcount of 0 means no cap: currcount 5 with realmaxcount 0 stays enabled.
    /// </summary>
    void UpdateContributeBtnState()
    {
        if (selectDine == null) { return; }

        bool canContribute = true;
        if (selectDine.currcount >= selectDine.realmaxcount && selectDine.realmaxcount != 0)
        {
            canContribute = false;
        }

        if (Hero.MyHero.m_gang.m_gangInfo.beginTotemTime != 0)
        {
            canContribute = false;
        }

        UnityHelper.SetBtnState(contributeBtnSpr, canContribute, false);
    }
    /// <summary>
    /// With no totem running, shows donation progress and enables the dine button only when
    /// FiDonateCount is nonzero; with a totem running, it hides the progress, disables the button
    /// and starts ClickTime.
    /// </summary>
    public void UpdateDonateBtnState()
    {
        if (Hero.MyHero.m_gang.m_gangInfo.beginTotemTime == 0)
        {
            contributeObj.SetActive(true);
            timeRemainObj.SetActive(false);
            lblProgress.text = string.Format("{0} / {1}", Hero.MyHero.m_gang.m_gangInfo.donateCount, CONTRIBUTE_MAX_TIMES);
            lblProgress.color = Hero.MyHero.m_gang.m_gangInfo.donateCount >= CONTRIBUTE_MAX_TIMES ? Color.green : Color.red;
            // A donateCount of 40 gives "40 / 100", red text and slider 0.4; 150 gives green text
            // and a slider clamped to 1.
            sliderProgress.value = Mathf.Clamp01((float)Hero.MyHero.m_gang.m_gangInfo.donateCount / (float)CONTRIBUTE_MAX_TIMES);
            if (Hero.MyHero.m_gang.m_gangInfo.FiDonateCount == 0)
            {
                lblDesc.text = string.Format(DataManager.GetStringLangById(97100369), CONTRIBUTE_MAX_TIMES);
                UnityHelper.SetBtnState(dineButtionSpr, false, false);
            }
            else
            {
                lblDesc.text = DataManager.GetStringLangById(97100400);
                UnityHelper.SetBtnState(dineButtionSpr, true, false);
            }
        }
        else
        {

            contributeObj.SetActive(false);
            timeRemainObj.SetActive(true);
            UnityHelper.SetBtnState(dineButtionSpr, false, false);

            // ClickTime runs at once, then every second, until it cancels itself at the end of the
            // open period.
            InvokeRepeating("ClickTime", 0, 1);

        }
    }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_GANG_CONTRIBUTE;
    }

    protected override void OnReset()
    {
        base.OnReset();

        RefreshContributeData();
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Rebuilds header texts and grid data from the hero and gang state, picks a default selection
    /// if none exists, then recomputes both button states.
    /// </summary>
    void RefreshContributeData()
    {
        gbRedCanUpgrade.SetActive(GangBuildChariotForm.CheckCanUpgradeFor(GangLevelConfig.BUILD_TYPE.BUILD_DINE));

        // Index 1 of the build level arrays and the name table is the one this form uses for its
        // building.
        gangName.text = string.Format(DataManager.GetStringLangById(510001321u), (int)Hero.MyHero.m_gang.m_gangBuild.buildlevel[1], UnitDef.GANG_BUILD_NAME[1]);
        gangMoney.text = Hero.MyHero.m_gang.m_gangInfo.money.ToString();
        gangContribute.text = Hero.MyHero.m_gang.GetGangContribute().ToString();

        List<UIItemData> donateNum = new List<UIItemData>();
        // Attribute 11 packs one byte per dine config: key k reads bits 8*(k-1) to 8*k-1. For
        // 0x00030502, key 1 gets 2, key 2 gets 5 and key 3 gets 3.
        int dineDonateNum = Hero.MyHero.selfValueMaskObject.GetI32Value(11);
        foreach (KeyValuePair<uint, GangDineConfig> pair in GangDineConfig.mTemplateList)
        {
            pair.Value.currcount = ((uint)dineDonateNum >> (8 * ((int)pair.Key - 1))) & 0xFF;
            // The cap comes from the building's current level config, indexed by modelId-1.
            pair.Value.realmaxcount = Hero.MyHero.m_gang.m_gangBuild.buildlevelConfig[1].param[pair.Value.modelId - 1];


            // Model 1 reports silver donations left out of 20, model 2 bind-gold donations left
            // out of 12, and any other model 0 out of 1.
            if ((pair.Value.modelId - 1) == 0)
            {
                pair.Value.residueTimes = GameSession.Instance.m_GangHandler.silverDonateNum;
                pair.Value.totalTimes = 20;
            }
            else if ((pair.Value.modelId - 1) == 1)
            {
                pair.Value.residueTimes = GameSession.Instance.m_GangHandler.bindGoldDonateNum;
                pair.Value.totalTimes = 12;
            }
            else
            {
                pair.Value.residueTimes = 0;
                pair.Value.totalTimes = 1;
            }
            donateNum.Add(pair.Value);
        }

        // Grid order follows mTemplateList, and each refresh overwrites fields on the same config
        // objects.
        gangContributeGrid.DataProvider = donateNum;

        lblNum.text = string.Format(DataManager.GetStringLangById(13017), Hero.MyHero.m_gang.m_gangInfo.FiDonateCount.ToString());
        // With no selection, the first grid slot is selected and selectDine is taken from it.
        if ((gangContributeGrid.SelectItem == null))
        {
            UIItemSlot[] slots = gangContributeGrid.GetComponentsInChildren<UIItemSlot>();
            gangContributeGrid.SelectItem = slots[0];
            gangContributeGrid.SelectItemSlot(gangContributeGrid.SelectItem, true);
            selectDine = slots[0].GetItemData<GangDineConfig>();
        }
        UpdateDonateBtnState();
        UpdateContributeBtnState();

    }
    /// <summary>
    /// Remaining time is beginTotemTime + 180 - server time. With begin 1000 and server 1100, 80
    /// seconds show. At 1180 or later the timer hides, the repeat is cancelled and beginTotemTime
    /// is reset to 0 locally.
    /// </summary>
    void ClickTime()
    {
        float time = Hero.MyHero.m_gang.m_gangInfo.beginTotemTime + CONTRIBUTE_OPEN_TIME - Hero.MyHero.GameServerTime;
        if (time <= 0)
        {
            if (timeRemainObj.activeSelf)
            {
                timeRemainObj.SetActive(false);
            }
            StopCoroutine("ClickTime");
            CancelInvoke("ClickTime");
            // A zero beginTotemTime lets the button-state and click checks treat the totem as
            // closed again.
            Hero.MyHero.m_gang.m_gangInfo.beginTotemTime = 0;
        }
        else
        {
            if (!timeRemainObj.activeSelf)
            {
                timeRemainObj.SetActive(true);
            }
            if (contributeObj.activeSelf)
            {
                contributeObj.SetActive(false);
            }

            timeRemain.text = UnityHelper.floatRemainTimeStringFormat(time);

        }

    }

    /// <summary>
    /// Maps model ids 1 to 3 to display names; any other id yields an empty string.
    /// </summary>
    string GetDineModel(uint modelId)
    {
        switch (modelId)
        {
            case 1:
                return DataManager.GetStringLangById(510001334);
            case 2:
                return DataManager.GetStringLangById(510001335);
            case 3:
                return DataManager.GetStringLangById(510001336);
        }
        return string.Empty;
    }
    /// <summary>
    /// Checks four things in order: the one-day cooldown, a running totem, a negative FiDonateCount
    /// and the AUTHO_DINE permission. The first failure shows a message and stops; if all pass, it
    /// asks the server to open the totem.
    /// </summary>
    void OnClickDonate()
    {
        DateTime date = new DateTime();
        // A lastFiDonateTime of 0 skips the cooldown check.
        if (Hero.MyHero.m_gang.m_gangInfo.lastFiDonateTime != 0)
        {
            date = UnityHelper.ConvertIntDatetime((uint)Hero.MyHero.m_gang.m_gangInfo.lastFiDonateTime);

            date = date.AddDays(1);
            DateTime nowDate = UnityHelper.ConvertIntDatetime((uint)Hero.MyHero.GameServerTime);

            TimeSpan timecha = nowDate - date;
            // The fresh cooldown end also updates endTime and the label.
            endTime = date;
            updateTotemTime();
            if (timecha.TotalSeconds < 0)
            {
                HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(13016), UnityHelper.DateStringFromNow1(date)), true);
                return;
            }
        }
        if (Hero.MyHero.m_gang.m_gangInfo.beginTotemTime != 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001337), true);
            return;
        }
        if (Hero.MyHero.m_gang.m_gangInfo.FiDonateCount < 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001338), true);
            return;
        }
        if ((Hero.MyHero.m_gang.GetMySelfAutho() & GANG_TITLE_AUTHORITY.AUTHO_DINE) == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001339), true);
            return;
        }

        Hero.MyHero.GameServerSession.m_GangHandler.SendOpenTotem();

    }

    /// <summary>
    /// Rejects the donation when the cap is reached, money is short or a totem is running;
    /// otherwise it sends the donation for the selected modelId.
    /// </summary>
    void OnClickAdd()
    {
        if (selectDine != null)
        {
            if (selectDine.currcount >= selectDine.realmaxcount && selectDine.realmaxcount != 0)
            {
                HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(510001340), GetDineModel(selectDine.modelId)), true);
                return;
            }

            if (Hero.MyHero.GetMoney(selectDine.needMoneyType) < selectDine.needMoney)
            {
                HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(510001341), DataManager.GetMoneyName(selectDine.needMoneyType)), true);
                // For money type 2 only the message shows. Other types open the buy form for the
                // shortfall: needing 500 while holding 320 asks to buy 180.
                if (selectDine.needMoneyType == 2)
                {
                    return;
                }
                BuyForm buyForm = (BuyForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY);
                buyForm.Show((uint)selectDine.needMoneyType, 8, (uint)((long)selectDine.needMoney - Hero.MyHero.GetMoney(selectDine.needMoneyType)));
                return;
            }
            if (Hero.MyHero.m_gang.m_gangInfo.beginTotemTime != 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100543), true);
                return;
            }
            Hero.MyHero.GameServerSession.m_GangHandler.SendDonateMoney(selectDine.modelId);
        }

    }

    /// <summary>
    /// Walks the hero to the gang NPC tied to this building, then pops forms back to the main view;
    /// an NPC subtype of 0 stops before either step.
    /// </summary>
    void OnClickUpdate()
    {
        int intNpcSubType1;

        intNpcSubType1 = DataManager.GetNpcGangBuildBySubType((int)GangLevelConfig.BUILD_TYPE.BUILD_DINE);
        if (intNpcSubType1 == 0) return;

        Hero.MyHero.AutoWayToGangNpc(
                Hero.MyHero.m_gang.m_gangInfo.Id,
                (uint)intNpcSubType1,
                MoveToAction.MoveToType.MOVE_TO_NPC_OPEN_FORM,
                1);

        MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
    }

    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_GANG_CONTRIBUTE);
    }

    void OnClickMoneyDes1()
    {
        GameTipMoney gt = MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
        gt.SetMoney(CurrencyType.eGangMoney);
    }
    void OnClickMoneyDes2()
    {
        GameTipMoney gt = MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
        gt.SetMoney(CurrencyType.eGangContribute);
    }
    /// <summary>
    /// A dine donate change calls Dirty(false); gold, card gold or silver changes only refresh the
    /// currency display.
    /// </summary>
    void mySelfOnAtrDataChanged(uint attrId)
    {
        if (attrId == (uint)HUMAN_U32_UPDATE_FIELD.FIELD_U32_GANG_DINE_DONATE)
        {
            Dirty(false);
        }
        if (attrId == (uint)HUMAN_U32_UPDATE_FIELD.FIELD_U32_CARD_GOLD ||
            attrId == (uint)HUMAN_U32_UPDATE_FIELD.FIELD_U32_GOLD ||
            attrId == (uint)HUMAN_U32_UPDATE_FIELD.FIELD_U32_SILVER)
        {
            this.RefreshCurrencyNum();
        }
    }
}
