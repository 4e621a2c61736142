/*
 * Shows the star level of each of the hero's equipment parts, lets the player pick a part, open a
 * level-up panel listing that part's levels, and send level-up or wash requests to the server.
 * Part data is read from Hero.MyHero.m_CharacterStar, whose arrays are indexed by part id, and
 * wrapped in EquipSlotData for the grids. Selecting a part sets currSelectEquip; opening the panel
 * builds rows from it, and selecting a row sets _selectCurrCharacterPerLevelSot, which drives the
 * cost grid and the action sent by OnClickStarUpdate. Item and star-success events rebuild
 * whatever is visible. A second, sortable list (equips) feeds the header title and icon, and the
 * static instance lets each level row find the selected row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

/// <summary>
/// Panel form; OnOpen subscribes the grid and attribute handlers that OnClose removes, so every
/// subscription is paired.
/// </summary>
public class CharacterStarForm : TableForm
{
    public CharacterModel model;

    public GameObject sfx_starUpdateDis;

    public UIItemGrid equipGrid;
    public UIItemGrid rewardGrid;
    public GameObject fullObj;

    public UIItemGrid starAttrGrid;

    public UISprite[] characterSprites;

    public GameObject[] characterSFX;

    /// <summary>
    /// Assigned in OnOpen; CharacterStarPerLevel reads it to tell whether its row is the selected
    /// one.
    /// </summary>
    static public CharacterStarForm instance;
    private UIItemSlot currSelectSlot;
    /// <summary>
    /// The equipGrid entry chosen in OnSelected; the level-up and star-display code reads its
    /// current star, next star and percent.
    /// </summary>
    private EquipSlotData currSelectEquip;

    //level up logic
    public GameObject levelUpGO;
    public UIItemGrid perLevelUpGrid;
    public UIItemGrid needGrid;
    public GameObject levelUpButton;
    public UILabel levelName;
    public UILabel percentCurrPart;
    public UISprite[] sprites;
    public GameObject[] sfx_58107_star;
    /// <summary>
    /// Row chosen in perLevelUpGrid, or null when nothing is chosen. It is public because level-row
    /// slots compare its partId and levelid against their own.
    /// </summary>
    public CharacterStarPerLevelSlotData _selectCurrCharacterPerLevelSot;
    /// <summary>
    /// Either 0 or 1, toggled together with gouXuanObj; it is sent to the server only for star ids
    /// below 16, otherwise 0 is sent.
    /// </summary>
    private uint autoBuy;

    public UISprite stampIcon;
    public UISprite stampIconBg;
    public GameObject gouXuanObj;

    public UIItemGrid mintMarkAttributeGrid;
    public GameObject yinJiTipsObj;
    public UILabel yinJiJieMianTitel;
    public UISprite yinJiJieMianIcon;
    public UILabel yinJiJieMianTitel1;
    public UISprite yinJiJieMianIcon1;

    public GameObject buyObj;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_CHARACTER_STAR_FORM;
    }

    private void OnClickFAQ()
    {
        FAQForm view = MainUILayer.Instance.PushForm("UIFAQ") as FAQForm;
        view.ShowDATA(FAQTYPE.new_lieshouyinji);
    }


    /// <summary>
    /// Gate 117 is checked before any form is pushed; compose runs only when the inventory view was
    /// actually pushed.
    /// </summary>
    private void OnClickCompose()
    {
        if (!UnityHelper.CheckCanEnter(117, true))
        {
            return;
        }
        Form form = MainUILayer.Instance.PushForm("SystemInventoryView");
        if (form != null)
        {
            SystemInventoryForm.Instance.OnClickCompose();
        }
    }
    protected override void OnOpen()
    {
        // Set first so level-row slots drawn during the opening refreshes can already reach this
        // form.
        instance = this;
        yinJiTipsObj.SetActive(false);
        _selectCurrCharacterPerLevelSot = null;
        model.baseForm = this;
        NGUITools.SetActive(levelUpGO, false);
        base.OnOpen();
        model.Open();
        // Handlers attached here are detached in OnClose; attaching twice without a close would
        // run them twice.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += mySelfOnAtrDataChanged;
        equipGrid.AutoSelect = true;
        perLevelUpGrid.AutoSelect = true;
        equipGrid._OnSelect += OnSelected;
        perLevelUpGrid._OnSelect += OnSelectedPerLevelUp;
        // The grid must be filled before the first slot is clicked, otherwise there is no slot to
        // select.
        RefreshEquips();
        UIItemSlot[] slot = equipGrid.GetComponentsInChildren<UIItemSlot>();
        // Clears any debounce lock left over when OnClose stopped the TimeDelay coroutine.
        isCanBt = true;
        if (slot.Length > 0)
        {
            // Picks the first part on open so currSelectEquip and the star display have values.
            slot[0].OnClickItem();
        }
        gouXuanObj.SetActive(false);
        autoBuy = 0;

        RefreshEquips1();
        SetYinJiJieMian1();
    }

    void mySelfOnAtrDataChanged(uint attrId)
    {
        // Only attribute ids 16, 17 and 18 rebuild the cost grid; other attribute changes are
        // ignored.
        if (attrId == 16 || attrId == 17 || attrId == 18)
        {
            RefreshConsume();
        }
    }

    /// <summary>
    /// Same row rule as OnSelectedPerLevelUp: the row whose levelid is the current star id plus one
    /// is the level-up row, any other row is a wash row unless it is already at its maxpercent.
    /// Example: current star 4, row 5 gets level-up costs; row 3 at 6000 of 8000 gets wash costs;
    /// row 2 at its max gets nothing.
    /// </summary>
    void RefreshConsume()
    {
        // Does nothing while the panel is hidden or either selection is missing, so event-driven
        // calls are harmless then.
        if (!levelUpGO.activeSelf || _selectCurrCharacterPerLevelSot == null || currSelectEquip == null)
        {
            return;
        }
        if (_selectCurrCharacterPerLevelSot.levelid == (int)(currSelectEquip.currenetStar.id + 1))
        {
            PrepareConsume(_selectCurrCharacterPerLevelSot.currecntStar, true);
        }
        else
        {
            if (_selectCurrCharacterPerLevelSot.currentPercent != _selectCurrCharacterPerLevelSot.currecntStar.maxpercent)
            {
                PrepareConsume(_selectCurrCharacterPerLevelSot.currecntStar, false);
            }
        }
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events arriving while the form is inactive are dropped, not queued.
        if (!gameObject.activeInHierarchy) return;

        // Item changes alter owned counts, so the cost grid and the header are redrawn.
        if (args.Type == MPETypes.ITEM_ADD || args.Type == MPETypes.ITEM_REMOVE || args.Type == MPETypes.ITEM_UPDATE)//道具增刪改
        {
            //item in level up grid
            RefreshConsume();
            RefreshEquips1();
            SetYinJiJieMian1();
        }
        else if (args.Type == MPETypes.EQUIP_STAR_SUCCESS)
        {
            // A star success changes the part's star, so the part grid and, if the panel is open,
            // its row list are rebuilt.
            RefreshEquips();
            if (levelUpGO.activeSelf)
                PreparePreLevelUpData();

            RefreshEquips1();
            SetYinJiJieMian1();
        }
    }

    /// <summary>
    /// Builds one EquipSlotData per entry of ItemDef.itemPartsSort, in that order, and reuses the
    /// grid's existing list when there is one.
    /// </summary>
    void RefreshEquips()
    {
        List<UIItemData> mDataProvider = equipGrid.DataProvider;
        if (mDataProvider == null)
        {
            mDataProvider = new List<UIItemData>();
        }
        mDataProvider.Clear();

        for (uint i = 0; i < ItemDef.itemPartsSort.Length; i++)
        {
            EquipSlotData data = new EquipSlotData();
            data.partId = (uint)ItemDef.itemPartsSort[i];

            if (Hero.MyHero.GetItemStorage() != null)
            {
                Item equipedItem = Hero.MyHero.GetItemStorage().GetItem((uint)ItemDef.itemPartsSort[i]);
                if (equipedItem != null)
                {
                    data.equipedItem = equipedItem;
                }
            }

            // Star arrays are indexed by the part id taken from itemPartsSort, not by the loop
            // counter. Parts without a star entry keep default star fields.
            if (Hero.MyHero.m_CharacterStar != null && Hero.MyHero.m_CharacterStar.pStarEquip[(int)ItemDef.itemPartsSort[i]] != null)
            {
                data.currentPercent = Hero.MyHero.m_CharacterStar.percent[(int)ItemDef.itemPartsSort[i]];
                data.currenetStar = Hero.MyHero.m_CharacterStar.pStarEquip[(int)ItemDef.itemPartsSort[i]];
                data.currentFighting = Hero.MyHero.m_CharacterStar.fighting[(int)ItemDef.itemPartsSort[i]];
                data.maxPercent = Hero.MyHero.m_CharacterStar.maxpercent[(int)ItemDef.itemPartsSort[i]];
                // The next level is the template with id current+1; TryGetValue leaves
                // nextStarLevel null when none exists, which later marks the part as full.
                CharacterStarEquip.mTemplateList.TryGetValue(data.currenetStar.id+1,out data.nextStarLevel);
            }

            mDataProvider.Add(data);
        }

        equipGrid.DataProvider = mDataProvider;
    }

    /// <summary>
    /// Fills the attribute grid, the reward or full marker, and the star display for
    /// currSelectEquip; callers must set currSelectEquip first.
    /// </summary>
    void RefreshEquipData()
    {
        List<UIItemData> mDataProvider = starAttrGrid.DataProvider;
        if (mDataProvider == null)
        {
            mDataProvider = new List<UIItemData>();
        }
        mDataProvider.Clear();

        // The same object is added 4 times, or 5 when an item is equipped on the part.
        int count = (currSelectEquip.equipedItem == null) ? 4 : 5;

        for (int i = 0; i < count; i++)
        {
            mDataProvider.Add(currSelectEquip);
        }

        starAttrGrid.DataProvider = mDataProvider;


        // A null next level means no template id+1 exists; the reward grid is then left unchanged.
        if( currSelectEquip.nextStarLevel == null)
        {
            //full
            fullObj.SetActive(true);
        }
        else
        {
            fullObj.SetActive(false);

            // 毕业 奖励
            List<UIItemData> rewards = new List<UIItemData>();
            // The reward is a single currency entry holding the next level's demonscore.
            UIGameItemData demonscore = new UIGameItemData();
            demonscore.currencyType = CurrencyType.eDemonScore;
            demonscore.number = currSelectEquip.nextStarLevel.demonscore;
            rewards.Add(demonscore);

            rewardGrid.DataProvider = rewards;
        }


        ShowPerfectDegree();
    }

    void OnSelected(UIItemSlot select)
    {
        // Slots with no data or with no current star are ignored, leaving the previous selection
        // in place.
        if (select == null) return;
        EquipSlotData data = select.GetItemData<EquipSlotData>();

        if (data == null) return;
        if (data.currenetStar == null) return;

        // The next level is looked up again on selection, so it is current even if templates were
        // loaded after the grid was built.
        if(!CharacterStarEquip.mTemplateList.TryGetValue(data.currenetStar.id+1,out data.nextStarLevel))
        {
            data.nextStarLevel = null;
        }


        currSelectSlot = select;
        currSelectEquip = data;
        RefreshEquipData();
    }

    protected override void OnClose()
    {
        base.OnClose();
        model.Close();
        // Stops the TimeDelay coroutine too; OnOpen resets isCanBt to make up for that.
        StopAllCoroutines();
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= mySelfOnAtrDataChanged;
        equipGrid._OnSelect -= OnSelected;
        perLevelUpGrid._OnSelect -= OnSelectedPerLevelUp;
        if (BagForm.Instance != null)
        {
            BagForm.Instance.RefreshEquips();
            BagForm.Instance.SetYinJiJieMian();
        }
    }

    /// <summary>
    /// Restarts only the model; grids and selections keep their state.
    /// </summary>
    public override bool ReOpen()
    {
        model.Close();
        model.Open();
        return true;
    }

    protected override void OnReset()
    {
        base.OnReset();
    }

    public float timeDelay = 1f;
    private bool isCanBt = true;
    /// <summary>
    /// Debounce: after a click, isCanBt stays false for timeDelay seconds. With timeDelay 1, a
    /// second click within a second is dropped.
    /// </summary>
    IEnumerator TimeDelay()
    {
        yield return new WaitForSeconds(timeDelay);
        isCanBt = true;
    }

    /// <summary>
    /// Checks run in order: debounce, selection, item count, money, then level and percent limits
    /// for level-ups; only after all pass is a request sent.
    /// </summary>
    void OnClickStarUpdate()
    {
        if (!isCanBt) return;
        isCanBt = false;
        // Armed before the null checks, so a click that is rejected still locks the button for
        // timeDelay.
        StartCoroutine(TimeDelay());

        if (_selectCurrCharacterPerLevelSot == null)
        {
            return;
        }

        if (_selectCurrCharacterPerLevelSot.currecntStar == null)
        {
            return;
        }

        bool isLevelup = false;

        // The row one above the part's current star is the level-up row; every other row is
        // treated as a wash.
        if (_selectCurrCharacterPerLevelSot.levelid == (int)(currSelectEquip.currenetStar.id + 1))
        {
            isLevelup = true;
        }

        int oldLevelid = _selectCurrCharacterPerLevelSot.levelid;

        // With autoBuy on and a star id below 16 the item check is skipped; ids 16 and up always
        // need the items in hand.
        if (autoBuy == 0 || _selectCurrCharacterPerLevelSot.currecntStar.id >= 16)
        {
            uint count = isLevelup ? _selectCurrCharacterPerLevelSot.currecntStar.costitemcount : _selectCurrCharacterPerLevelSot.currecntStar.washitemcount;
            uint ownCount = Hero.MyHero.GetItemStorage().GetItemCount(_selectCurrCharacterPerLevelSot.currecntStar.costitemid, false);
            // On a shortfall the item guide for the cost item opens and nothing is sent.
            if (ownCount < count)
            {
                ItemGuideView itemView = MainUILayer.Instance.PushFormOne("ItemGuideView") as ItemGuideView;
                itemView.Show(_selectCurrCharacterPerLevelSot.currecntStar.costitemid);
                return;
            }
        }

        uint cost = isLevelup ? _selectCurrCharacterPerLevelSot.currecntStar.costmoneycount : _selectCurrCharacterPerLevelSot.currecntStar.washmoney;
        // The cost is compared as long with the hero's balance of the row's money type.
        if ((long)cost > Hero.MyHero.GetMoney(_selectCurrCharacterPerLevelSot.currecntStar.costmoneytype))
        {
            // Money type 2 only shows a message; other types open BuyForm for the shortfall.
            // Example: cost 500 with 320 owned gives 500 - 320 = 180.
            if (_selectCurrCharacterPerLevelSot.currecntStar.costmoneytype == 2)
            {
                HintUILayer.Instance.PopMsgBox(String.Format( DataManager.GetStringLangById(510000697), DataManager.GetCurrencyTypeName((CurrencyType)_selectCurrCharacterPerLevelSot.currecntStar.costmoneytype)),true);
                return;
            }
            cost -= (uint)Hero.MyHero.GetMoney(_selectCurrCharacterPerLevelSot.currecntStar.costmoneytype);
            BuyForm buyFrom = (MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY)) as BuyForm;
            buyFrom.Show(_selectCurrCharacterPerLevelSot.currecntStar.costmoneytype, 8, cost);
            return;
        }

        if (isLevelup)
        {
            // For the level-up row currecntStar and nextStarLevel are the same template, so the
            // message shows the same limit that is checked.
            if (Hero.MyHero.Level < currSelectEquip.nextStarLevel.lvlimit)
            {
                HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(30000005), _selectCurrCharacterPerLevelSot.currecntStar.lvlimit), true);
                return;
            }
            // Percents are stored in hundredths: needpercent 8050 is shown as 80, because integer
            // division truncates.
            if (currSelectEquip.nextStarLevel.needpercent > currSelectEquip.currentPercent)
            {
                HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000581), currSelectEquip.nextStarLevel.needpercent/100), true);
                return;
            }
        }

        // Level-ups send the part id; washes send the row's part and levelid. Both send autoBuy
        // only below star id 16.
        if (isLevelup && (Hero.MyHero.Level >= _selectCurrCharacterPerLevelSot.currecntStar.lvlimit))
        {
            if (_selectCurrCharacterPerLevelSot.currecntStar.id < 16)
            {
                Hero.MyHero.GameServerSession.m_ItemHandler.SendStarEquip((int)currSelectEquip.partId, autoBuy);
            }
            else
            {
                Hero.MyHero.GameServerSession.m_ItemHandler.SendStarEquip((int)currSelectEquip.partId, 0);
            }
        }
        else
        {
            AudioController.Play("ui_34");
            if (_selectCurrCharacterPerLevelSot.currecntStar.id < 16)
            {
                Hero.MyHero.GameServerSession.m_ItemHandler.SendWashStar(_selectCurrCharacterPerLevelSot.partId, (uint)_selectCurrCharacterPerLevelSot.levelid, autoBuy);
            }
            else
            {
                Hero.MyHero.GameServerSession.m_ItemHandler.SendWashStar(_selectCurrCharacterPerLevelSot.partId, (uint)_selectCurrCharacterPerLevelSot.levelid, 0);
            }
        }
    }

    void OnClickShowGouXuanObj()
    {
        if (gouXuanObj.activeSelf)
        {
            gouXuanObj.SetActive(false);
            autoBuy = 0;
        }
        else
        {
            gouXuanObj.SetActive(true);
            autoBuy = 1;
        }
    }

    /// <summary>
    /// Turns currentPercent/maxPercent into 0 to 10 half-star units over five star sprites,
    /// mirrored on sprites and characterSprites. Example: 7300 of 10000 gives 7.3, truncated to 7:
    /// three 'wuxing2', one 'banxing', one 'wuxing'. A maxPercent of 0 gives 0 units.
    /// </summary>
    void ShowPerfectDegree()
    {
        int showFull = 0;

        if (currSelectEquip != null && currSelectEquip.maxPercent != 0)
            showFull = (int)((currSelectEquip.currentPercent * 1.0f / currSelectEquip.maxPercent) * 10);

        int i = 0;
        for (; i < showFull / 2; i++)
        {
            sprites[i].spriteName = "wuxing2";
            characterSprites[i].spriteName = "wuxing2";
        }
        if (showFull % 2 != 0 && i < 5)
        {
            sprites[i].spriteName = "banxing";
            characterSprites[i].spriteName = "banxing";
            i++;
        }
        for (; i < 5; i++)
        {
            sprites[i].spriteName = "wuxing";
            characterSprites[i].spriteName = "wuxing";
        }

        // Effects stay off until the third sprite is 'wuxing2'; after that, the first three are on
        // and the fourth and fifth follow their own sprites.
        if (sprites[2].spriteName == "wuxing2")
        {
            sfx_58107_star[0].SetActive(true);
            sfx_58107_star[1].SetActive(true);
            sfx_58107_star[2].SetActive(true);
            characterSFX[0].SetActive(true);
            characterSFX[1].SetActive(true);
            characterSFX[2].SetActive(true);
            if (sprites[3].spriteName == "wuxing2")
            {
                sfx_58107_star[3].SetActive(true);
                characterSFX[3].SetActive(true);
            }
            else
            {
                sfx_58107_star[3].SetActive(false);
                characterSFX[3].SetActive(false);
            }

            if (sprites[4].spriteName == "wuxing2")
            {
                sfx_58107_star[4].SetActive(true);
                characterSFX[4].SetActive(true);
            }
            else
            {
                sfx_58107_star[4].SetActive(false);
                characterSFX[4].SetActive(false);
            }
        }
        else
        {
            for (int j = 0; j < 5; j++)
            {
                sfx_58107_star[j].SetActive(false);
                characterSFX[j].SetActive(false);
            }
        }
        // Stamp background goes by star id in bands of three (1-3, 4-6, up to 16-18), with 0 on
        // its own; ids outside 0-18 keep the previous sprite.
        switch (currSelectEquip.currenetStar.id)
        {
            case 0:
                stampIconBg.spriteName = "equipQualityBg";
                break;
            case 1:
            case 2:
            case 3:
                stampIconBg.spriteName = "ZhuangBei(BaiZhuang)";
                break;
            case 4:
            case 5:
            case 6:
                stampIconBg.spriteName = "ZhuangBei(LvZhuang)";
                break;
            case 7:
            case 8:
            case 9:
                stampIconBg.spriteName = "ZhuangBei(LanZhuang)";
                break;
            case 10:
            case 11:
            case 12:
                stampIconBg.spriteName = "ZhuangBei(ZiZhuang)";
                break;
            case 13:
            case 14:
            case 15:
                stampIconBg.spriteName = "ZhuangBei(ChengZhuang)";
                break;
            case 16:
            case 17:
            case 18:
                stampIconBg.spriteName = "bj_zb6";
                break;
        }
    }

    /// <summary>
    /// Builds perLevelUpGrid for the selected part: one row per entry of perStarLevel[partId], then
    /// the next-level row if there is one.
    /// </summary>
    void PreparePreLevelUpData()         //level up logic
    {
        if (currSelectEquip == null)
        {
            List<UIItemData> dataProvider = perLevelUpGrid.DataProvider;
            dataProvider.Clear();
            perLevelUpGrid.DataProvider = dataProvider;
            _selectCurrCharacterPerLevelSot = null;
            ShowPerfectDegree();
            return;
        }

        List<UIItemData> mDataProvider = perLevelUpGrid.DataProvider;
        if (mDataProvider == null)
        {
            mDataProvider = new List<UIItemData>();
        }
        mDataProvider.Clear();

        List<int> characterElement = Hero.MyHero.m_CharacterStar.perStarLevel[currSelectEquip.partId];
        if (characterElement != null)
        {
            // Row i+1 gets template i+1 and the stored percent; nextStar stays null, which marks
            // it as a reached level for CharacterStarPerLevel.
            for (int i = 0; i < characterElement.Count; i++)
            {
                CharacterStarPerLevelSlotData passiveSlot = new CharacterStarPerLevelSlotData();
                passiveSlot.partId = currSelectEquip.partId;
                passiveSlot.currentPercent = characterElement[i];
                passiveSlot.levelid = i + 1;
                passiveSlot.nextStar = null;
                CharacterStarEquip.mTemplateList.TryGetValue((uint)(i+1), out passiveSlot.currecntStar);

                mDataProvider.Add(passiveSlot);
            }
        }
        // The next-level row starts at the template's minpercent and has nextStar set, so it is
        // drawn as the requirement row. Example: at star 3, with template 4 present, a row with
        // levelid 4 is appended.
        if (currSelectEquip.nextStarLevel != null)
        {
            CharacterStarPerLevelSlotData passiveSlot = new CharacterStarPerLevelSlotData();
            passiveSlot.partId = currSelectEquip.partId;
            passiveSlot.currentPercent = (int)currSelectEquip.nextStarLevel.minpercent;
            passiveSlot.levelid = (int)currSelectEquip.nextStarLevel.id;
            passiveSlot.currecntStar = currSelectEquip.nextStarLevel;
            passiveSlot.nextStar = currSelectEquip.nextStarLevel;

            mDataProvider.Add(passiveSlot);
        }

        // Star display is redrawn before the grid is assigned.
        ShowPerfectDegree();
        perLevelUpGrid.DataProvider = mDataProvider;

        percentCurrPart.text = string.Format("{0}%", currSelectEquip.currentPercent / 100);
    }

    /// <summary>
    /// Fills needGrid with the cost item (when one is created) and then the currency. Counts come
    /// from costitemcount and costmoneycount for a level-up, or washitemcount and washmoney for a
    /// wash.
    /// </summary>
    void PrepareConsume(CharacterStarEquip data, bool isLevelup)
    {
        List<UIItemData> mDataProvider = needGrid.DataProvider;
        if (mDataProvider == null)
        {
            mDataProvider = new List<UIItemData>();
        }
        mDataProvider.Clear();

        UIGameItemData item = Item.CreateGameItemData(data.costitemid, isLevelup ? data.costitemcount : data.washitemcount);
        if (item != null)
        {
            item.bConsume = true;
            mDataProvider.Add(item);
        }


        UIGameItemData money = new UIGameItemData();
        money.currencyType = (CurrencyType)data.costmoneytype;
        money.number = isLevelup ? data.costmoneycount : data.washmoney;
        money.bConsume = true;

        mDataProvider.Add(money);

        needGrid.DataProvider = mDataProvider;
    }

    //针对子级SLOT选择//升级格子//升级预览格子
    void OnSelectedPerLevelUp(UIItemSlot select)
    {
        // A cleared selection hides the cost, the button and the auto-buy toggle.
        if (select == null)
        {
            needGrid.DataProvider = null;
            NGUITools.SetActive(levelUpButton, false);
            _selectCurrCharacterPerLevelSot = null;
            buyObj.SetActive(false);
        }
        else
        {
            _selectCurrCharacterPerLevelSot = select.GetItemData<CharacterStarPerLevelSlotData>();
            levelName.text = DataManager.GetStringLangById(_selectCurrCharacterPerLevelSot.currecntStar.nameid);

            // The auto-buy toggle is shown only below star id 16, the same limit OnClickStarUpdate
            // uses for sending autoBuy.
            if(_selectCurrCharacterPerLevelSot.currecntStar.id<16)
                buyObj.SetActive(true);
            else
                buyObj.SetActive(false);

            if (_selectCurrCharacterPerLevelSot.levelid == (int)(currSelectEquip.currenetStar.id + 1))
            {
                NGUITools.SetActive(levelUpButton, true);
                levelUpButton.GetComponentInChildren<UILabel>().text = DataManager.GetStringLangById(30000255);
                PrepareConsume(_selectCurrCharacterPerLevelSot.currecntStar, true);
            }
            else
            {
                if (_selectCurrCharacterPerLevelSot.currentPercent != _selectCurrCharacterPerLevelSot.currecntStar.maxpercent)
                {
                    NGUITools.SetActive(levelUpButton, true);
                    levelUpButton.GetComponentInChildren<UILabel>().text = DataManager.GetStringLangById(520000575);
                    PrepareConsume(_selectCurrCharacterPerLevelSot.currecntStar, false);
                }
                else
                {
                    // A reached row already at its max has no action, so no cost and no button are
                    // shown.
                    needGrid.DataProvider = null;
                    NGUITools.SetActive(levelUpButton, false);
                }
            }
        }
    }

    /// <summary>
    /// Opens the level panel for currSelectEquip; the icon name and size are fixed per part id 0-5,
    /// and other ids keep the previous icon.
    /// </summary>
    void OnClickLevelButton()
    {
        NGUITools.SetActive(levelUpGO, true);
        switch (currSelectEquip.partId)
        {
            case 0:
                stampIcon.spriteName = "xianglianIconSelect";
                stampIcon.width = 48;
                stampIcon.height = 52;
                break;
            case 1:
                stampIcon.spriteName = "toukuiIconSelect";
                stampIcon.width = 40;
                stampIcon.height = 54;
                break;
            case 2:
                stampIcon.spriteName = "wuqiIconSelect";
                stampIcon.width = 46;
                stampIcon.height = 46;
                break;
            case 3:
                stampIcon.spriteName = "yifuIconSelect";
                stampIcon.width = 64;
                stampIcon.height = 54;
                break;
            case 4:
                stampIcon.spriteName = "jiezhiIconSelect";
                stampIcon.width = 54;
                stampIcon.height = 42;
                break;
            case 5:
                stampIcon.spriteName = "xieziIconSelect";
                stampIcon.width = 46;
                stampIcon.height = 52;
                break;
        }
        perLevelUpGrid.AutoSelect = true;
        // Rows are rebuilt before InitPos so the grid positions the new data.
        PreparePreLevelUpData();
        perLevelUpGrid.InitPos(false);
    }

    /// <summary>
    /// Closing the panel redraws the header, since stars may have changed while it was open.
    /// </summary>
    void OnClickLevelBack()
    {
        NGUITools.SetActive(levelUpGO, false);

        RefreshEquips1();
        SetYinJiJieMian1();
    }

    void OnClickOpenYinJiTips()
    {
        yinJiTipsObj.SetActive(true);
        SetMintMarkAttributeGrid1();
        RefreshEquips1();
        SetYinJiJieMian1();
    }

    void CloseYinJiTips()
    {
        yinJiTipsObj.SetActive(false);
    }

    /// <summary>
    /// One AttrRandPair per template with a non-zero attrvalue1 or attrvalue2, in the dictionary's
    /// enumeration order; when both are non-zero only the first pair is shown.
    /// </summary>
    void SetMintMarkAttributeGrid1()
    {
        List<UIItemData> dataProvider = new System.Collections.Generic.List<UIItemData>();
        dataProvider.Clear();

        foreach (CharacterStarEquip template in CharacterStarEquip.mTemplateList.Values)
        {
            if (template.attrvalue1 != 0 || template.attrvalue2 != 0)
            {
                AttrRandPair random = new AttrRandPair();
                random.nameId = template.nameid;
                random.id = template.id;
                if (template.attrvalue1 != 0)
                {
                    random.typeNum = template.attrtype1;
                    random.attribute = template.attrvalue1;
                }
                else if (template.attrvalue2 != 0)
                {
                    random.typeNum = template.attrtype2;
                    random.attribute = template.attrvalue2;
                }
                dataProvider.Add(random);
            }
        }

        mintMarkAttributeGrid.DataProvider = dataProvider;
    }

    /// <summary>
    /// Part data separate from equipGrid's list, used only for the header; isEquipedItem is true
    /// when every part has a non-zero star id.
    /// </summary>
    List<UIItemData> equips = new List<UIItemData>();
    bool isEquipedItem = true;
    /// <summary>
    /// Builds the same part data as RefreshEquips, then sorts by star id only if no part has star
    /// id 0; the first zero found stops the scan and leaves the list unsorted.
    /// </summary>
    void RefreshEquips1()
    {
        equips.Clear();

        for (uint i = 0; i < ItemDef.itemPartsSort.Length; i++)
        {
            EquipSlotData data = new EquipSlotData();
            data.partId = (uint)ItemDef.itemPartsSort[i];

            if (Hero.MyHero.GetItemStorage() != null)
            {
                Item equipedItem = Hero.MyHero.GetItemStorage().GetItem((uint)ItemDef.itemPartsSort[i]);
                if (equipedItem != null)
                {
                    data.equipedItem = equipedItem;
                }
            }

            if (Hero.MyHero.m_CharacterStar != null && Hero.MyHero.m_CharacterStar.pStarEquip[(int)ItemDef.itemPartsSort[i]] != null)
            {
                data.currentPercent = Hero.MyHero.m_CharacterStar.percent[(int)ItemDef.itemPartsSort[i]];
                data.currenetStar = Hero.MyHero.m_CharacterStar.pStarEquip[(int)ItemDef.itemPartsSort[i]];
                data.currentFighting = Hero.MyHero.m_CharacterStar.fighting[(int)ItemDef.itemPartsSort[i]];
                data.maxPercent = Hero.MyHero.m_CharacterStar.maxpercent[(int)ItemDef.itemPartsSort[i]];
                CharacterStarEquip.mTemplateList.TryGetValue(data.currenetStar.id + 1, out data.nextStarLevel);
            }

            equips.Add(data);
        }

        foreach (EquipSlotData data in equips)
        {
            if (data.currenetStar.id == 0)
            {
                isEquipedItem = false;
                break;
            }
            else
            {
                isEquipedItem = true;
            }
        }
        if (isEquipedItem)
        {
            // Sorted ascending, so equips[0] is the part with the lowest star.
            equips.Sort(SortEquips);
        }
    }

    /// <summary>
    /// Orders by star id ascending; a pair involving id 0 compares as equal.
    /// </summary>
    private int SortEquips(UIItemData m_a, UIItemData m_b)
    {
        EquipSlotData a = (EquipSlotData)m_a;
        EquipSlotData b = (EquipSlotData)m_b;

        if (a.currenetStar.id != 0 && b.currenetStar.id != 0)
        {
            if (a.currenetStar.id < b.currenetStar.id)
            {
                return -1;
            }
            else if (a.currenetStar.id > b.currenetStar.id)
            {
                return 1;
            }
            else if (a.currenetStar.id == b.currenetStar.id)
            {
                return 0;
            }
        }

        return 0;
    }

    /// <summary>
    /// When every part has a star, both header title and icon pairs show the lowest part's template
    /// name and colour; otherwise they show text 97100529, level-0 colour and 'yinji_1'.
    /// </summary>
    void SetYinJiJieMian1()
    {
        if (isEquipedItem)
        {
            if (equips != null)
            {
                EquipSlotData equipData = (EquipSlotData)equips[0];
                CharacterStarEquip template = null;
                if (CharacterStarEquip.mTemplateList.TryGetValue(equipData.currenetStar.id, out template))
                {
                    if (yinJiJieMianTitel != null)
                    {
                        yinJiJieMianTitel.color = DataManager.GetStarLevelColorByLevel(equipData.currenetStar.id);
                        yinJiJieMianTitel.text = DataManager.GetStringLangById(template.nameid);
                        // Ids are grouped in threes: 1-3 give 'yinji_1', 4-6 give 'yinji_2', 16-18
                        // give 'yinji_6'.
                        yinJiJieMianIcon.spriteName = "yinji_" + ((equipData.currenetStar.id - 1) / 3 + 1);

                        yinJiJieMianTitel1.color = DataManager.GetStarLevelColorByLevel(equipData.currenetStar.id);
                        yinJiJieMianTitel1.text = DataManager.GetStringLangById(template.nameid);
                        yinJiJieMianIcon1.spriteName = "yinji_" + ((equipData.currenetStar.id - 1) / 3 + 1);
                    }
                }
            }
        }
        else
        {            
            yinJiJieMianTitel.color = DataManager.GetStarLevelColorByLevel(0);
            yinJiJieMianTitel.text = DataManager.GetStringLangById(97100529);
            yinJiJieMianIcon.spriteName = "yinji_1";

            yinJiJieMianTitel1.color = DataManager.GetStarLevelColorByLevel(0);
            yinJiJieMianTitel1.text = DataManager.GetStringLangById(97100529);
            yinJiJieMianIcon1.spriteName = "yinji_1";
        }
    }
}
