/*
 * Runs a mount panel that lists the hero's owned mounts alongside placeholders for every mount
 * template they do not own, sorted and shown in gridMount, and shows details for the selected
 * entry. Selecting a slot calls OnItemSelectChange, which stores m_selectMount, redraws the 3D
 * model and calls ShowMountInfo; that method fills the attribute grids, stars and cost grid, and
 * rebinds btn1/btn2 to the hatch, talent-upgrade or equip handlers. Those handlers send requests
 * through GameSession's spell handler, and the results come back as events in OnMPEventHandler,
 * which calls Dirty, reselects by mount id and plays effects. OnOpen must subscribe to selection
 * before ReadyData so the first auto-selection reaches the handler. m_selectMount, autoBuy and the
 * static m_TargetSelectId are shared across all of these paths.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using ZalleVik;

/// <summary>
/// Awake publishes the instance through the static minstance.
/// </summary>
public class MountInfo : TableForm
{
    public GameObject      gbStar;
    public UIItemGrid      gridInfo;
    public UIItemGrid      gridMount;
    public UIItemGrid      gridNeed;
    public GameObject      gbFight;
    public UILabel         lblMountEqupName;
    public UILabel         lblMountName;
    public UILabel         lblMountdes;
    public UILabel         lblStarInfo;
    public GameObject      gbMountAttri;
    public UIItemGrid      gridMountAllInfo;
    public GameObject      gbShowAllAttrAddValue;
    public GameObject      gbSfxUpstar;
    public GameObject      gbSfxUpstar1;
    public UIButton        btn1;
    public UIButton        btn2;
    public GameObject      gbRPanel;
    public GameObject      gbDir;
     /// <summary>
     /// The mount whose details are on screen; null until a slot is selected and cleared on close.
     /// </summary>
     MountStruct             m_selectMount = null;
    /// <summary>
    /// Visible position of the right-hand panel; OnClose and OnClickCloseMout tween back to it.
    /// </summary>
    private Vector3 m_oldPos = new Vector3(-221,48,0);
    /// <summary>
    /// Slid-out position; its x of 183 is the only one of the two above the 180 threshold
    /// OnClickCloseMout tests, which is how that method tells the states apart.
    /// </summary>
    private Vector3 m_HidPos = new Vector3(183,43, 0);
    public UIScrollArrow    sa;
    /// <summary>
    /// One array of star effect objects per talent step, filled from stars1..stars4 in Awake, so
    /// index 0..3 matches talent minus one.
    /// </summary>
    public List<GameObject[]> stars = new List<GameObject[]>();

    public static MountInfo minstance;
	/// <summary>
	/// Sets minstance before base.Awake, hides the all-attributes popup, builds the stars list that
	/// ResetSfx(int) indexes, and points the model back at this form.
	/// </summary>
	protected override void Awake()
	{
        minstance = this;
		base.Awake();
        gbMountAttri.SetActive(false);
        stars.Add(stars1);
        stars.Add(stars2);
        stars.Add(stars3);
        stars.Add(stars4);
        m_model.baseForm = this;
	}

	public void OnDestroy ()
	{
	}

	protected override void OnOpen()
	{

        gbSfxUpstar.SetActive(false);
		gridMount.AutoSelect = true;
        gridMount._OnSelect += OnItemSelectChange;
        // Camera yaw follows the hero's facing: with a hero yaw of 90 the camera y angle becomes
        // 268.
        CameraController.Instance.EularAngle = new Vector3(38.0f, 178.0f + Hero.MyHero.Controller.transform.eulerAngles.y, -6.7f);
        CameraController.Instance.SetCamSale(1.5f);
        
      
		base.OnOpen();
        // -1 hides every star effect group without lighting any.
        ResetSfx(-1);
        sa.value = 0;
        ReadyData();
        // Search panel and auto-buy checkbox start hidden, and autoBuy is cleared to match, so
        // each opening starts without auto-buy.
        searchObj.SetActive(false);
        gouXuanObj.SetActive(false);
        autoBuy = 0;
	}

    /// <summary>
    /// Hides every star effect, then lights only the group at index; -1 returns after hiding. Any
    /// other index must be within 0..stars.Count-1. ShowMountInfo passes talent-1, so a talent of 2
    /// lights stars[1].
    /// </summary>
    public void ResetSfx(int index)
    {
        for (int i = 0; i < stars.Count; i++)
        {
            for (int j = 0; j < stars[i].Length; j++)
            {
                stars[i][j].SetActive(false);
            }
        }
        if (index == -1)
        {
            return;
        }
        for (int i = 0; i < stars[index].Length; i++)
        {
            stars[index][i].SetActive(true);
        }       
      
    
    }

    /// <summary>
    /// The selection cast to MountItemSlot; null when nothing is selected.
    /// </summary>
    MountItemSlot mselectMountItemSlot;
	/// <summary>
	/// Grid selection callback: null clears both selection fields; otherwise it stores the slot and
	/// its MountStruct, refreshes the details, rebuilds the model and decides whether the auto-buy
	/// checkbox background is shown.
	/// </summary>
	void OnItemSelectChange(UIItemSlot selectItem)
	{
        if (selectItem == null)
        {
            m_selectMount = null;
            mselectMountItemSlot = null;
        }
        else
        {
            mselectMountItemSlot = selectItem as MountItemSlot;
            m_selectMount = selectItem.GetItemData<MountStruct>();
            ShowMountInfo();
            // Closing before opening resets the model view so the previous mount is not left
            // drawn; if no ItemPet template matches, no mount model is drawn.
            m_model.Close();
            m_model.Open();
            ItemPet ip;
            if(ItemPet.mTemplateList.TryGetValue(mselectMountItemSlot.mount.m_nMountId, out ip))
                m_model.DrawPlayerModel(ip.mountresId);
            ItemPrototype item;
            if (ItemPrototype.mTemplateList.TryGetValue(mselectMountItemSlot.mount.m_eggId, out item))
            {
                // The egg item's description holds '|'-separated ItemGuide ids; each part goes
                // through uint.Parse, which throws on a non-numeric part.
                string[] strs = item.getDesc.Split('|');
                foreach (var str in strs)
                {
                    ItemGuide ig;
                    if (ItemGuide.mTemplateList.TryGetValue(uint.Parse(str), out ig))
                    {
                        // The first guide whose openform equals this literal shows the checkbox
                        // background and stops the loop; autoBuy turns on only if the checkbox is
                        // already ticked. For parts "10|20" where guide 10 does not match and
                        // guide 20 does, 10 hides the background and clears autoBuy, then 20 shows
                        // it again. Parts with no guide entry change nothing.
                        if (ig.openform == "ShopGemView|NormalShop_4")
                        {
                            gouXuanBgObj.SetActive(true);
                            if(gouXuanObj.activeSelf)
                            autoBuy = 1;
                            break;
                        }
                        else
                        {
                            gouXuanBgObj.SetActive(false);
                            autoBuy = 0;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Toggles the checkbox and keeps autoBuy in step: ticked means 1, unticked means 0.
    /// </summary>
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
    /// Hides the unlock effect on each mount slot under gridMount; children without a MountItemSlot
    /// are skipped.
    /// </summary>
    void ResetSfx()
    {
        for (int i = 0; i < gridMount.transform.childCount; i++)
        {
            MountItemSlot mis = gridMount.transform.GetChild(i).GetComponent<MountItemSlot>();
            if (mis != null)
            {
                mis.sfx_UnLock.SetActive(false);
            }
        }
    }

	/// <summary>
	/// Restores the panel position and arrow, resets the hero's mount display, and clears slot
	/// effects before the base close.
	/// </summary>
	protected override void OnClose()
	{
        gbRPanel.transform.localPosition = m_oldPos;
        gbDir.transform.localEulerAngles = new Vector3(0, 0, 0);
        Hero.MyHero.Controller.ResetSpecificMount(0);
        ResetSfx();
		
		base.OnClose();
        // Unsubscribes so a later OnOpen does not add the handler twice.
        gridMount._OnSelect -= OnItemSelectChange;
        if (m_selectMount != null)
        {
            m_selectMount = null; 
        }
        gbSfxUpstar.SetActive(false);
        // Cancels pending delayed calls so they do not run against a closed form.
        CancelInvoke("DelayShowAttr");
        CancelInvoke("ShowAttrCloseBtn");
        SpellForm.Instance.Dirty();
        m_model.Close();
	}

    /// <summary>
    /// Egg id that other code can set before the form refreshes; the first slot whose m_eggId
    /// matches is selected and the id is reset to 0, so it applies once.
    /// </summary>
    [HideInInspector]
    public static uint m_TargetSelectId = 0;

    /// <summary>
    /// In-place refresh used by OnReset: keeps the current DataProvider list, replaces the entry
    /// for each owned mount by mount id or appends it, and leaves unowned placeholders alone. It
    /// then recomputes isRed, sorts, updates fight labels and restores a selection with the same
    /// rules as ReadyData.
    /// </summary>
    void ReadyResetData()
    {
        List<UIItemData> petMountList = gridMount.DataProvider;
        if (petMountList == null)
            petMountList = new List<UIItemData>();
       
        //激活
        foreach (var mount in Hero.MyHero.m_lstMountStruct.Values)
        {
            ((MountStruct)mount).bHave = true;
            ItemPet ip;
            if (ItemPet.mTemplateList.TryGetValue(((MountStruct)mount).m_nMountId, out ip) && ip.ismount > 0)
            {
                ((MountStruct)mount).m_eggId = ip.itemeggId;
                bool needAdd = true;
                // Linear match on m_nMountId, so a newly hatched mount replaces its bHave=false
                // placeholder rather than appearing twice.
                for (int i = 0; i < petMountList.Count; i++)
                {
                    if (((MountStruct)petMountList[i]).m_nMountId == ((MountStruct)mount).m_nMountId)
                    {
                        petMountList[i] = mount;
                        needAdd = false;
                        break;
                    }
                }
                if(needAdd)
                {
                    petMountList.Add(((MountStruct)mount));
                }
                
            }
        }

        //光灵可激活状态

        for (int i = 0; i < petMountList.Count; i++)
        {
            ItemPetTalent Pe1;
            Pe1 = ItemPetTalent.GetPetTalent(((MountStruct)petMountList[i]).m_nMountId, ((MountStruct)petMountList[i]).m_nTalent);
            if (Pe1 != null)
            {
                if (((MountStruct)petMountList[i]).bHave)
                {
                    if (Hero.MyHero.GetItemStorage().GetItemCount(Pe1.consumeItemId1) >= Pe1.consumeItemCount1 && ((MountStruct)petMountList[i]).m_nTalent<4)
                        ((MountStruct)petMountList[i]).isRed = true;
                    else
                        ((MountStruct)petMountList[i]).isRed = false;
                }
                else
                {
                    ItemEgg ie;
                    if (ItemEgg.mTemplateList.TryGetValue(((MountStruct)petMountList[i]).m_eggId, out ie))
                    {
                        if (Hero.MyHero.GetItemStorage().GetItemCount(ie.itemid) >= ie.needEggCount && Hero.MyHero.GetItemStorage().GetItemCount(ie.matitemid) >= ie.matcount)
                            ((MountStruct)petMountList[i]).isRed = true;
                        else
                            ((MountStruct)petMountList[i]).isRed = false;
                    }
                    else
                        ((MountStruct)petMountList[i]).isRed = false;
                }
            }
        }

	    // Sorted before being assigned so the grid builds its slots in sorted order.
	    petMountList.Sort(SortGemComplete);
        gridMount.DataProvider = petMountList;

        // One label per talent level; label i shows GetFight(i), the power of level i+1 of
        // whatever mount is currently selected.
        if (fightLbls != null)
        {
            for (uint i = 0; i < fightLbls.Length; ++i)
            {
                fightLbls[i].text = GetFight(i).ToString();
            }
        }

        // Selection priority: a pending m_TargetSelectId (which returns at once when found), then
        // the previously selected mount matched by nonzero guid, else the equipped mount, else the
        // first slot.
        if (m_TargetSelectId != 0)
        {
            var itemSlots = GetComponentsInChildren<MountItemSlot>();
            for (int i = 0; i < itemSlots.Length; ++i)
            {
                if (itemSlots[i].mount.m_eggId == m_TargetSelectId)
                {
                    itemSlots[i].OnClickItem();
                    m_TargetSelectId = 0;
                    return;
                }
            }
        }
        // When a previous selection exists but no slot carries its guid, no slot is clicked.
        if (null != m_selectMount)
        {
            var itemSlots = GetComponentsInChildren<MountItemSlot>();
            for (int i = 0; i < itemSlots.Length; ++i)
            {
                if (itemSlots[i].mount.m_nGuid != 0 && itemSlots[i].mount.m_nGuid == m_selectMount.m_nGuid)
                {
                    itemSlots[i].OnClickItem();
                    break;
                }
            }
        }
        else
        {
            bool set = false;
            var itemSlots = GetComponentsInChildren<MountItemSlot>();
            for (int i = 0; i < itemSlots.Length; ++i)
            {
                if (itemSlots[i].mount.m_bEquipped)
                {
                    itemSlots[i].OnClickItem();
                    set = true;
                    break;
                }
            }
            if (!set)
            {
                var itemSlots1 = gridMount.transform.GetComponentsInChildren<UIItemSlot>();
                if(itemSlots1.Length > 0)
                {
                    itemSlots1[0].OnClickItem();
                    // After defaulting to the first slot, DelaySetAnim is called by name after 0.1
                    // s.
                    Invoke("DelaySetAnim", .1f);
                }
            }
            
        }
    }


    /// <summary>
    /// Orders entries by ItemPrototype quality, higher first, then by ascending mount id. Quality 3
    /// against 2 returns -1, so the first entry goes earlier; two quality-3 mounts with ids 105 and
    /// 102 return 1, putting 102 first. A first entry with no prototype returns -1, and a second
    /// with none returns 1. The method never returns 0, even for equal ids.
    /// </summary>
    int SortGemComplete(UIItemData _gem1, UIItemData _gem2)
    {
        MountStruct g1 = (MountStruct)_gem1;
        MountStruct g2 = (MountStruct)_gem2;
        ItemPrototype ip;
        if (!ItemPrototype.mTemplateList.TryGetValue(g1.m_nMountId, out ip))
            return -1;
        ItemPrototype i1;
        if (!ItemPrototype.mTemplateList.TryGetValue(g2.m_nMountId, out i1))
            return 1;
        if (ip.quality > i1.quality)
            return -1;
        else if (ip.quality < i1.quality)
            return 1;
        else
        {
            if (g1.m_nMountId < g2.m_nMountId)
                return -1;
            else
                return 1;
        }
    }

    /// <summary>
    /// Full rebuild used by OnOpen: a new list of owned mounts first, then one placeholder per
    /// mount template not yet listed, followed by the same isRed, sort, label and selection steps
    /// as ReadyResetData.
    /// </summary>
    void ReadyData()
    {
        List<UIItemData> petMountList = new List<UIItemData>();

        //激活
        foreach (var mount in Hero.MyHero.m_lstMountStruct.Values)
        {
            ((MountStruct)mount).bHave = true;
            ItemPet ip;
            if (ItemPet.mTemplateList.TryGetValue(((MountStruct)mount).m_nMountId, out ip) && ip.ismount > 0)
            {
                ((MountStruct)mount).m_eggId = ip.itemeggId;
                petMountList.Add(((MountStruct)mount));
            }
        }


        //未激活
        foreach (var ip in ItemPet.mTemplateList.Values)
        {
            if (ip.ismount > 0)
            {
                bool find = false;
                foreach (MountStruct mount in petMountList)
                {
                    if (mount.m_nMountId == ip.itemid)
                    {
                        find = true;
                        break;
                    }
                }
                if (!find)
                {
                    // Placeholders start at talent 1 so ShowMountInfo and GetFight read the first
                    // talent row; their guid is left at its default.
                    MountStruct pusher = new MountStruct();
                    pusher.bHave = false;
                    pusher.isUse = false;
                    pusher.m_nTalent = 1;
                    pusher.m_nPetSpell = ip.speed;
                    pusher.m_nMountId = ip.itemid;
                    pusher.m_eggId = ip.itemeggId;
                    petMountList.Add(pusher);
                }
            }
        }
        //光灵可激活状态

        for (int i = 0; i < petMountList.Count; i++)
        {
            ItemPetTalent Pe1;
            Pe1 = ItemPetTalent.GetPetTalent(((MountStruct)petMountList[i]).m_nMountId, ((MountStruct)petMountList[i]).m_nTalent);
            if (Pe1 != null)
            {
                if (((MountStruct)petMountList[i]).bHave)
                {
                    if (Hero.MyHero.GetItemStorage().GetItemCount(Pe1.consumeItemId1) >= Pe1.consumeItemCount1 && ((MountStruct)petMountList[i]).m_nTalent<4)
                        ((MountStruct)petMountList[i]).isRed = true;
                    else
                        ((MountStruct)petMountList[i]).isRed = false;
                }
                else
                {
                    ItemEgg ie;
                    if (ItemEgg.mTemplateList.TryGetValue(((MountStruct)petMountList[i]).m_eggId, out ie))
                    {
                        if (Hero.MyHero.GetItemStorage().GetItemCount(ie.itemid) >= ie.needEggCount && Hero.MyHero.GetItemStorage().GetItemCount(ie.matitemid) >= ie.matcount)
                            ((MountStruct)petMountList[i]).isRed = true;
                        else
                            ((MountStruct)petMountList[i]).isRed = false;
                    }
                    else
                        ((MountStruct)petMountList[i]).isRed = false;
                }
            }
        }


	    petMountList.Sort(SortGemComplete);
        gridMount.DataProvider = petMountList;

        if (fightLbls != null)
        {
            for (uint i = 0; i < fightLbls.Length; ++i)
            {
                fightLbls[i].text = GetFight(i).ToString();
            }
        }

        // Same selection priority as ReadyResetData; a matched target id returns before the
        // fallback rules run.
        if (m_TargetSelectId != 0)
        {
            var itemSlots = GetComponentsInChildren<MountItemSlot>();
            for (int i = 0; i < itemSlots.Length; ++i)
            {
                if (itemSlots[i].mount.m_eggId == m_TargetSelectId)
                {
                    itemSlots[i].OnClickItem();
                    m_TargetSelectId = 0;
                    return;
                }
            }
        }
        if (null != m_selectMount)
        {
            var itemSlots = GetComponentsInChildren<MountItemSlot>();
            for (int i = 0; i < itemSlots.Length; ++i)
            {
                if (itemSlots[i].mount.m_nGuid != 0 && itemSlots[i].mount.m_nGuid == m_selectMount.m_nGuid)
                {
                    itemSlots[i].OnClickItem();
                    break;
                }
            }
        }
        else
        {
            bool set = false;
            var itemSlots = GetComponentsInChildren<MountItemSlot>();
            for (int i = 0; i < itemSlots.Length; ++i)
            {
                if (itemSlots[i].mount.m_bEquipped)
                {
                    itemSlots[i].OnClickItem();
                    set = true;
                    break;
                }
            }
            if (!set)
            {
                var itemSlots1 = gridMount.transform.GetComponentsInChildren<UIItemSlot>();
                if (itemSlots1.Length > 0)
                {
                    itemSlots1[0].OnClickItem();
                    Invoke("DelaySetAnim", .1f);
                }
            }

        }
    }

    /// <summary>
    /// Refresh path: rebuilds the list in place via ReadyResetData instead of recreating it.
    /// </summary>
    protected override void OnReset()
	{
        base.OnReset();
        ReadyResetData();
	}

    /// <summary>
    /// Fighting power of talent level index+1 of the selected mount, e.g. index 0 reads level 1. Up
    /// to five id/value pairs go into a 15-slot array indexed by attribute id, and a repeated id
    /// keeps the later value. Returns 0 when nothing is selected or the level has no row.
    /// </summary>
    public uint GetFight(uint index)
    {
        if (m_selectMount == null)
        {
            return 0;
        }

        var fightingAttributes = new uint[15];
        
        var petTalent = ItemPetTalent.GetPetTalent(m_selectMount.m_nMountId, index + 1);
        if (petTalent == null)
            return 0;
        
        for (int i = 0; i < 5; ++i)
        {
            // Skips only pairs where both id and value are zero; attribute ids must be below 15 to
            // index the array.
            if (petTalent.attr_id[i] != 0 || petTalent.attr_value[i] != 0)
            {
                fightingAttributes[petTalent.attr_id[i]] = petTalent.attr_value[i];
            }
        }
        return DataManager.GetFighting(fightingAttributes);
    }

	/// <summary>
	/// Fills every detail widget for m_selectMount and does nothing when it is null. _talent is
	/// m_nTalent-1, so 3 means talent 4, the top level, which gets its own star text.
	/// </summary>
	public void ShowMountInfo()
	{
        if (null == m_selectMount)
        {
            return;
        }

        lblMountName.text = DataManager.GetItemName(m_selectMount.m_nMountId);
        uint _talent = m_selectMount.m_nTalent - 1;
        if (_talent == 3)
        {
            lblStarInfo.text = DataManager.GetStringLangById(510001011u);
        }
        else
        {
            lblStarInfo.text = string.Empty;
        }
        // Attribute rows: a is the name with a colon, b the current value. For owned mounts c is
        // the gain to the next level; for unowned ones c is the next level's value.
        List<UIItemData> _attrList = new List<UIItemData>();
        ItemPetTalent ip = ItemPetTalent.GetPetTalent(m_selectMount.m_nMountId, m_selectMount.m_nTalent);
        if (m_selectMount.bHave)
        {
            if (ip != null)
            {
                // Owned mounts light the star effect group for their level, e.g. talent 2 lights
                // stars[1].
                ResetSfx((int)(_talent));
                ItemPetTalent ipp = ItemPetTalent.GetPetTalent(m_selectMount.m_nMountId, m_selectMount.m_nTalent + 1);
                for (int i = 0; i < 5; ++i)
                {
                    if (ip.attr_id[i] != 0 || ip.attr_value[i] != 0)
                    {
                        StringData _d1 = new StringData();
                        _d1.a = UnitDef.FIGHT_ATTRIBUTES[ip.attr_id[i]] + ":";
                        _d1.b = ip.attr_value[i].ToString();
                        if (ipp != null)
                        {
                            // Current 100 and next 130 shows "+30"; at the top level there is no
                            // next row and c stays empty.
                            uint c = ipp.attr_value[i] - ip.attr_value[i];
                            _d1.c = "+" + c;
                        }
                        else
                        {
                            _d1.c = string.Empty;
                        }
                        _attrList.Add(_d1);
                    }
                }
            }
        }
        else
        {
            if(ip != null)
            {
                // Unowned mounts show no star effects.
                ResetSfx(-1);
                for (int i = 0; i < 5; ++i)
                {
                    if (ip.attr_id[i] != 0 || ip.attr_value[i] != 0)
                    {
                        StringData _d1 = new StringData();
                        _d1.a = UnitDef.FIGHT_ATTRIBUTES[ip.attr_id[i]] + ":";
                        _d1.b = ip.attr_value[i].ToString();
                        ItemPetTalent ipp = ItemPetTalent.GetPetTalent(m_selectMount.m_nMountId, m_selectMount.m_nTalent + 1);
                        if (ipp != null)
                        {
                            _d1.c = ipp.attr_value[i].ToString();
                        }
                        else
                        {
                            _d1.c = string.Empty;
                        }
                        _attrList.Add(_d1);
                    }
                }
            }

        }
        // _1 holds only the spell-speed row for gridInfo; the same row is also appended to
        // _attrList, so gridMountAllInfo1 lists attributes plus speed. A spellspeed of 20 shows
        // "20%".
        List<UIItemData> _1 = new List<UIItemData>();
        if(ip != null)
        {
            StringData _s2 = new StringData();
            _s2.a = DataManager.GetStringLangById(510001012u);
            _s2.b = ip.spellspeed.ToString() + "%";
            ItemPetTalent ipp = ItemPetTalent.GetPetTalent(m_selectMount.m_nMountId, m_selectMount.m_nTalent + 1);
            if (ipp != null)
            {
                _s2.c = ipp.spellspeed.ToString() + "%";
            }
            else
            {
                _s2.c = string.Empty;
            }
            _attrList.Add(_s2);
            _1.Add(_s2);
        }
        gridInfo.DataProvider = _1;
        gridMountAllInfo1.DataProvider = _attrList;
        if (fightLbls != null)
        {
            for (uint i = 0; i < fightLbls.Length; ++i)
            {
                fightLbls[i].text = GetFight(i).ToString();
            }
        }
        // Fight power, stars and cost grid are visible only for owned mounts.
        gbFight.SetActive(m_selectMount.bHave);
        gbStar.SetActive(m_selectMount.bHave);
        gridNeed.gameObject.SetActive(m_selectMount.bHave);
        lblMountdes.text = DataManager.GetItemDescription(m_selectMount.m_nMountId);

        // Button states: owned at top level gets equip toggle only, owned below top gets upgrade
        // plus equip toggle, unowned gets hatch only. UIButtonMessage functionName rebinds the
        // click to the handler method by name.
        if (m_selectMount.bHave)
        {
            if (m_selectMount.m_bEquipped)
            {
                lblMountEqupName.text =  DataManager.GetStringLangById(510001013u); ;
            }
            else
            {
                lblMountEqupName.text = DataManager.GetStringLangById(510001014u) ;
            }

            SetMountStar(m_selectMount, gbStar);

            // At the top level there is no upgrade cost, so the cost area is hidden.
            if (m_selectMount.m_nTalent - 1 == 3)	//满级
            {
                gridNeed.transform.parent.gameObject.SetActive(false);
                btn1.gameObject.SetActive(true);
                btn1.GetComponentInChildren<UILabel>().text = 
                    (m_selectMount.m_bEquipped) ? DataManager.GetStringLangById(98335135u) : DataManager.GetStringLangById(98335134u);
                btn1.GetComponent<UIButtonMessage>().functionName = "OnClickChoose";
		        btn2.gameObject.SetActive(false);
            }
			else
			{
                gridNeed.transform.parent.gameObject.SetActive(true);
				gridNeed.gameObject.SetActive(true);
				// The cost grid shows the current level's consume item; if no item data is
				// created, the grid keeps its previous contents.
				if (ip != null)
				{
                    var items = new List<UIItemData>();
                    UIGameItemData g = Item.CreateGameItemData(ip.consumeItemId1, ip.consumeItemCount1);
                    if (g != null)
                    {
                        g.bConsume = true;
                        items.Add(g);
                        gridNeed.DataProvider = items;                          //消耗物
                    }
				}
                btn1.gameObject.SetActive(true);
                btn1.GetComponentInChildren<UILabel>().text = DataManager.GetStringLangById(98335136u);
                btn1.GetComponent<UIButtonMessage>().functionName = "OnClickUpTalent";
				btn2.gameObject.SetActive(true);
                btn2.GetComponentInChildren<UILabel>().text = 
                    (m_selectMount.m_bEquipped) ? DataManager.GetStringLangById(98335135u) : DataManager.GetStringLangById(98335134u);
                btn2.GetComponent<UIButtonMessage>().functionName = "OnClickChoose";
			}
        }
        else
        {
            gridNeed.transform.parent.gameObject.SetActive(true);
            btn1.gameObject.SetActive(true);
            btn1.GetComponentInChildren<UILabel>().text = DataManager.GetStringLangById(98335137u);
            btn1.GetComponent<UIButtonMessage>().functionName = "OnClickHatch";
            btn2.gameObject.SetActive(false);
            gridNeed.gameObject.SetActive(true);
            ItemEgg ie;
            // Cost for hatching is the egg item plus one material, each added only if its item
            // data is created.
            if (ItemEgg.mTemplateList.TryGetValue(m_selectMount.m_eggId, out ie))
            {
                var items = new List<UIItemData>();
                UIGameItemData g = Item.CreateGameItemData(ie.itemid, ie.needEggCount);
                if (g != null)
                {
                    g.bConsume = true;
                    items.Add(g);
                }
                g = Item.CreateGameItemData(ie.matitemid, ie.matcount);
                if (g != null)
                {
                    g.bConsume = true;
                    items.Add(g);
                }
                gridNeed.DataProvider = items;
            }

        }
        // Re-lays out the button grid after buttons were shown or hidden.
        btn1.GetComponentInParent<UIGrid>().Reposition();

	}

    /// <summary>
    /// Hatches the selected mount's egg. With autoBuy 0 it first checks the egg count and then the
    /// material count, and the first shortfall opens ItemGuideView for that item and stops. With
    /// autoBuy 1 the checks are skipped and the flag goes with the request. It sends one egg id
    /// with a count of 1.
    /// </summary>
    void OnClickHatch()
    {
        ItemEgg ie;
        if (ItemEgg.mTemplateList.TryGetValue(m_selectMount.m_eggId, out ie))
        {
            if(autoBuy==0)
            {
                var count = Hero.MyHero.GetItemStorage().GetItemCount(m_selectMount.m_eggId);
                if (count < ie.needEggCount)
                {
                    ItemGuideView ig = MainUILayer.Instance.PushFormOne("ItemGuideView") as ItemGuideView;
                    ig.Show(m_selectMount.m_eggId);
                    return;
                }
                count = Hero.MyHero.GetItemStorage().GetItemCount(ie.matitemid);
                if (count < ie.matcount)
                {
                    ItemGuideView ig = MainUILayer.Instance.PushFormOne("ItemGuideView") as ItemGuideView;
                    ig.Show(ie.matitemid);
                    return;
                }
            }
            List<uint> items = new List<uint>();
            items.Add(m_selectMount.m_eggId);
            GameSession.Instance.m_SpellHandler.SendEggIncubateMuti(1, autoBuy, items.ToArray());
        }
    }

    /// <summary>
    /// Static so other views can draw a mount's stars into their own star object. It collects
    /// sprites including inactive ones, shows the first three and hides the rest, and fills the
    /// first talent-1 of them. Talent 3 gives two "wuxing2" sprites and one "wuxing".
    /// </summary>
    public static void SetMountStar(MountStruct mount,GameObject gbStar)
    {
        var talent = mount.m_nTalent - 1;
        uint ncount = 3;

        UISprite[] sprStars = gbStar.GetComponentsInChildren<UISprite>(true);
        for (int i = 0; i < sprStars.Length; ++i)
        {
            if (i < ncount)
                NGUITools.SetActive(sprStars[i].gameObject, true);
            else
                NGUITools.SetActive(sprStars[i].gameObject, false);
            if (i < talent)
                sprStars[i].spriteName = "wuxing2";
            else
                sprStars[i].spriteName = "wuxing";
        }
    }

    /// <summary>
    /// Requests a talent upgrade for the selected mount by guid. With autoBuy 0 and a nonzero cost,
    /// a shortfall opens ItemGuideView instead.
    /// </summary>
    void OnClickUpTalent()
    {
        ItemPetTalent ip = ItemPetTalent.GetPetTalent(m_selectMount.m_nMountId, m_selectMount.m_nTalent);
        if (ip != null)
        {
            if(autoBuy==0)
            {
                var count = Hero.MyHero.GetItemStorage().GetItemCount(ip.consumeItemId1);
                if (ip.consumeItemCount1 != 0 && count < ip.consumeItemCount1)
                {
                    ItemGuideView ig = MainUILayer.Instance.PushFormOne("ItemGuideView") as ItemGuideView;
                    ig.Show(ip.consumeItemId1);
                    return;
                }

            }
            // Allows at most one request per second of game time: a click at 10.2 and another at
            // 10.9 differ by 0.7, so the second is only logged.
            float time = UnityEngine.Time.time;
            if (time - m_lastSendTime < 1)
            {
                Debug.Log("操作过于频繁");
                return;
            }
            m_lastSendTime = time;
            GameSession.Instance.m_SpellHandler.SendMountAddTalent(m_selectMount.m_nGuid, autoBuy);

            
        }
    }

    /// <summary>
    /// Reacts to game events only while the form's object is active.
    /// </summary>
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!gameObject.activeSelf)
            return;
        // Storage changes alter costs and isRed, so the mount id is read before Dirty and used to
        // reselect the same mount afterwards; matching is by mount id, not by object.
        if (args.Type == MPETypes.ITEM_ADD || args.Type == MPETypes.ITEM_REMOVE ||
            args.Type == MPETypes.ITEMSTORAGE_UPGRADE || args.Type == MPETypes.ITEMSTORAGE_SWAP ||
            args.Type == MPETypes.ITEMSTORAGE_LOAD || args.Type == MPETypes.ITEM_CHANGE_COUNT)
        {
            var mountId = m_selectMount.m_nMountId;
            Dirty();
            ChooseMount(mountId);
        }
        // Talent upgrade: the loop leaves sprStar on the last star with index below talent-1, e.g.
        // new talent 3 puts the effect on sprite 1. After 1 s DelayShowAttr refreshes and hides
        // that effect, and the selected slot's effect is hidden by SfxClose after 2 s.
        if (args.Type == MPETypes.MOUNT_TANLENT_UPGRADE)
        {
            var talent = m_selectMount.m_nTalent - 1;
            UISprite[] sprStars = gbStar.GetComponentsInChildren<UISprite>(true);
            UISprite sprStar = null;
            for (int i = 0; i < sprStars.Length; ++i)
            {
                if (i < talent)
                    sprStar = sprStars[i];
            }
            if (sprStar != null)
            {
                gbSfxUpstar.transform.position = sprStar.transform.position;
                gbSfxUpstar.SetActive(true);
            }
            
            Invoke("DelayShowAttr", 1f);

            var mount = gridMount.SelectItem as MountItemSlot;
            mount.sfx.SetActive(true);
            m_gbSfx = mount.sfx;
            Invoke("SfxClose", 2);
        }
        else if (args.Type == MPETypes.MOUNT_LIST_UPDATE)
        {
            var mountId = m_selectMount.m_nMountId;
            Dirty();
            ChooseMount(mountId);
        }
        else if (args.Type == MPETypes.EGG_HALTH_SUC)
        {
            // The first entry of the hatch result list gives the item id, which is used as the
            // mount id to select before the unlock effect is played.
            var hp = (UIGameItemData)GameSession.Instance.m_SpellHandler.lstHatchPet[0];
            uint mountId = hp.pItem.GetItemId();

            ChooseMount(mountId);
            Hero.MyHero.Controller.m_TutorialComponent.CheckTriggerCondition(1);
            ResetSfx();
            StartCoroutine(ChooseSFX(mountId));
        }
    }

    /// <summary>
    /// Selects the first grid entry with this mount id; when none matches, the selection does not
    /// change.
    /// </summary>
    void ChooseMount(uint mountId)
    {
        var dps = gridMount.DataProvider;
        for (int i = 0; i < dps.Count; i++)
        {
            if ((dps[i] as MountStruct).m_nMountId == mountId)
            {
                gridMount.SelectItemSlotWithData(dps[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Waits five end-of-frame points so the grid has rebuilt its slots, then lights the unlock
    /// effect on the child at the same index as the data entry. This relies on child order matching
    /// DataProvider order.
    /// </summary>
    IEnumerator ChooseSFX(uint mountId)
    {

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        List<UIItemData> lst = gridMount.DataProvider;
        for (int i = 0; i < lst.Count; i++)
        {
            if ((lst[i] as MountStruct).m_nMountId == mountId)
            {
                gridMount.GetChild(i).GetComponent<MountItemSlot>().sfx_UnLock.SetActive(true);
                break;
            }
        }
      
    }
    /// <summary>
    /// Holds the slot effect turned on by a talent upgrade, so SfxClose hides that same object 2 s
    /// later.
    /// </summary>
    GameObject m_gbSfx;
    void SfxClose()
    { 
        m_gbSfx.SetActive(false);
    }

    /// <summary>
    /// Delayed refresh after a talent upgrade, so the new values appear after the star effect has
    /// played.
    /// </summary>
    void DelayShowAttr()
    {
        Dirty();
        gbSfxUpstar.SetActive(false);
    }

    void OnClickShowAllAttr()
    {
        ShowAllAttr(false);
    }
    public UILabel[] fightLbls;
    public UILabel allFight;
    public GameObject searchObj;
    /// <summary>
    /// Sums the current-level attributes of every owned mount, grouped by attribute id: mount A
    /// with attribute 3 = 50 and mount B with 3 = 30 give one row of 80. In this file it is called
    /// only with badd false.
    /// </summary>
    void ShowAllAttr(bool badd)
    {
        gbMountAttri.SetActive(true);
        uint[] _attrAdd = new uint[5];
        uint[] _attrPercent = new uint[5];
        uint[] FightingAttributes = new uint[15];

        Dictionary<int, int> FightingAttributes1 = new Dictionary<int, int>();

        foreach (var item in Hero.MyHero.m_lstMountStruct.Values)
        {
            MountStruct mount = (MountStruct)item;
            // Also marks every hero mount as owned, the same as the list builders do.
            mount.bHave = true;
            ItemPet ip;
            if (ItemPet.mTemplateList.TryGetValue(mount.m_nMountId, out ip) && ip.ismount > 0)
            {
                ItemPetTalent ipp = ItemPetTalent.GetPetTalent(mount.m_nMountId, mount.m_nTalent);
                if (ipp != null)
                {
                    for (int i = 0; i < 5; ++i)
                    {
                        if (ipp.attr_id[i] != 0 || ipp.attr_value[i] != 0)
                        {
                            if (!FightingAttributes1.ContainsKey((int)ipp.attr_id[i]))
                                FightingAttributes1.Add((int)ipp.attr_id[i], 0);
                            FightingAttributes1[(int)ipp.attr_id[i]] = FightingAttributes1[(int)ipp.attr_id[i]] + (int)ipp.attr_value[i];
                        }
                    }
                }
            }
        }



        List<UIItemData> _attrList = new List<UIItemData>();

        foreach (var item in FightingAttributes1)
        {
            StringData _d1 = new StringData();
            _d1.a = UnitDef.FIGHT_ATTRIBUTES[item.Key] + ":";

            int n = item.Value;
            _d1.b =  n.ToString();
            _attrList.Add(_d1);
        }



        // With badd, the popup scales in over 0.3 s and each row gets nc, the gain of the selected
        // mount's current level over the previous one (the full value when there is no previous
        // row). The close button is hidden for 5 s.
        if (badd)
        {
            gbMountAttri.transform.localScale = new Vector3(.1f, .1f, .1f);
            TweenScale.Begin(gbMountAttri, .3f, new Vector3(1, 1, 1));
            UnityHelper.Find(gbMountAttri, "sfx_58053_background", true).SetActive(true);
            gbShowAllAttrAddValue.SetActive(true);

            ItemPetTalent pet1 = null;
            ItemPetTalent pet2 = null;

            pet1 = ItemPetTalent.GetPetTalent(m_selectMount.m_nMountId, m_selectMount.m_nTalent);
            if (pet1 != null)
            {
                pet2 = ItemPetTalent.GetPetTalent(m_selectMount.m_nMountId, m_selectMount.m_nTalent - 1);
                foreach (StringData item in _attrList)
                {
                    for (int j = 0; j < 5; ++j)
                    {
                        if (UnitDef.FIGHT_ATTRIBUTES[pet1.attr_id[j]] + ":" == item.a)
                        {
                            uint i = pet1.attr_value[j] - (pet2 != null ? pet2.attr_value[j] : 0);
                            item.nc = (int)i;
                            item.nb = int.Parse(item.b);
                            break;
                        }
                    }
                }
            }
            UnityHelper.Find(gbMountAttri, "btnClose", true).SetActive(false);
            Invoke("ShowAttrCloseBtn", 5f);
        }
        else
        {
            UnityHelper.Find(gbMountAttri, "sfx_58053_background", true).SetActive(false);
            gbShowAllAttrAddValue.SetActive(false);
        }

        // Copies the sums into the 15-slot array GetFighting expects; ids of 15 or more are left
        // out of the total.
        foreach (var item in FightingAttributes1)
        {
            if (item.Key < FightingAttributes.Length)
                FightingAttributes[item.Key] = (uint)item.Value;
        }
        allFight.text = DataManager.GetFighting(FightingAttributes).ToString();
        gridMountAllInfo.DataProvider = _attrList;
    }

    /// <summary>
    /// Restores the close button and hides the gain column once the 5 s delay has passed.
    /// </summary>
    void ShowAttrCloseBtn()
    {
        UnityHelper.Find(gbMountAttri, "btnClose", true).SetActive(true);
        gbShowAllAttrAddValue.SetActive(false);
    }

    void OnClickCloseMountAtt()
    {
        gbMountAttri.SetActive(false);
    }

    /// <summary>
    /// Toggles equip state of the selected mount: an equipped one is sent an unload request,
    /// otherwise an equip request. With nothing selected it shows a message box instead.
    /// </summary>
    void OnClickChoose()
    {
        if (m_selectMount == null)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000079u), true);
            return;
        }
        if (m_selectMount.m_bEquipped)
        {
            GameSession.Instance.m_SpellHandler.SendMountUnload(m_selectMount.m_nGuid);
        }
        else
        {
            GameSession.Instance.m_SpellHandler.SendMountEquip(m_selectMount.m_nGuid);
        }
    }

    /// <summary>
    /// Slides the right panel between its two positions over 0.5 s and turns the arrow to match: an
    /// x above 180 means hidden, so it tweens back to m_oldPos.
    /// </summary>
    void OnClickCloseMout()
    {
        if(gbRPanel.transform.localPosition.x >180)
		{
            TweenPosition.Begin(gbRPanel, .5f, m_oldPos);
            gbDir.transform.localEulerAngles = Vector3.zero;
		}
		else
		{
            TweenPosition.Begin(gbRPanel, .5f, m_HidPos);
            gbDir.transform.localEulerAngles = new Vector3(0, 180, 0);
		}
    }
    void OnClickSearch()
    {
        searchObj.SetActive(true);
    }
    public UIItemGrid gridMountAllInfo1;
    void OnClickBackTip()
    {
        searchObj.SetActive(false);
    }
    /// <summary>
    /// 0 or 1, sent with hatch and upgrade requests; at 1 the local cost checks are skipped.
    /// </summary>
    uint autoBuy = 0;

    public GameObject gouXuanObj;
    public GameObject gouXuanBgObj;

    /// <summary>
    /// Star effect groups per talent step, copied into stars in Awake.
    /// </summary>
    public GameObject[] stars1;
    public GameObject[] stars2;
    public GameObject[] stars3;
    public GameObject[] stars4;

    public GameObject mountAttObj;
    void OnClickShowMountAttObj()
    {
        mountAttObj.SetActive(true);
    }
    void OnClickCloseMountAttObj()
    {
        mountAttObj.SetActive(false);
    }
    /// <summary>
    /// Model view for the selected mount: reopened on each selection and closed in OnClose.
    /// </summary>
    public CharacterOnMountModel m_model;

    /// <summary>
    /// Time.time of the last upgrade request; starting at 0, the first click passes once game time
    /// reaches 1 s.
    /// </summary>
    float m_lastSendTime = 0;
}
