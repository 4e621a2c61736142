/*
 * Drives the equipment crafting window: a two-level list of blueprint level grades and their
 * items, a panel showing the chosen blueprint's materials and costs, an optional paper picker that
 * swaps in a non-default blueprint of the same level, hero type and part, and the craft request
 * with its success animation. Picking an item in a grade's inner grid (ChangeSelect) sets the
 * default item and blueprint. Picking a held paper (ChangePaperSelect) overrides _selectItem and
 * bluePrint, and removing it or using its last copy falls back to the default. OnReset rebuilds
 * the panel from those two fields and computes needDiamondNum, which OnClickMakeEquip uses to
 * decide whether to buy, confirm or send. Item and attribute events refresh the grade counts, and
 * the craft-success event plays WaitForMakeSucAnim, which ends in MakeFinishDataRefresh.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using ZalleVik;

public class EquipMakeForm : TableForm
{
    public GameObject sucCover;
    public UILabel rewardScore;
    public UIScrollView toggleScoll;
    public UIItemGrid blueprintGrid;
    public GameObject centerDis;
    public UILabel lblEquipName;
    public UISprite currEquipPartIcon;
    public UIPanel currEquipItem;
    public UISprite currEquipQuality;
    public UISprite currEquipIcon;
    public UIToggle setAutoBuyMat;
    public UIItemGrid gridNeedMate;
    public UILabel lblBlueprintAtt;
    public UIToggle[] autoSellQuality;
    public UISprite iconPaperAdd;
    public GameObject paperArrow;
    public UISprite qualityPaper;
    public UISprite iconPaper;
    public UILabel paperNum;
    public GameObject GBWndeRatePaper;
    public UIItemGrid gridPaper;
    /// <summary>
    /// Candidate papers for the picker, filled and sorted by PreparePaperData and handed to
    /// gridPaper as its data.
    /// </summary>
    List<UIItemData> m_listPaperItem = new List<UIItemData>();

    ItemEquip.EQUIP_PART equipSelectPart = ItemEquip.EQUIP_PART.EP_WEAPON;

    /// <summary>
    /// Extra cost in money type 3 for materials the hero lacks; recomputed on every OnReset and
    /// zero when nothing is missing.
    /// </summary>
    uint needDiamondNum;
    /// <summary>
    /// Slot of the paper chosen in the picker, or null while the default blueprint is in use.
    /// </summary>
    private GameItemSlot m_selectPaper = null;
    public UILabel needMoney;
    public GameObject paperSfx;
    public GameObject[] needsSfx;
    public GameObject[] linesSfx;
    public GameObject equipSfx;

    /// <summary>
    /// Item picked in a grade's inner grid; its blueprint is the fallback whenever no paper is
    /// applied.
    /// </summary>
    private Item selectDefaultItem = null;
    /// <summary>
    /// Blueprint being crafted: the default item's, or the applied paper's.
    /// </summary>
    private ItemBlueprint bluePrint;
    /// <summary>
    /// Item whose name and blueprint the panel shows; equals selectDefaultItem unless a paper is
    /// applied.
    /// </summary>
    private Item _selectItem = null;
    private static EquipMakeForm _instance = null;

    public static EquipMakeForm Instance
    {
        get { return _instance; }
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_EQUIP_MAKE;
    }

    public override bool ReOpen()
    {
        return true;
    }

    void Awake()
    {
        base.Awake();

        _instance = this;

        // The paper grid's selection is wired once for the object's lifetime, unlike the grade
        // grids, which are wired on each open and unwired on close.
        gridPaper._OnSelect += new UIItemGrid.OnSelect(ChangePaperSelect);

    }

    void Destroy()
    {
        _instance = null;
        gridPaper._OnSelect -= new UIItemGrid.OnSelect(ChangePaperSelect);
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        sucCover.SetActive(false);
        // Added on open and removed in OnClose, so the handler is attached only while the window
        // is open.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += myOnAtrDataChanged;
        lblBlueprintAtt.text = string.Empty;
        setAutoBuyMat.value = false;
        // Each open starts with the paper picker hidden, auto-buy unticked and no description
        // text.
        GBWndeRatePaper.SetActive(false);

        equipSelectPart = ItemEquip.EQUIP_PART.EP_WEAPON;
        PrepareBlueprintData();
    }

    void PrepareBlueprintData()
    {
        List<UIItemData> blueprintLevels = new List<UIItemData>();

        // Keeps every grade whose start level is at most the hero's level plus 20, in table order;
        // e.g. at hero level 40 a grade starting at 60 is listed and one starting at 61 is
        // skipped.
        for (int i = 0; i < BlueprintLevelGrade.bpLevelGradeData.Length; i++)
        {
            if (Hero.MyHero.Level + 20 < BlueprintLevelGrade.bpLevelGradeData[i][0])
                continue;

            BlueprintLevelGrade blGrade = new BlueprintLevelGrade();
            blGrade.startLevel = BlueprintLevelGrade.bpLevelGradeData[i][0];
            blGrade.endLevel = BlueprintLevelGrade.bpLevelGradeData[i][1];
            blueprintLevels.Add(blGrade);
        }


        blueprintGrid.DataProvider = blueprintLevels;
        // Grade slots are looked up after the data is assigned, and ChangeSelect is attached to
        // each slot's inner grid; OnClose detaches the same handlers.
        BlueprintGradeSlot[] blueprintGrades = blueprintGrid.GetComponentsInChildren<BlueprintGradeSlot>();
        for (int i = 0; i < blueprintGrades.Length; i++)
        {
            blueprintGrades[i].blueprintGrid._OnSelect += new UIItemGrid.OnSelect(this.ChangeSelect);
        }


    }

    public void SetDesignatedPaper()
    {
        blueprintGrid.SelectAutoItemSlot();
    }

    /// <summary>
    /// Finds the first item of the given level across the active grade slots, opens its grade and
    /// selects it, stopping at the first match; nothing happens when no item matches. Inner slots
    /// are searched including inactive ones, since a collapsed grade's grid is deactivated.
    /// </summary>
    public void SetDesignatedPaper(uint level)
    {

        BlueprintGradeSlot[] blueprintGrades = blueprintGrid.GetComponentsInChildren<BlueprintGradeSlot>();

        for (int i = 0; i < blueprintGrades.Length; i++)
        {
            EquipStrengthItemSlot[] equipSlots = blueprintGrades[i].blueprintGrid.GetComponentsInChildren<EquipStrengthItemSlot>(true);
            for (int j = 0; j < equipSlots.Length; j++)
            {
                if (equipSlots[j]._Item != null && equipSlots[j]._Item.m_pProto.level == level)
                {
                    // Each click is skipped when that grade or item is already the current
                    // selection.
                    if (blueprintGrid.SelectItem != blueprintGrades[i])
                    {
                        blueprintGrades[i].OnClickItem();
                    }

                    if (blueprintGrades[i].blueprintGrid.SelectItem != equipSlots[j])
                    {
                        equipSlots[j].OnClickItem();
                    }

                    return;
                }
            }
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= myOnAtrDataChanged;

        BlueprintGradeSlot[] blueprintGrades = blueprintGrid.GetComponentsInChildren<BlueprintGradeSlot>();
        for (int i = 0; i < blueprintGrades.Length; i++)
        {
            // Mirrors the subscriptions made in PrepareBlueprintData so repeated opens do not
            // stack ChangeSelect handlers.
            blueprintGrades[i].blueprintGrid._OnSelect -= this.ChangeSelect;
        }
    }

    BlueprintGradeSlot mSelBlueprintGrade;

    /// <summary>
    /// Setting this opens a grade and collapses the one open before. Assigning the already open
    /// grade collapses it and keeps it stored, so assigning it again reopens it. Opening
    /// auto-selects an item in its inner grid and repositions the list and scroll view.
    /// </summary>
    public BlueprintGradeSlot MSelBlueprintGrade
    {
        get
        {
            return mSelBlueprintGrade;
        }
        set
        {
            if (mSelBlueprintGrade != null)
            {
                // Same grade: if open, close it and stop; if closed, fall through and reopen it.
                if (mSelBlueprintGrade.nIndex == value.nIndex)
                {
                    if (mSelBlueprintGrade.IsSelected)
                    {
                        mSelBlueprintGrade.IsSelected = false;
                        mSelBlueprintGrade.blueprintGrid.SelectItemSlot(null, false);
                        mSelBlueprintGrade.blueprintGrid.gameObject.SetActive(false);
                        ResetPosition();
                        return;
                    }
                }
                else
                {
                    // A different grade was open: collapse it and clear its item selection before
                    // opening the new one.
                    mSelBlueprintGrade.IsSelected = false;
                    mSelBlueprintGrade.blueprintGrid.SelectItemSlot(null, false);
                    mSelBlueprintGrade.blueprintGrid.gameObject.SetActive(false);
                    this.blueprintGrid.Reposition();

                    toggleScoll.ResetPosition();
                }

            }

            mSelBlueprintGrade = value;
            mSelBlueprintGrade.IsSelected = true;
            mSelBlueprintGrade.blueprintGrid.gameObject.SetActive(true);
            mSelBlueprintGrade.blueprintGrid.SelectAutoItemSlot();
            mSelBlueprintGrade.blueprintGrid.Reposition();
            ResetPosition();
        }
    }

    /// <summary>
    /// Rebuilds the crafting panel from _selectItem and bluePrint; with either missing, the centre
    /// panel is hidden and nothing else runs.
    /// </summary>
    protected override void OnReset()
    {
        if (_selectItem == null || bluePrint == null)
        {
            centerDis.SetActive(false);
            return;
        }

        centerDis.SetActive(true);

        rewardScore.text = string.Empty;
        lblEquipName.text = _selectItem.GetName();

        // The result icon stays transparent until the success animation fades it in.
        currEquipItem.alpha = 0f;

        // Only these six parts set a sprite; any other part keeps the previous sprite name.
        switch (bluePrint.part)
        {
            case (uint)ItemEquip.EQUIP_PART.EP_NECKLACE:
                currEquipPartIcon.spriteName = "xianglianIconSelect";
                break;
            case (uint)ItemEquip.EQUIP_PART.EP_HELMET:
                currEquipPartIcon.spriteName = "toukuiIconSelect";
                break;
            case (uint)ItemEquip.EQUIP_PART.EP_WEAPON:
                currEquipPartIcon.spriteName = "wuqiIconSelect";
                break;
            case (uint)ItemEquip.EQUIP_PART.EP_ARMOR:
                currEquipPartIcon.spriteName = "yifuIconSelect";
                break;
            case (uint)ItemEquip.EQUIP_PART.EP_RING:
                currEquipPartIcon.spriteName = "jiezhiIconSelect";
                break;
            case (uint)ItemEquip.EQUIP_PART.EP_BOOT:
                currEquipPartIcon.spriteName = "xieziIconSelect";
                break;

        }

        // Sizes the part icon to its atlas entry so sprites of different sizes keep their own
        // dimensions.
        if (currEquipPartIcon.GetAtlasSprite() != null)
        {
            currEquipPartIcon.SetDimensions(currEquipPartIcon.GetAtlasSprite().width, currEquipPartIcon.GetAtlasSprite().height);
        }

        List<UIItemData> listMate = new List<UIItemData>();

        // Materials with a zero id or zero count are skipped, as are ids that yield no item data;
        // each kept entry is flagged bConsume, and the part item is added after the regular
        // materials.
        for (int i = 0; i < bluePrint.needitemid.Length; i++)
        {

            if (bluePrint.needitemid[i] != 0 && bluePrint.needitemcount[i] > 0)
            {
                UIGameItemData data = Item.CreateGameItemData(bluePrint.needitemid[i], bluePrint.needitemcount[i]);
                if (data != null)
                {
                    data.bConsume = true;
                    listMate.Add(data);
                }
            }
        }

        if (bluePrint.needpartitemid != 0 && bluePrint.needpartitemnum > 0)
        {
            UIGameItemData data = Item.CreateGameItemData(bluePrint.needpartitemid, bluePrint.needpartitemnum);
            if (data != null)
            {
                data.bConsume = true;
                listMate.Add(data);
            }
        }

        for (int i = 0; i < 2 - listMate.Count; i++)
        {
            listMate.Add(null);
        }

        gridNeedMate.DataProvider = listMate;

        // The label turns red when the MONEY_DEMON_SCORE balance is below the required amount;
        // with needmoneynum 0 the label keeps its previous text.
        if (bluePrint.needmoneynum != 0)
        {

            needMoney.text = bluePrint.needmoneynum.ToString();
            needMoney.color = Hero.MyHero.GetMoney((uint)MoneyType.MONEY_DEMON_SCORE) < bluePrint.needmoneynum ? Color.red : new Color(0.22745098f, 0.22745098f, 0.22745098f);

        }

        needDiamondNum = 0;

        // Sums, for each missing material, its prototype miscvalue times the shortfall; e.g.
        // needing 5, holding 2, miscvalue 10 adds 30. The shortfall is only taken when holding is
        // below need, so the unsigned subtraction does not wrap, and a material without a
        // prototype adds nothing.
        for (int i = 0; i < bluePrint.needitemid.Length; i++)
        {
            if (bluePrint.needitemid[i] != 0 && bluePrint.needitemcount[i] > 0)
            {
                uint existcount = Hero.MyHero.GetItemStorage().GetItemCount(bluePrint.needitemid[i]);
                if (existcount < bluePrint.needitemcount[i])
                {
                    ItemPrototype proto;
                    if (ItemPrototype.mTemplateList.TryGetValue(bluePrint.needitemid[i], out proto))
                    {
                        needDiamondNum += proto.miscvalue * (bluePrint.needitemcount[i] - existcount);
                    }
                }
            }
        }

        // The part item's shortfall is priced the same way.
        if (bluePrint.needpartitemid != 0 && bluePrint.needpartitemnum > 0)
        {
            uint existcount = Hero.MyHero.GetItemStorage().GetItemCount(bluePrint.needpartitemid);
            if (existcount < bluePrint.needpartitemnum)
            {
                ItemPrototype proto;
                if (ItemPrototype.mTemplateList.TryGetValue(bluePrint.needpartitemid, out proto))
                {
                    needDiamondNum += proto.miscvalue * (bluePrint.needpartitemnum - existcount);
                }
            }
        }

        RefreshBlueprintDetail();
    }


    /// <summary>
    /// Sets the description: a fixed text when the default blueprint is in use; otherwise the ratio
    /// of first-material counts between the current and the default blueprint together with the
    /// current item's quality name. E.g. 30 against 10 gives 3, and integer division makes 25
    /// against 10 give 2. A quality of 0 leaves the text unchanged; quality 1 reads qualityName[0].
    /// </summary>
    void RefreshBlueprintDetail()
    {
        if (_selectItem.m_pProto.itemId == selectDefaultItem.m_pProto.itemId)
        {
            lblBlueprintAtt.text = DataManager.GetStringLangById(510000741);
        }
        else
        {
            ItemBlueprint bbluePrint;
            if (ItemBlueprint.mTemplateList.TryGetValue(selectDefaultItem.m_pProto.itemId, out bbluePrint))
            {
                if (_selectItem.m_pProto.quality > 0)
                {
                    uint m = bluePrint.needitemcount[0] / bbluePrint.needitemcount[0];

                    lblBlueprintAtt.text = string.Format(DataManager.GetStringLangById(510000742), m, UnitDef.qualityName[_selectItem.m_pProto.quality - 1]);
                }

            }
        }
    }

    void OnDestroy()
    {
        _instance = null;

    }

    void myOnAtrDataChanged(uint attrId)
    {
        // The handler stays subscribed while the window is open, so this check skips updates
        // whenever the object is inactive in the hierarchy.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // Only these three attribute ids refresh the grade counts and the panel.
        if (attrId == 16 || attrId == 17 || attrId == 18)
        {
            BlueprintGradeSlot[] blueprintGrades = blueprintGrid.GetComponentsInChildren<BlueprintGradeSlot>();
            for (int i = 0; i < blueprintGrades.Length; i++)
            {
                blueprintGrades[i].RefreshCanMakeNum();
            }
            Dirty();

        }
    }

    void OnClickClose()
    {
        SafeClose(FormType.FORM_TYPE_EQUIP_MAKE);
    }

    float m_lastSendTime = 0f;

    /// <summary>
    /// Validates and sends a craft request. Checks run in order: at most one attempt per second, a
    /// free bag slot, the blueprint's currency, then the material shortfall. Each failure returns
    /// without sending, mostly after opening a prompt or purchase form.
    /// </summary>
    void OnClickMakeEquip()
    {
        float curTime = Time.time;

        if (curTime - m_lastSendTime < 1)
        {
            Debug.Log("操作过于频繁");
            return;
        }

        // The timestamp is set before the other checks, so an attempt that fails later still
        // starts the one-second wait.
        m_lastSendTime = curTime;

        ItemStorage myItem = Hero.MyHero.GetItemStorage();
        if (myItem.GetFreeBagNum() < 1)
        {
            Form.GotoFullBag();
            return;
        }

        if (Hero.MyHero.GetMoney(bluePrint.needmoneytype) < bluePrint.needmoneynum)
        {
            // Money type 2 only shows a message; any other type opens the purchase form for the
            // shortfall, e.g. 500 needed with 320 held asks for 180.
            if (bluePrint.needmoneytype == 2)
            {
                HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(510000731), (DataManager.GetCurrencyTypeName((CurrencyType)bluePrint.needmoneytype))), true);
            }
            else
            {
                BuyForm m_BuyForm = (BuyForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY);
                m_BuyForm.Show(bluePrint.needmoneytype, 8, (uint)(bluePrint.needmoneynum - Hero.MyHero.GetMoney(bluePrint.needmoneytype)));
            }

            return;
        }

        byte nSellLevel = 0;

        // Builds the auto-sell mask with bit i for toggle i; with toggles 0 and 2 ticked the mask
        // is 1 + 4 = 5.
        for (int i = 0; i < autoSellQuality.Length; ++i)
        {
            if (autoSellQuality[i].value)
            {
                nSellLevel = (byte)(nSellLevel + (1 << i));
            }
        }

        // A non-zero needDiamondNum means materials are missing. Too little of money type 3 opens
        // the purchase form for the difference. Otherwise the request goes out with the flag set,
        // after a confirmation unless auto-buy is ticked. The lambda captures the local
        // nSellLevel, so toggle changes made while the box is open do not alter the mask that is
        // sent.
        if (needDiamondNum != 0)
        {

            if (Hero.MyHero.GetMoney(3) < needDiamondNum)
            {
                BuyForm m_BuyForm = (BuyForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY);
                m_BuyForm.Show(3, 8, (uint)(needDiamondNum - Hero.MyHero.GetMoney(3)));

            }
            else if (!setAutoBuyMat.value)
            {

                MessageManager.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(97100609), needDiamondNum), DataManager.GetCommandName(CommandName.eOK),
                new Response((MessageBox box) =>
                {
                    Hero.MyHero.GameServerSession.m_ItemHandler.SendEquipMake(bluePrint.itemid, true, nSellLevel);
                }),
                DataManager.GetCommandName(CommandName.eCancel));
            }
            else
            {
                Hero.MyHero.GameServerSession.m_ItemHandler.SendEquipMake(bluePrint.itemid, true, nSellLevel);
            }
        }
        else
        {
            Hero.MyHero.GameServerSession.m_ItemHandler.SendEquipMake(bluePrint.itemid, false, nSellLevel);
        }
    }

    /// <summary>
    /// Collects non-default blueprints (isdefault is the character '0') that match the current
    /// item's hero type limit and level and the current blueprint's part, each paired with the
    /// hero's held count. Entries that yield no item data are skipped. Needs _selectItem and
    /// bluePrint to be set.
    /// </summary>
    public void PreparePaperData()
    {
        m_listPaperItem.Clear();

        foreach (KeyValuePair<uint, ItemBlueprint> pair in ItemBlueprint.mTemplateList)
        {
            if (pair.Value.isdefault == '0')
            {
                ItemPrototype blueprintItemPro = DataManager.GetItemPrototype(pair.Value.itemid);
                if (blueprintItemPro.heroTypeLimit == _selectItem.m_pProto.heroTypeLimit && blueprintItemPro.level == _selectItem.m_pProto.level && pair.Value.part == bluePrint.part)
                {
                    UIGameItemData data = Item.CreateGameItemData(pair.Value.itemid, Hero.MyHero.GetItemStorage().GetItemCount(pair.Value.itemid, false));
                    if (data == null)
                    {
                        continue;
                    }

                    m_listPaperItem.Add(data);
                }
            }
        }

        m_listPaperItem.Sort(ComparePaper);
    }

    /// <summary>
    /// Puts papers the hero holds (GetItemById finds them) before those it doesn't, and within each
    /// group sorts higher quality first; e.g. held quality 2, held quality 4 and unheld quality 5
    /// sort as 4, 2, 5.
    /// </summary>
    int ComparePaper(UIItemData item1, UIItemData item2)
    {
        UIGameItemData lval = item1 as UIGameItemData;
        UIGameItemData rval = item2 as UIGameItemData;

        //有碎片
        if (Hero.MyHero.GetItemStorage().GetItemById(lval.pItem.m_pProto.itemId) != null)
        {
            if (Hero.MyHero.GetItemStorage().GetItemById(rval.pItem.m_pProto.itemId) != null)
            {
                if (lval.pItem.m_pProto.quality < rval.pItem.m_pProto.quality)
                {
                    return 1;
                }
                else if (lval.pItem.m_pProto.quality > rval.pItem.m_pProto.quality)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return -1;
            }
        }
        else
        {
            //lval没有碎片

            if (Hero.MyHero.GetItemStorage().GetItemById(rval.pItem.m_pProto.itemId) == null)
            {
                //没碎片的根据品质排序
                if (lval.pItem.m_pProto.quality < rval.pItem.m_pProto.quality)
                {
                    return 1;
                }
                else if (lval.pItem.m_pProto.quality > rval.pItem.m_pProto.quality)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 1;
            }
        }
    }

    /// <summary>
    /// Applies a paper picked in the picker; ignored while the object is inactive. A held paper
    /// closes the picker, shows its icon and count, and makes its item and blueprint current. An
    /// unheld paper opens the item guide for it instead and changes nothing else.
    /// </summary>
    void ChangePaperSelect(UIItemSlot selected)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (selected != null)
        {

            m_selectPaper = selected as GameItemSlot;

            if (m_selectPaper != null)
            {
                GBWndeRatePaper.SetActive(false);
                if (Hero.MyHero.GetItemStorage().GetItemById(m_selectPaper.Item.m_pProto.itemId) != null)
                {

                    qualityPaper.gameObject.SetActive(true);
                    iconPaperAdd.gameObject.SetActive(false);
                    DataManager.GetItemQualitySprite(m_selectPaper.Item.m_pProto.itemId, qualityPaper);
                    DataManager.GetIconPath(m_selectPaper.Item.m_pProto.iconId, iconPaper, true);
                    _selectItem = m_selectPaper.Item;
                    ItemBlueprint.mTemplateList.TryGetValue(m_selectPaper.Item.m_pProto.itemId, out bluePrint);

                    paperNum.text = Hero.MyHero.GetItemStorage().GetItemCount(bluePrint.itemid, false).ToString();
                    Dirty();
                }
                else
                {
                    ItemGuideView m_guideView = MainUILayer.Instance.PushForm("ItemGuideView") as ItemGuideView;
                    m_guideView.Show(m_selectPaper.Item.GetItemId());
                }
            }
        }
    }

    /// <summary>
    /// Success animation. Lines fly over 0.4 s to the part icon from the two material slots, and
    /// also from the paper icon when a non-default blueprint was used. After 0.5 s the crafted
    /// item's icon fades in, and after another 0.8 s the results are applied and every effect is
    /// hidden. Expects gridNeedMate to have at least two children, needsSfx at least two entries
    /// and linesSfx at least three.
    /// </summary>
    IEnumerator WaitForMakeSucAnim()
    {
        sucCover.SetActive(true);
        if (bluePrint.itemid != selectDefaultItem.m_pProto.itemId)
        {
            paperSfx.SetActive(true);
            linesSfx[2].SetActive(true);
            linesSfx[2].transform.position = iconPaper.transform.position;
            // The tween target is the part icon's position taken relative to the line's parent.
            TweenPosition.Begin(linesSfx[2], 0.4f, currEquipPartIcon.transform.position - linesSfx[2].transform.parent.position);
        }
        for (int i = 0; i < 2; ++i)
        {
            needsSfx[i].SetActive(true);
            if (!linesSfx[i].activeSelf)
                linesSfx[i].SetActive(true);
            linesSfx[i].transform.position = gridNeedMate.transform.GetChild(i).position;
            TweenPosition.Begin(linesSfx[i], 0.4f, currEquipPartIcon.transform.position - linesSfx[i].transform.parent.position);
        }
        yield return new WaitForSeconds(0.5f);
        equipSfx.SetActive(true);
        DataManager.GetItemQualitySprite(Hero.MyHero.GameServerSession.m_ItemHandler.equipMakeItemId, currEquipQuality);
        DataManager.GetItemIconPath(Hero.MyHero.GameServerSession.m_ItemHandler.equipMakeItemId, currEquipIcon);

        TweenAlpha.Begin(currEquipItem.gameObject, 0.2f, 1);
        yield return new WaitForSeconds(0.8f);
        MakeFinishDataRefresh();
        paperSfx.SetActive(false);
        for (int i = 0; i < 2; ++i)
        {
            needsSfx[i].SetActive(false);
        }
        for (int i = 0; i < 3; ++i)
        {
            linesSfx[i].SetActive(false);
        }
        equipSfx.SetActive(false);
        sucCover.SetActive(false);
    }

    /// <summary>
    /// Reports the crafted item and updates the paper state. The shown value is the sell price plus
    /// splitmoneynummax when the item has an equip template; e.g. 100 plus 40 gives 140. When
    /// equipNeedToShowSlot is 0, a message with that value in silver appears; otherwise the tip for
    /// the item in that bag slot opens. Returns early when the crafted id has no prototype.
    /// </summary>
    void MakeFinishDataRefresh()
    {

        ItemPrototype proto = DataManager.GetItemPrototype(Hero.MyHero.GameServerSession.m_ItemHandler.equipMakeItemId);
        if (proto == null)
        {
            return;
        }
        ItemEquip itmequip;
        uint price = proto.sellPrice;
        if (ItemEquip.mTemplateList.TryGetValue(Hero.MyHero.GameServerSession.m_ItemHandler.equipMakeItemId, out itmequip))
        {

            price += itmequip.splitmoneynummax;
        }

        string colorPlayerName = string.Format("[{0}]{1}[-]", DataManager.GetItemHexQualityColor(proto.quality), DataManager.GetStringLangById(proto.nameId));
        HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(97100610), colorPlayerName, Hero.MyHero.GameServerSession.m_ItemHandler.equipMakeDemonScore), true);

        if (Hero.MyHero.GameServerSession.m_ItemHandler.equipNeedToShowSlot == 0)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(510000748),
                DataManager.GetItemHexQualityColor(proto.quality), DataManager.GetStringLangById(proto.nameId),
               price, DataManager.GetCurrencyTypeName(CurrencyType.eSilver)), true);
        }
        else
        {
            Item item = Hero.MyHero.GetItemStorage().GetItem(Hero.MyHero.GameServerSession.m_ItemHandler.equipNeedToShowSlot);

            if (item != null)
            {
                GameTipItem gTipItem = MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
                gTipItem.SetItem(item, 7, true);
            }
        }

        //配方消耗光了选择默认值
        if (bluePrint.itemid != selectDefaultItem.m_pProto.itemId)
        {
            if (Hero.MyHero.GetItemStorage().GetItemCount(bluePrint.itemid, false) < 1)
            {
                qualityPaper.gameObject.SetActive(false);
                iconPaperAdd.gameObject.SetActive(true);
                m_selectPaper = null;
                _selectItem = selectDefaultItem;
                ItemBlueprint.mTemplateList.TryGetValue(selectDefaultItem.m_pProto.itemId, out bluePrint);
            }
            else
            {
                // Copies of the paper remain, so only the displayed count changes.
                paperNum.text = Hero.MyHero.GetItemStorage().GetItemCount(bluePrint.itemid, false).ToString();
            }
        }

        // With no paper applied, the arrow is rechecked because the hero may now hold a matching
        // paper.
        if (iconPaperAdd.gameObject.activeSelf == true)
        {
            CheckPaper();
        }
        Dirty();
    }

    /// <summary>
    /// Ignored while inactive. Item add, remove and update events refresh each grade's counts and
    /// paper flags; the craft-success event starts the animation.
    /// </summary>
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (args.Type == MPETypes.ITEM_ADD || args.Type == MPETypes.ITEM_REMOVE || args.Type == MPETypes.ITEM_UPDATE)
        {
            BlueprintGradeSlot[] blueprintGrades = blueprintGrid.GetComponentsInChildren<BlueprintGradeSlot>();
            for (int i = 0; i < blueprintGrades.Length; i++)
            {
                blueprintGrades[i].RefreshCanMakeNum();
                blueprintGrades[i].RefreshHasPaper();
            }

            Dirty();
        }

        if (args.Type == MPETypes.EQUIP_MAKE_SUC)
        {
            StartCoroutine(WaitForMakeSucAnim());
        }
    }

    /// <summary>
    /// Shows the paper arrow when the hero holds at least one non-default blueprint with the
    /// current item's hero type limit and level and the current blueprint's part; the search stops
    /// at the first match.
    /// </summary>
    public void CheckPaper()
    {
        bool m_haspaper = false;
        foreach (var pair in ItemBlueprint.mTemplateList)
        {
            if (pair.Value.isdefault == '0')
            {
                ItemPrototype itemprotoi = DataManager.GetItemPrototype(pair.Value.itemid);
                if (itemprotoi.heroTypeLimit == _selectItem.m_pProto.heroTypeLimit && itemprotoi.level == _selectItem.m_pProto.level)
                {
                    if (pair.Value.part == bluePrint.part)
                    {
                        if (Hero.MyHero.GetItemStorage().GetItemCount(pair.Value.itemid, false) > 0)
                        {
                            m_haspaper = true;
                            break;
                        }
                    }
                }
            }
        }

        if (m_haspaper == true)
        {
            paperArrow.SetActive(true);
        }
        else
        {
            paperArrow.SetActive(false);
        }
    }

    /// <summary>
    /// Handles a pick in a grade's inner grid. The picked item becomes both the default and the
    /// current item along with its blueprint, any applied paper is cleared and every auto-sell
    /// toggle is unticked. A null pick is ignored; a pick without item data keeps the previous
    /// _selectItem and bluePrint.
    /// </summary>
    public void ChangeSelect(UIItemSlot select)
    {
        if (select == null)
        {
            return;
        }

        selectDefaultItem = select.GetItemData<Item>();

        if (selectDefaultItem != null)
        {
            _selectItem = selectDefaultItem;
            ItemBlueprint.mTemplateList.TryGetValue(selectDefaultItem.m_pProto.itemId, out bluePrint);
        }

        qualityPaper.gameObject.SetActive(false);
        iconPaperAdd.gameObject.SetActive(true);
        CheckPaper();
        m_selectPaper = null;
        for (int i = 0; i < autoSellQuality.Length; i++)
        {
            autoSellQuality[i].value = false;
        }

        Dirty();
    }

    /// <summary>
    /// Opens the picker only when a blueprint is current, because the list is filtered by its part.
    /// </summary>
    void OnClickShowPapers()
    {
        if (bluePrint != null)
        {
            m_selectPaper = null;
            PreparePaperData();
            GBWndeRatePaper.SetActive(true);
            gridPaper.DataProvider = m_listPaperItem;
        }
    }

    void OnClickClosePaper()
    {
        GBWndeRatePaper.SetActive(false);
    }

    /// <summary>
    /// Drops the applied paper and returns to the default item's blueprint; the arrow is shown
    /// without rechecking.
    /// </summary>
    void OnClickRemovePaper()
    {
        qualityPaper.gameObject.SetActive(false);
        iconPaperAdd.gameObject.SetActive(true);
        paperArrow.SetActive(true);
        m_selectPaper = null;

        if (selectDefaultItem != null)
        {
            _selectItem = selectDefaultItem;
            ItemBlueprint.mTemplateList.TryGetValue(selectDefaultItem.m_pProto.itemId, out bluePrint);
        }

        Dirty();
    }

    void OnClickGet()
    {
        ItemGuideView m_guideView = (ItemGuideView)MainUILayer.Instance.PushFormOne("ItemGuideView");
        m_guideView.Show(10207016);
    }

    void OnClickFAQ()
    {
        FAQForm faq = (FAQForm)MainUILayer.Instance.PushForm("UIFAQ");
        faq.ShowDATA(FAQTYPE.new_duanzaodashi);
    }

    void ResetPosition()
    {
        blueprintGrid.Reposition();
        this.toggleScoll.ResetPosition();
    }

    /// <summary>
    /// Ticking a quality toggle also ticks every lower index; unticking leaves the others
    /// unchanged. This handler covers index 1.
    /// </summary>
    void OnClickGreen()
    {
        if (autoSellQuality[1].value)
        {
            for (int i = 0; i <= 1; ++i)
            {
                autoSellQuality[i].value = true;
            }

        }
    }

    void OnClickBlue()
    {
        if (autoSellQuality[2].value)
        {
            for (int i = 0; i <= 2; ++i)
            {
                autoSellQuality[i].value = true;
            }
        }
    }

    /// <summary>
    /// Index 3 asks for confirmation first: accepting ticks indices 0 to 3, and cancelling unticks
    /// index 3.
    /// </summary>
    void OnClickPurple()
    {
        if (autoSellQuality[3].value)
        {
            string promptMsg = string.Format(DataManager.GetStringLangById(510000749), DataManager.GetItemHexQualityColor(4u));

            MessageManager.Instance.PopMsgBox(promptMsg, DataManager.GetCommandName(CommandName.eOK), new Response((box) =>
            {
                for (int i = 0; i <= 3; ++i)
                {
                    autoSellQuality[i].value = true;
                }
            }), DataManager.GetCommandName(CommandName.eCancel), new Response((box) =>
            {
                autoSellQuality[3].value = false;
            }));
        }
    }

    /// <summary>
    /// Same confirmation flow as OnClickPurple, for index 4.
    /// </summary>
    void OnClickOrange()
    {
        if (autoSellQuality[4].value)
        {
            string promptMsg = string.Format(DataManager.GetStringLangById(510000750), DataManager.GetItemHexQualityColor(5u));

            MessageManager.Instance.PopMsgBox(promptMsg, DataManager.GetCommandName(CommandName.eOK), new Response((box) =>
                {
                    for (int i = 0; i <= 4; ++i)
                    {
                        autoSellQuality[i].value = true;
                    }
                }), DataManager.GetCommandName(CommandName.eCancel), new Response((box) =>
                {
                    autoSellQuality[4].value = false;
                }));
        }
    }

    void OnClickMoneyDes()
    {
        GameTipMoney m_tips = MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;

        m_tips.SetMoney(CurrencyType.eDemonScore);
    }

}
