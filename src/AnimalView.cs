/*
 * Builds a Unity UI form that lists the hero's MountStruct entries whose ItemPet template has
 * ismount 0. It has one tab for upgrading a selected entry's spells and one for washing them. A
 * reset runs IsResetPosition, which fills the list through ReadyPetData and restores the previous
 * selection. The selection goes through OnItemSelectChange, whose ShowMountInfo fills the header,
 * rebuilds the active tab's spell grids and shows a cached 3D model. Clicks send requests through
 * GameSession's m_SpellHandler, while server events and hero attribute changes call Dirty;
 * m_selectMount, currentForm and the saved grid indexes are the state all of these share, and
 * pending wash results are read from m_PetSpellWashMap by the selected entry's guid.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimalView : ZalleVik.TableForm {
    
    public GameObject havePet;
    public GameObject notHavePet;
    public ZalleVik.UIItemGrid gridMount;
    public UILabel petName;
    public UISprite petQuality;
	public GameObject lockObj;
	public GameObject unlockObj;
	public UITexture rewardModel;
	public GameObject restObj;
    public GameObject fightObj;
    public UIScrollView scrollView;
    /// <summary>
    /// Entry selected in gridMount; it is set only in OnItemSelectChange and read by the refresh
    /// and click handlers to get the guid and template id.
    /// </summary>
    private MountStruct m_selectMount;
    /// <summary>
    /// Spell slot selected in the upgrade grid; OnResetUp and OnClickUp take its id and nextId from
    /// here.
    /// </summary>
    private SpellAttr m_selectSpellAttr;



    #region 升阶功能
    /// <summary>
    /// Active tab: 0 shows upObj, any other value shows washObj, and ShowMountInfo builds the wash
    /// grids only for 1. It is set back to 0 on open, on close and after a delete event.
    /// </summary>
    [HideInInspector]
    public int currentForm = 0;

    public GameObject upObj;
	public ZalleVik.UIItemGrid needUpGrid;
	public UILabel spellNameUp;
	public UILabel spellStateUp;
	public UILabel spellDesUp;
	public UILabel spellLevelUp;
	public GameObject maxLevelObj;
	public GameObject notMaxLevelObj;
    #endregion


    #region 属性洗练
    public GameObject washObj;
    public GameObject gameTipsWash;
    public UILabel spellNameWash;
    public UILabel spellStateWash;
    public UILabel spellDesWash;
    public ZalleVik.UIItemGrid needWashGrid;
    public ZalleVik.UIItemGrid gridUp;
    public ZalleVik.UIItemGrid gridOldWash;
    public ZalleVik.UIItemGrid gridNewWash;
    /// <summary>
    /// Template of the selected spell, filled by OnResetUp; nextSpell holds its next-level
    /// template, or null at max level. Both are cleared on tab switches so a stale template is not
    /// reused by OnClickUp.
    /// </summary>
    private ItemPetSpell curSpell = null;
    private ItemPetSpell nextSpell = null;
    /// <summary>
    /// Saved row positions so that a rebuild reselects the same slot; ReadyPetData clamps
    /// gridMountIndex to the last row and ReadyUpData falls back to slot 0.
    /// </summary>
    public int gridUpIndex;
    public int gridMountIndex;
    public UIToggle[] toggles;
    public UILabel lblWashbtnTxt;
    public GameObject btnSave;
    public UIGrid uigrid;
    /// <summary>
    /// Template of the most recently requested model, read by LoadFinished to apply its height and
    /// scale once the asset is loaded.
    /// </summary>
    private ItemPet petPos;
    #endregion

    /// <summary>
    /// Model instances keyed by appearance id, so reselecting an entry with the same appearance
    /// reactivates its object instead of loading it again; OnClose destroys all of them.
    /// </summary>
    private Dictionary<uint, GameObject> rewardGo = new Dictionary<uint, GameObject>();
    /// <summary>
    /// Assigned on open and cleared on close, so it is non-null only while the form is open.
    /// </summary>
    public static AnimalView Instance = null;
    public override ZalleVik.FormType GetFormType()
    {
        return ZalleVik.FormType.FORM_TYPE_ANIMAL;
    }

    #region 常规方法
    void OnClickClose()
    {
        ZalleVik.Form.SafeClose(ZalleVik.FormType.FORM_TYPE_ANIMAL);
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void OnOpen()
    {
        // Each handler added here has a matching removal in OnClose.
        Hero.MyHero.onAttrDataChanged += MyOnAtrDataChanged;
        gridMount._OnSelect += OnItemSelectChange;

        this.gridUp._OnSelect += OnItemSelectChangeUp;
        this.gridOldWash._OnSelect += OnItemSelectChangeWash;
        this.gridNewWash._OnSelect += OnItemSelectChangeWash;
        Instance = this;
        // Opening always starts on the upgrade tab with the first row and first spell slot, and
        // the toggles are set to match.
        gridUpIndex = 0;
        gridMountIndex = 0;
        currentForm = 0;
        toggles[0].value = true;
        toggles[1].value = false;
        this.curSpell = null;
        this.nextSpell = null;

        if (scrollView != null)
        {
            scrollView.ResetPosition();
        }
        base.OnOpen();
    }

    private void MyOnAtrDataChanged(uint attrId)
    {
        // Only the pet and pet-spell attributes trigger a rebuild; every other attribute change is
        // ignored.
        if (attrId == (uint)PropertyDefine.VALUE_PET ||
            attrId == (uint)PropertyDefine.VALUE_PETSPELL ||
            attrId == (uint)PropertyDefine.VALUE_PETSPELLARR ||
            attrId == (uint)PropertyDefine.VALUE_PETSPELLLIST)
        {
            Dirty();
        }
    }

    private void myOnSelfAtrDataChanged(uint attrId)
    {
        // Returns early while hidden, because this handler stays subscribed from Awake until
        // OnDestroy rather than only while the form is open.
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }
        if (attrId == 16u || attrId == 17u || attrId == 18u)
        {
            Dirty(true);
        }
    }

    protected override void Awake() 
	{
        base.Awake();
        // Subscribed for the component's lifetime instead of per open, which is why it is removed
        // in OnDestroy and not in OnClose.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += myOnSelfAtrDataChanged;
        
	}

    public void OnDestroy()
    {
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= myOnSelfAtrDataChanged;
    }

    public void ReadyPetData(bool isReset = false)
    {
        // Entries whose id has no ItemPet template, or whose template has a nonzero ismount, are
        // left out of the list.
        List<ZalleVik.UIItemData> lst = new List<ZalleVik.UIItemData>();
        
        foreach (var Key_Value in Hero.MyHero.m_lstPetStruct)
        {
            MountStruct msn = (MountStruct)Key_Value.Value;
            ItemPet pet;
            if (ItemPet.mTemplateList.TryGetValue(msn.m_nMountId, out pet))
            {
                if (pet.ismount == 0)
                {
                    lst.Add(msn);
                }
            }
        }
        lst.Sort(SortPet);

        gridMount.DataProvider = lst;

        // With an empty list only notHavePet is shown and the selection handler is not called.
        if (lst.Count == 0)
        {
            havePet.SetActive(false);
            notHavePet.SetActive(true);
        }
        else
        {
            havePet.SetActive(true);
            notHavePet.SetActive(false);
            // The slots are indexed by the same position as lst, so ss[i] is the slot for lst[i].
            AnimalItemSlot[] ss = gridMount.GetComponentsInChildren<AnimalItemSlot>();
            if (ss != null)
            {
                int index = 0;
                // Restores the saved row; if entries were removed and the saved index is past the
                // end, the last row is used, e.g. a saved index of 6 with 4 entries selects row 3.
                if (gridMountIndex < lst.Count)
                {
                    gridMount.SelectItem = ss[gridMountIndex];
                    index = gridMountIndex;
                }
                else if (gridMountIndex >= lst.Count)
                {
                    index = lst.Count - 1;
                    gridMount.SelectItem = ss[lst.Count - 1];
                }

                if (gridMount.SelectItem != null)
                {
                    gridMount.SelectItemSlot(gridMount.SelectItem, true);
                    // Calls the selection handler directly, so the header and tab grids are
                    // rebuilt for the restored row.
                    this.OnItemSelectChange(gridMount.SelectItem);
                    if (isReset)
                    {
                        scrollView.ResetPosition();
                        // Scrolls so the selected row is in view: with five rows or fewer the list
                        // starts at the top, otherwise the drag amount is the row's fraction of
                        // the list, e.g. row 3 of 11 gives 3 / 10 = 0.3.
                        if (lst.Count <= 5)
                        {
                            scrollView.SetDragAmount(0, 0, false);
                        }
                        else
                        {
                            scrollView.SetDragAmount(0, (float)index / (float)(lst.Count - 1), false);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sorts by a combined score, highest first: 10000 when equipped, plus quality times 100, plus
    /// the template id modulo 100. For example, an equipped entry with quality 3 and id 1205 scores
    /// 10305, while an unequipped quality 5 entry with id 1299 scores 599, so the equipped entry
    /// comes first. Entries with the same equipped flag and quality are ordered by the last two
    /// decimal digits of the id, and equal scores return 0.
    /// </summary>
    public static int SortPet(ZalleVik.UIItemData d1, ZalleVik.UIItemData d2)
    {
        MountStruct m1 = (MountStruct)d1;
        MountStruct m2 = (MountStruct)d2;
        int v1 = 0;
        int v2 = 0;

        //是否装备
        if (m1.m_bEquipped == true)
        {
            v1 += 10000;
        }
        if (m2.m_bEquipped == true)
        {
            v2 += 10000;
        }
        //品质
        uint t1 = DataManager.GetItemQuality(m1.m_nMountId);
        uint t2 = DataManager.GetItemQuality(m2.m_nMountId);

        v1 += (int)t1 * 100;
        v2 += (int)t2 * 100;

        //id
        v1 += (int)m1.m_nMountId % 100;
        v2 += (int)m2.m_nMountId % 100;

        if (v1 > v2)
        {
            return -1;
        }
        else if (v1 < v2)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Builds the upgrade grid from the selected entry's spell ids; any id without an ItemPetSpell
    /// template is skipped and gets no slot.
    /// </summary>
    public void ReadyUpData ()
    {
        if (m_selectMount == null)
        {
            return;
        }

        List<ZalleVik.UIItemData> lst = new List<ZalleVik.UIItemData>();
        for (int i = 0; i < m_selectMount.m_nPetSpells.Length; i++)
        {
            SpellAttr attr = new SpellAttr();
            ItemPetSpell spell;
            if (ItemPetSpell.mTemplateList.TryGetValue(m_selectMount.m_nPetSpells[i], out spell))
            {
                attr.des = spell.des;
                attr.icon = spell.icon;
                attr.level = (int)spell.level;
                attr.id = spell.id;
                attr.nextId = spell.next_id;
                attr.name = DataManager.GetStringLangById(uint.Parse(spell.name));
                // The spell at position 0 of m_nPetSpells is flagged main, and OnResetUp shows a
                // different state label for it.
                attr.isMain = i == 0;
                lst.Add(attr);
            }
        }
        // Pads the grid to eight slots with empty SpellAttr entries, e.g. three spells get five
        // blanks; with eight or more spells nothing is added.
        int surp = 8 - lst.Count;
        for (int i = 0; i < surp; i++)
        {
            SpellAttr attr = new SpellAttr();
            lst.Add(attr);
        }
        this.gridUp.DataProvider = lst;

        AnimalInfoSlot[] slots = gridUp.GetComponentsInChildren<AnimalInfoSlot>();
        if (slots != null)
        {
            // Reselects the saved spell slot, or slot 0 when the saved index is beyond the slots
            // present.
            if (this.gridUpIndex < slots.Length)
            {
                this.gridUp.SelectItem = slots[this.gridUpIndex];
            }
            else if (slots.Length > 0)
            {
                this.gridUp.SelectItem = slots[0];
            }

            if (this.gridUp.SelectItem != null)
            {
                this.gridUp.SelectItemSlot(this.gridUp.SelectItem, true);
                this.OnItemSelectChangeUp(this.gridUp.SelectItem);
            }
        }

    }

    /// <summary>
    /// Fills the new-result wash grid from the pending wash string stored under the selected guid;
    /// with no pending result the grid gets eight empty slots.
    /// </summary>
    public void ReadyWashNewData ()
    {
        if (m_selectMount == null)
        {
            return;
        }
        List<ZalleVik.UIItemData> lst = new List<ZalleVik.UIItemData>();
        string strNewSpellGroup = null;
        if (GameSession.Instance.m_SpellHandler.m_PetSpellWashMap.TryGetValue (this.m_selectMount.m_nGuid, out strNewSpellGroup) == true)
        {
            // The string is split on '|' and the last piece is never parsed, so "101|102|" yields
            // the ids 101 and 102; empty pieces before it stay 0.
            string[] newArray = strNewSpellGroup.Split('|');
            if (newArray != null)
            {
                uint[] uiNewArray = new uint[newArray.Length - 1];
                for (int i = 0; i < newArray.Length - 1; i ++)
                {
                    if (string.IsNullOrEmpty(newArray [i]) == false)
                    {
                        uint.TryParse(newArray[i], out uiNewArray [i]);
                    }
                }
                for (int i = 0; i < uiNewArray.Length; i++)
                {
                    SpellAttr attr = new SpellAttr();
                    ItemPetSpell spell;
                    if (ItemPetSpell.mTemplateList.TryGetValue(uiNewArray[i], out spell))
                    {
                        attr.des = spell.des;
                        attr.icon = spell.icon;
                        attr.level = (int)spell.level;
                        attr.id = spell.id;
                        attr.nextId = spell.next_id;
                        attr.name = DataManager.GetStringLangById(uint.Parse(spell.name));
                        // As in ReadyUpData, the first position of the parsed result is flagged
                        // main.
                        attr.isMain = i == 0;
                        lst.Add(attr);
                    }
                }
                int surplus = 8 - lst.Count;
                for (int i = 0; i < surplus; i++)
                {
                    SpellAttr attr = new SpellAttr();
                    lst.Add(attr);
                }
            }
        } else
        {
            int surplus = 8 - lst.Count;
            for (int i = 0; i < surplus; i++)
            {
                SpellAttr attr = new SpellAttr();
                lst.Add(attr);
            }
        }
        
        
        this.gridNewWash.DataProvider = lst;
    }

    /// <summary>
    /// Puts the current spell list into gridOldWash so it can be shown beside the pending result in
    /// gridNewWash, and sets the wash cost grid.
    /// </summary>
    public void ReadyWashOldData ()
    {
        if (m_selectMount == null)
        {
            return;
        }

        List<ZalleVik.UIItemData> lst = new List<ZalleVik.UIItemData>();
        for (int i = 0; i < m_selectMount.m_nPetSpells.Length; i++)
        {
            SpellAttr attr = new SpellAttr();
            ItemPetSpell spell;
            if (ItemPetSpell.mTemplateList.TryGetValue(m_selectMount.m_nPetSpells[i], out spell))
            {
                attr.des = spell.des;
                attr.icon = spell.icon;
                attr.level = (int)spell.level;
                attr.id = spell.id;
                attr.nextId = spell.next_id;
                attr.name = DataManager.GetStringLangById(uint.Parse(spell.name));
                attr.isMain = i == 0;
                lst.Add(attr);
            }
        }
        int surplus = 8 - lst.Count;
        for (int i = 0; i < surplus; i++)
        {
            SpellAttr attr = new SpellAttr();
            lst.Add(attr);
        }
        this.gridOldWash.DataProvider = lst;

        List<ZalleVik.UIItemData> lstCost = new List<ZalleVik.UIItemData>();
        // The wash cost shown is a fixed 100 bind gold, the same amount the OK callback in
        // OnClickWash checks before sending.
        UIGameItemData curGameMoneyData = new UIGameItemData();
        curGameMoneyData.currencyType = CurrencyType.eBindGold;
        curGameMoneyData.number = 100u;
        curGameMoneyData.bConsume = true;
        lstCost.Add(curGameMoneyData);
        this.needWashGrid.DataProvider = lstCost;
    }

    protected override void OnReset()
    {
        base.OnReset();
        // Ordinary rebuilds go through IsResetPosition without moving the scroll view; only the
        // delete event passes true.
        IsResetPosition(false);
    }

    /// <summary>
    /// Refreshes currency, rebuilds the list, which reselects a row and builds the active tab's
    /// grids, and then shows the panel for currentForm.
    /// </summary>
    public void IsResetPosition(bool isReset = false)
    {
        RefreshCurrencyNum();
        ReadyPetData(isReset);
        if (currentForm == 0)
        {
            upObj.SetActive(true);
            washObj.SetActive(false);
        }
        else
        {
            upObj.SetActive(false);
            washObj.SetActive(true);
            // The Save button and wash label only appear on the wash tab, so ShowBtn runs only
            // here.
            ShowBtn();
        }
    }

    private void ShowBtn ()
    {
        if (m_selectMount != null)
        {
            string spellList;
            // A pending result for this guid means a wash came back unsaved, so the button text
            // changes and Save is shown.
            if (GameSession.Instance.m_SpellHandler.m_PetSpellWashMap.TryGetValue(this.m_selectMount.m_nGuid, out spellList))
            {
                this.lblWashbtnTxt.text = DataManager.GetStringLangById(520000711);
                btnSave.SetActive(true);
            } else
            {
                this.lblWashbtnTxt.text = DataManager.GetStringLangById(520000575);
                btnSave.SetActive(false);
            }
            // Deactivating and reactivating the grid before Reposition lays the buttons out again
            // after btnSave's visibility has changed.
            this.uigrid.gameObject.SetActive(false);
            this.uigrid.gameObject.SetActive(true);
            this.uigrid.Reposition();
        } else
        {
            this.uigrid.gameObject.SetActive(false); 
        }
    }

    #region 选中
    private void OnItemSelectChange(ZalleVik.UIItemSlot selectItem)
    {
        if (selectItem == null)
        {
            m_selectMount = null;
        }
        else
        {
            // Saves the row so the next rebuild through ReadyPetData can reselect it.
            gridMountIndex = selectItem.nIndex;
            m_selectMount = selectItem.GetItemData<MountStruct>();
            ShowMountInfo();
            ShowBtn();
        }
    }
    #endregion

    #region 升阶选中
    private void OnItemSelectChangeUp(ZalleVik.UIItemSlot selectItem)
    {
        if (selectItem == null)
        {
            m_selectSpellAttr = null;
        }
        else
        {
            // Changing the spell slot only refreshes the upgrade details through OnResetUp.
            m_selectSpellAttr = selectItem.GetItemData<SpellAttr>();
            ShowMountInfoUp();
        }
    }

    public void ShowMountInfoUp()
    {
        OnResetUp();
    }

    #endregion

    #region 属性洗练选中
    private void OnItemSelectChangeWash(ZalleVik.UIItemSlot selectItem)
    {
        if (selectItem != null)
        {
            ShowMountInfoWash();
        }
    }

    public void ShowMountInfoWash()
    {

    }
        
    #endregion

    /// <summary>
    /// Fills the header for m_selectMount, rebuilds the grids of the active tab and swaps the
    /// displayed model; it does nothing without a selection.
    /// </summary>
    public void ShowMountInfo()
    {
        if (m_selectMount == null)
        {
            return;
        }

        petName.text = string.Format("{0}", DataManager.GetItemName(m_selectMount.m_nMountId));
        string fix = string.Empty;
        // Quality 2 to 5 each pick a sprite suffix, e.g. quality 4 gives "score_b"; any other
        // quality gives "score_" with no suffix.
        switch (DataManager.GetItemQuality(m_selectMount.m_nMountId))
        {
            case 2:
                fix = "d";
                break;
            case 3:
                fix = "c";
                break;
            case 4:
                fix = "b";
                break;
            case 5:
                fix = "a";
                break;

            default:
                fix = string.Empty;
                break;
        }
        petQuality.spriteName = "score_" + fix;

		// m_nLock 1 shows lockObj; any other value shows unlockObj.
		if (m_selectMount.m_nLock == 1)
		{
			lockObj.SetActive(true);
			unlockObj.SetActive(false);
		}
		else
		{
			lockObj.SetActive(false);
			unlockObj.SetActive(true);
		}

        if (currentForm == 0)
        {
            ReadyUpData();
        }
        else if (currentForm == 1)
        {
            ReadyWashOldData();
            ReadyWashNewData();
        }
		// Every cached model is hidden first, so only the selected entry's model is visible after
		// DrawRewardModel.
		foreach (var kvp in rewardGo)
		{
			if (kvp.Value.activeSelf)
			{
				kvp.Value.SetActive(false);
			}
		}
		DrawRewardModel(m_selectMount.m_nMountId);
    }

	/// <summary>
	/// Resolves the pet template to its item prototype and then to an appearance asset path. On a
	/// cache hit it reactivates the stored object, resets the model's rotation and rebinds the drag
	/// target, then returns. Otherwise it starts a load through FormManager.DrawModel and caches
	/// the returned object right away, before LoadFinished runs.
	/// </summary>
	private void DrawRewardModel(uint rewardModelId)
	{
		if (rewardModelId <= 0)
		{
			return;
		}

		GameObject go = null;
		// Stays hidden until a cached model is reactivated below or LoadFinished shows it.
		rewardModel.gameObject.SetActive(false);
        ItemPet pet = null;
        ItemPet.mTemplateList.TryGetValue( rewardModelId, out pet );
        // Saved for LoadFinished, which applies this template's height and scale.
        petPos = pet;
        if (pet != null)
        {
            uint itemId = pet.itemid;
            ItemPrototype model;
            if (ItemPrototype.mTemplateList.TryGetValue(itemId, out model))
            {
                string strPath = DataManager.GetAssetPathById(model.appearance);
                if (rewardGo.TryGetValue(model.appearance, out go) == true)
                {
                    go.SetActive(true);
                    this.rewardModel.gameObject.SetActive(true);
                    // The model is expected under the first child's first child; its rotation is
                    // reset so a reselected model starts facing the default direction.
                    Transform NpcModel = go.transform.GetChild(0);
                    if (NpcModel != null && NpcModel.GetChildCount() > 0)
                    {
                        NpcModel.GetChild(0).localEulerAngles = new Vector3(0, 0, 0);
                        rewardModel.gameObject.GetComponent<PanelWithMouse>().target = NpcModel.GetChild(0);
                    }
                    return;
                }
                
                go = ZalleVik.FormManager.DrawModel(this, rewardModel, strPath, LoadFinished, -1);
                // The earlier lookup returns for a cached appearance, so this Add never sees a
                // duplicate key.
                go.transform.localPosition = new Vector3(12343.0f, 2321.0f, 0);
                rewardGo.Add(model.appearance, go);

            }
        }
        

    }
    /// <summary>
    /// Runs when the model asset has loaded: it shows the texture, adds PanelWithMouse if missing,
    /// sets the y position to petHeight and a uniform scale from petPos, and makes the model the
    /// drag target.
    /// </summary>
    private void LoadFinished(UnityEngine.Object obj, LoadFinishedProcessor _params)
	{
		
		GameObject go = (GameObject)obj;
		if (null != go)
		{
			if (null != rewardModel && null != rewardModel.gameObject)
			{
                rewardModel.gameObject.SetActive(true);
			}
			if (null == rewardModel.gameObject.GetComponent<PanelWithMouse>())
			{
                rewardModel.gameObject.AddComponent<PanelWithMouse>();
			}
            if (petPos != null)
            {
                go.transform.localPosition = new Vector3(go.transform.localPosition.x, petPos.petHeight, go.transform.localPosition.z);
                go.transform.localScale = new Vector3(petPos.petScale, petPos.petScale, petPos.petScale);
            }
            rewardModel.gameObject.GetComponent<PanelWithMouse>().target = go.transform;
		}
		
	}

    /// <summary>
    /// Resets the selection state so the next open starts fresh, removes the handlers added in
    /// OnOpen and destroys all cached models. It also clears every pending wash result, not only
    /// the selected entry's.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        Instance = null;
        gridUpIndex = 0;
        gridMountIndex = 0;
        currentForm = 0;
        curSpell = null;
        nextSpell = null;
        Hero.MyHero.onAttrDataChanged -= MyOnAtrDataChanged;
        gridMount._OnSelect -= OnItemSelectChange;

        this.gridUp._OnSelect -= OnItemSelectChangeUp;
        this.gridOldWash._OnSelect -= OnItemSelectChangeWash;
        this.gridNewWash._OnSelect -= OnItemSelectChangeWash;
        if (m_selectMount != null)
        {
            m_selectMount = null;
        }
    	//释放相关模型的内存
		foreach (var kvp in rewardGo)
		{
			if (null != kvp.Value)
			{
				Destroy(kvp.Value);
			}
		}
		rewardGo.Clear();
        GameSession.Instance.m_SpellHandler.m_PetSpellWashMap.Clear();

    }
    #endregion
    #region 事件
    /// <summary>
    /// Most server events just mark the form dirty; the wash event is filtered by UID and the
    /// delete event resets the tab and scroll.
    /// </summary>
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        switch (args.Type)
        {
            case MPETypes.ITEMSTORAGE_UPGRADE: { Dirty(true); } break;
            case MPETypes.MOUNT_LIST_UPDATE: { Dirty(true); } break;
            case MPETypes.MOUNT_SPELL_WASH: 
                { 
                    // Only a wash event with UID 0 rebuilds the form; any other UID is ignored.
                    if (args.UID == 0L) 
                    {
                        Dirty(true);
                    }
                } 
                break;
            case MPETypes.MOUNT_LIST_DELETE:
                { 
                    // After a delete the selected row may be gone, so the form returns to the
                    // upgrade tab and rebuilds with the scroll reset, and ReadyPetData clamps the
                    // saved row.
                    this.gridUpIndex = 0;
                    currentForm = 0;
                    toggles[0].value = true;
                    toggles[1].value = false;
                    this.IsResetPosition(true);
                } 
                break;
            case MPETypes.MOUNT_SPELL_WASH_SAVE: { Dirty(true); } break;
            default: { } break;

        }
    }

    void OnClickLock()
    {
        // Without a selection only a message is shown and nothing is sent.
        if (m_selectMount == null)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000079));
            return;
        }

        // This button passes false and OnClickUnlock passes true; the hint appears right after
        // sending, without waiting for a reply.
        GameSession.Instance.m_SpellHandler.SendMountLock(m_selectMount.m_nGuid, false);

        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000682));
    }

    void OnClickUnlock()
    {
        if (m_selectMount == null)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000079));
            return;
        }

        GameSession.Instance.m_SpellHandler.SendMountLock(m_selectMount.m_nGuid, true);

        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000681));
    }

    void OnClickDelete()
    {
        // Equipped or locked entries are refused before any confirmation is shown.
        if (m_selectMount.m_bEquipped == true || m_selectMount.m_nLock == 1)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000684));
            return;
        }
        // Turns the literal "/n" in the localized text into a real line break for the message box.
        string text = DataManager.GetStringLangById (520000683).Replace ("/n", " \n");
        
        MessageManager.Instance.PopMsgBox(text,
                                         DataManager.GetCommandName(CommandName.eOK),
                                         new Response(ConfirmSellMsg),
                                         DataManager.GetCommandName(CommandName.eCancel),
                                         null);
    }

    // 执行删除操作
    private void ConfirmSellMsg(MessageBox messageBox)
    {
        //删除
        GameSession.Instance.m_SpellHandler.SendMountDel(m_selectMount.m_nGuid);
    }
    /// <summary>
    /// 点击出击
    /// </summary>
    void OnClickFight()
    {
        // Sends the equip request with 0 as the second argument; the form itself changes nothing
        // until a rebuild.
        GameSession.Instance.m_SpellHandler.SendMountEquip(m_selectMount.m_nGuid, 0);
    }
    /// <summary>
    /// 点击休息
    /// </summary>
    void OnClickRest()
    {
        GameSession.Instance.m_SpellHandler.SendMountUnload(m_selectMount.m_nGuid);
    }

    /// <summary>
    /// Sends the stored wash string unchanged and removes it locally at once, so the next ShowBtn
    /// hides Save for this guid.
    /// </summary>
    void OnClickSave()
    {
        string strNewSpellGroup = null;
        if (GameSession.Instance.m_SpellHandler.m_PetSpellWashMap.TryGetValue(this.m_selectMount.m_nGuid, out strNewSpellGroup) == true)
        {
            GameSession.Instance.m_SpellHandler.SendMountSaveSpellWash(this.m_selectMount.m_nGuid, strNewSpellGroup);
            GameSession.Instance.m_SpellHandler.m_PetSpellWashMap.Remove(this.m_selectMount.m_nGuid);
        }
    }

    /// <summary>
    /// Acts only on an actual tab change; the cached spell templates and the spell slot index are
    /// reset before Dirty(true) rebuilds the form.
    /// </summary>
    void OnClickUpTog ()
    {
        if (currentForm != 0)
        {
            currentForm = 0;
            gridUpIndex = 0;
            this.curSpell = null;
            this.nextSpell = null;
            Dirty(true);
            toggles[0].value = true;
            toggles[1].value = false;
        }
    }

    void OnClickWashTog()
    {
        if (currentForm != 1)
        {
            currentForm = 1;
            this.curSpell = null;
            this.nextSpell = null;
            // The wash tip panel is closed whenever the wash tab is entered.
            this.gameTipsWash.SetActive(false);
            Dirty(true);
            toggles[0].value = false;
            toggles[1].value = true;
        }
    }

    /// <summary>
    /// Checks, in order, that a next level exists, that enough items are held and that enough
    /// currency is held; the first failure shows its message and returns without sending.
    /// </summary>
    void OnClickUp ()
    {
        if (this.m_selectMount == null)
        {
            return;
        }
        // A nextId with no template means the spell is already at its last level.
        ItemPetSpell.mTemplateList.TryGetValue(this.m_selectSpellAttr.nextId, out this.nextSpell);
        if (this.nextSpell == null)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000820));
            return;
        }
        else
        {
            uint count = Hero.MyHero.GetItemStorage().GetItemCount(this.nextSpell.itemid);
            // For example, if itemcount is 5 and only 3 are held, the message is shown and nothing
            // is sent.
            if (count < this.nextSpell.itemcount)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100328));
                return;
            }

            if (this.nextSpell.moneytype != 0)
            {
                // Maps the money type to a balance: silver reads GetMoney(1), gold 2 and bind gold
                // 3; arena currency and demon score pass the enum value itself, and with no gang
                // the contribution is 0. A type not listed here leaves the balance at 0, so any
                // positive moneycount fails the check below.
                CurrencyType museType = (CurrencyType)this.nextSpell.moneytype;
                int currentCurrency = 0;
                if (museType == CurrencyType.eSilver)
                {
                    currentCurrency = (int)Hero.MyHero.GetMoney(1);
                }
                else if (museType == CurrencyType.eBindGold)
                {
                    currentCurrency = (int)Hero.MyHero.GetMoney(3);
                }
                else if (museType == CurrencyType.eGold)
                {
                    currentCurrency = (int)Hero.MyHero.GetMoney(2);
                }
                else if (museType == CurrencyType.eGangContribute)
                {
                    if (Hero.MyHero.m_gang == null)
                    {
                        currentCurrency = 0;
                    }
                    else
                    {
                        currentCurrency = (int)Hero.MyHero.m_gang.GetGangContribute();
                    }
                }
                else if (museType == CurrencyType.eMasterShiSheng)
                {
                    currentCurrency = (int)GameSession.Instance.m_masterHandler.m_selfInfo.shishengSore;
                }
                else if (museType == CurrencyType.eArenaCurrency)
                {
                    currentCurrency = (int)Hero.MyHero.GetMoney((uint)museType);
                }
                else if (museType == CurrencyType.eDemonScore)
                {
                    currentCurrency = (int)Hero.MyHero.GetMoney((uint)museType);
                }

                uint needNum = this.nextSpell.moneycount;
                if (currentCurrency < needNum)
                {
                    // 银币不足
                    if (museType == CurrencyType.eSilver)
                    {
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001547));
                    }
                    else if (museType == CurrencyType.eGold)
                    {
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001273));
                    }
                    // 绑定元宝不足
                    else if (museType == CurrencyType.eBindGold)
                    {
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001278));
                    }
                    // 帮贡不足
                    else if (museType == CurrencyType.eGangContribute)
                    {
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001274));
                    }
                    // 师徒声望不足
                    else if (museType == CurrencyType.eMasterShiSheng)
                    {
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001275));
                    }
                    //竞技币不足
                    else if (museType == CurrencyType.eArenaCurrency)
                    {
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001276));
                    }
                    // 恶魔积分
                    else if (museType == CurrencyType.eDemonScore)
                    {
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001550));
                    }

                    return;
                }

            }
        }
        
        // curSpell is normally set by OnResetUp; otherwise it is looked up from the selected
        // slot's id. The request carries the current spell's id, not the next one's.
        if (this.curSpell == null)
        {
            if (ItemPetSpell.mTemplateList.TryGetValue(this.m_selectSpellAttr.id, out this.curSpell) == false)
            {
                return;
            }
        }
        GameSession.Instance.m_SpellHandler.SendMountSpellUpgrade(m_selectMount.m_nGuid, this.curSpell.id);
    }

    /// <summary>
    /// Fills the upgrade detail labels and the cost grid for the selected spell, and sets curSpell
    /// and nextSpell for OnClickUp.
    /// </summary>
    private void OnResetUp ()
    {
        
        if (this.m_selectSpellAttr == null)
        {
            return;
        }
        if (ItemPetSpell.mTemplateList.TryGetValue(this.m_selectSpellAttr.id, out this.curSpell) == false)
        {
            return;
        }
        this.spellNameUp.text = DataManager.GetStringLangById(uint.Parse(this.curSpell.name));
        this.spellStateUp.text = string.Empty;
        // Main and non-main spells get different state labels, decided by the isMain flag set when
        // the grid was built.
        if (this.m_selectSpellAttr.isMain == true)
        {
            this.spellStateUp.text = DataManager.GetStringLangById(98350002);
        } else
        {
            this.spellStateUp.text = DataManager.GetStringLangById(98350003);
        }

        uint descID = 0;
        // des is parsed as a numeric string id; if parsing fails, the previous description text
        // stays.
        if (uint.TryParse(curSpell.des, out descID))
        {
            this.spellDesUp.text = DataManager.GetStringLangById(descID);
        }

        this.spellLevelUp.text = string.Format(DataManager.GetStringLangById(98335125), this.curSpell.level);
        this.nextSpell = null;
        // No template for next_id means max level: maxLevelObj is shown and the cost grid is not
        // refilled.
        if (ItemPetSpell.mTemplateList.TryGetValue (this.curSpell.next_id, out this.nextSpell) == false)
        {
            this.maxLevelObj.SetActive(true);
            this.notMaxLevelObj.SetActive(false);
        } else
        {
            this.maxLevelObj.SetActive(false);
            this.notMaxLevelObj.SetActive(true);
         
            List<ZalleVik.UIItemData> lst = new List<ZalleVik.UIItemData>();
            // The cost list holds the next level's item and, when moneytype is nonzero, its
            // currency; a null item entry is left out.
            UIGameItemData curGameItemData = Item.CreateGameItemData(this.nextSpell.itemid, this.nextSpell.itemcount);
            if (curGameItemData != null)
            {
                curGameItemData.bConsume = true;
                lst.Add(curGameItemData);
            }
            if (this.nextSpell.moneytype != 0)
            {
                UIGameItemData curGameMoneyData = new UIGameItemData();
                curGameMoneyData.currencyType = (CurrencyType)this.nextSpell.moneytype;
                curGameMoneyData.number = (uint)this.nextSpell.moneycount;
                curGameMoneyData.bConsume = true;
                lst.Add(curGameMoneyData);
            }
            this.needUpGrid.DataProvider = lst;
        }

    }

    /// <summary>
    /// Builds the wash cost from the ItemWashConsume template with key 6, with one item entry and
    /// one currency entry; if that key is absent, needWashGrid is left as it was.
    /// </summary>
    void OnResetWash ()
    {
        this.gameTipsWash.SetActive (false);
        ItemWashConsume washConsume = null;
        if (ItemWashConsume.mTemplateList.TryGetValue(6, out washConsume))
        {
            List<ZalleVik.UIItemData> lst = new List<ZalleVik.UIItemData>();
            UIGameItemData curGameItemData = Item.CreateGameItemData(washConsume.costitemid, washConsume.costitemcount);
            lst.Add(curGameItemData);
            UIGameItemData curGameMoneyData = new UIGameItemData();
            curGameMoneyData.currencyType = (CurrencyType)washConsume.costmoneytype;
            curGameMoneyData.number = (uint)washConsume.costmoneycount;
            curGameMoneyData.bConsume = true;
            lst.Add(curGameMoneyData);
            this.needWashGrid.DataProvider = lst;
        }    
    }

    /// <summary>
    /// Fills the wash tip labels for a spell id and leaves them unchanged when the id has no
    /// template; isMain picks the same state labels OnResetUp uses.
    /// </summary>
    public void SetWashTip (uint id, bool isMain)
    {
        ItemPetSpell spell = null;
        if (ItemPetSpell.mTemplateList.TryGetValue (id, out spell) == false)
        {
            return;
        }

        this.spellNameWash.text = DataManager.GetStringLangById(uint.Parse(spell.name));
        this.spellStateWash.text = string.Empty;
        if (isMain == true)
        {
            this.spellStateWash.text = DataManager.GetStringLangById(98350002);
        }
        else
        {
            this.spellStateWash.text = DataManager.GetStringLangById(98350003);
        }

        uint descID = 0;
        // As in OnResetUp, a non-numeric des leaves the previous description text in place.
        if (uint.TryParse(spell.des, out descID))
        {
            this.spellDesWash.text = DataManager.GetStringLangById(descID);
        }

    }

    void OnClickCloseTip ()
    {
        this.gameTipsWash.SetActive (false);
    }

    /// <summary>
    /// Asks for confirmation first. The OK callback checks bind gold through GetMoney(3) against
    /// the 100 shown by ReadyWashOldData, read at the moment OK is pressed, and only then sends the
    /// wash request. Cancel does nothing, and ReadyWashNewData reads any pending result from
    /// m_PetSpellWashMap.
    /// </summary>
    void OnClickWash()
    {
        if (this.m_selectMount == null)
        {
            return;
        }

        MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById (97000027),
                                          DataManager.GetCommandName(CommandName.eOK), 
                                          new Response(delegate(MessageBox box)
         {
             int curBindGold = Hero.MyHero.GetMoney(3);
             if (curBindGold < 100)
             {
                 // 绑定元宝不足
                 HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001278));
                 return;
             }
             GameSession.Instance.m_SpellHandler.SendMountSpellWash(m_selectMount.m_nGuid);

         }),
                                          DataManager.GetCommandName(CommandName.eCancel), 
                                          new Response(delegate(MessageBox box)
        {
        }) 
        );
    }
    
    #endregion
}
