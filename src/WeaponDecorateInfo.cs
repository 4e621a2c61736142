/*
 * Drives a weapon-appearance screen where the hero browses the weapon looks allowed for their
 * class, unlocks a base look for one of three durations by spending an item, unlocks two extra
 * effect slots per weapon once a progress requirement is met, and equips the base look or one of
 * the slots. ReadData builds the list from the template table merged with the server records, and
 * selecting a row feeds ShowWeaponInfo. ShowWeaponInfo reads three selection fields (weapon id,
 * slot, duration) that the click handlers set before calling it again. Opening saves and clears
 * the hero's mount, and closing puts it back. Item and weapon events rebuild the list while the
 * form is active.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;

/// <summary>
/// Form for the weapon-appearance screen: it holds the selection state, fills the labels, lock
/// icons, red points and need grids from template and server data, and turns button clicks into
/// unlock and equip requests.
/// </summary>
public class WeaponDecorateInfo : TableForm
{
    public UILabel weaponDecorateName_lbl;
    public UILabel weaponDecorateDes_lbl;
    public UIItemGrid gridWeaponDecorate;
    public GameObject weaponGrid;
    public GameObject notHaveWeaponGrid;
    public GameObject haveWeaponGrid;
    public UILabel weaponTime_lbl;
    public GameObject decorateGrid;
    public GameObject decorateObj;
    public UILabel decorateDes_lbl;
    public UILabel decorateNeedNum_lbl;
    public UILabel decorateName_lbl;
    public UIScrollArrow sa;
    /// <summary>
    /// Rows handed to gridWeaponDecorate; the same list is cleared and refilled by ReadData rather
    /// than replaced.
    /// </summary>
    List<UIItemData> dataProvider = new List<UIItemData>();
    /// <summary>
    /// Last awakened instance, set in Awake and set back to null in OnDestroy, so it is null
    /// whenever no form is alive.
    /// </summary>
    public static WeaponDecorateInfo m_instance;
    /// <summary>
    /// Template id of the weapon row picked in the grid; 0 means nothing is selected, and
    /// ShowWeaponInfo does nothing in that state.
    /// </summary>
    uint m_TargetSelectWeaponId = 0;
    /// <summary>
    /// Which part of the weapon is shown: 0 is the base look, 1 and 2 are the two effect slots. It
    /// also picks the visible button set and the attribute row.
    /// </summary>
    uint m_TargetSelectDecorateId = 0;
    public GameObject[] selectDecorate_redPoints;
    /// <summary>
    /// Chosen unlock duration, 0 to 2, which picks needItemNum1 to needItemNum3, the toggle to tick
    /// and the value sent with the unlock request.
    /// </summary>
    uint m_TargetSelectWeaponTimeId=0;
    public GameObject[] selectWeaponTime_redPoints;
    /// <summary>
    /// Shown and hidden local positions of gbRPanel; OnClickCloseMout tells them apart by checking
    /// x against 180, which lies between -221 and 183.
    /// </summary>
    private Vector3 m_oldPos=new Vector3(-221, 48, 0);
    private Vector3 m_HidPos = new Vector3(183, 43, 0);
    GameObject oldWeapon = null;
    GameObject oldDecorate=null;
    /// <summary>
    /// Struct of the row last shown, kept so that ShowWeaponInfo can be called with no argument
    /// from the click handlers and so that Update can refresh the remaining time.
    /// </summary>
    public WeaponDecorateStruct currentWeaponDecorateStruct;
    public GameObject[] lockObjs;
    public UILabel[] texts;
    public UIToggle[] toggles;
    public UILabel[] buttonslbl;
    public GameObject gbRPanel;
    public GameObject gbDir;
    public GameObject[] buttonsObj;
    public UISprite[] buttonSprites;
    public GameObject[] sfxObjs;
    public UIItemGrid attrGrid;
    public UIItemGrid gridNeed;
    public GameObject gouXuanObj;
    /// <summary>
    /// Mount id the hero had when the form opened, written back in OnClose.
    /// </summary>
    uint mountId = 0;
    public UILabel fightlbl;
    public GameObject m_weaponAttObj;
    public CharacterChangeWeaponModel m_Model;
    /// <summary>
    /// Auto-buy flag sent with the unlock request, 1 when gouXuanObj is ticked and 0 otherwise;
    /// while it is 1, the local item-count check is skipped.
    /// </summary>
    uint autoBuy = 0;
    protected override void Awake()
    {
        // The instance is stored before base.Awake runs, so code reached from the base setup can
        // already find it.
        m_instance = this;
        base.Awake();
    }
    protected override void OnReset()
    {
        // A reset rebuilds the list so that lock states and records match the current server data.
        ReadData();
    }
    /// <summary>
    /// Clears the slot and duration choice but keeps the selected weapon, so the next
    /// ShowWeaponInfo returns to the base look with the first duration.
    /// </summary>
    public void ResetItem()
    { 
        m_TargetSelectDecorateId = 0;
        m_TargetSelectWeaponTimeId = 0;
    }
    void OnDestroy()
    {
        m_instance = null;
    }
    /// <summary>
    /// Builds one row per template entry whose roleClass fits the hero. A row uses the server
    /// record when one exists; otherwise it gets a default record that is locked, has both slots
    /// locked and carries only the template id. Giving the list to the grid again redraws every
    /// slot.
    /// </summary>
    void ReadData()
    {
        dataProvider.Clear();
        foreach (var kvp in WeaponDecorate.mTemplateList)
        {
            if (IsCurClass(kvp.Value.roleClass))
            {
                WeaponDecorateStruct data;
                if (!GameSession.Instance.m_CharacterHandler.weaponDecorateStructDic.TryGetValue(kvp.Value.id, out data))
                {
                    data = new WeaponDecorateStruct();
                    data.weaponDecorateId = kvp.Value.id;
                    data.isLockDecorate1 = 0;
                    data.isLockDecorate2 = 0;
                    data.lockType = WeaponUnLockType.Lock;
                }
                dataProvider.Add(data);
            }
        }
        gridWeaponDecorate.DataProvider = dataProvider;
    }
    /// <summary>
    /// Maps a template roleClass to a group of four hero class constants and reports whether the
    /// hero belongs to it; only the values 1, 2 and 8 are known, and any other value matches no
    /// hero.
    /// </summary>
    bool IsCurClass(uint number)
    {
        if (number == 1)//战士
        {
            if (Hero.MyHero.Class == PlayerClass.CLASS_ZHANSHI || Hero.MyHero.Class == PlayerClass.CLASS_AZHANSHI || Hero.MyHero.Class == PlayerClass.CLASS_MZHANSHI || Hero.MyHero.Class == PlayerClass.CLASS_DZHANSHI)
                return true;
        }
        if (number == 2)//弓
        {
            if (Hero.MyHero.Class == PlayerClass.CLASS_ALIEREN || Hero.MyHero.Class == PlayerClass.CLASS_MLIEREN || Hero.MyHero.Class == PlayerClass.CLASS_DLIEREN || Hero.MyHero.Class == PlayerClass.CLASS_LIEREN)
                return true;
        }
        if (number == 8)//法师
        {
            if (Hero.MyHero.Class == PlayerClass.CLASS_FASHI || Hero.MyHero.Class == PlayerClass.CLASS_AFASHI || Hero.MyHero.Class == PlayerClass.CLASS_MFASHI || Hero.MyHero.Class == PlayerClass.CLASS_DFASHI)
                return true;
        }
        return false;
    }
    protected override void OnOpen()
    {
        // Asks the server for fresh weapon data each time the form opens; the list shown right
        // after comes from whatever is cached in weaponDecorateStructDic.
        GameSession.Instance.m_CharacterHandler.SendGetWeaponInfo();
        // Saves the hero's mount id, then sets it to 0 and resets the mount so the hero stands
        // unmounted while weapons are previewed; OnClose writes the saved id back.
        mountId = (uint)Hero.MyHero.Controller.GetLocatable<Unit>().GetI32Value((uint)ACTOR_INT_FIELDS.ACTOR_FIELD_INT_MOUNTID);
        Hero.MyHero.SetI32Value((uint)ACTOR_INT_FIELDS.ACTOR_FIELD_INT_MOUNTID, 0);
        Hero.MyHero.Controller.ResetMount();
        // Each opening starts on the base look and the first duration, whatever was chosen last
        // time.
        m_TargetSelectDecorateId = 0;
        m_TargetSelectWeaponTimeId = 0;
        //7天限免 30天限免
        texts[0].text = string.Format(DataManager.GetStringLangById(400000931), 7);
        texts[1].text = string.Format(DataManager.GetStringLangById(400000931), 30);
        gridWeaponDecorate.AutoSelect = true;
        // Subscribed on every open and removed in OnClose; if OnClose were skipped, the next open
        // would add the handler a second time and each selection would run ShowWeaponInfo twice.
        gridWeaponDecorate._OnSelect += OnItemSelectChange;
        base.OnOpen();
        // Scrolls back to the start and clears the auto-buy tick, so auto-buy never carries over
        // between openings.
        sa.value = 0;
        gouXuanObj.SetActive(false);
        autoBuy = 0;

    }
    /// <summary>
    /// The remaining time is rebuilt every frame, but only while the time label is active in the
    /// hierarchy and a row has been shown.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if(weaponTime_lbl.gameObject.activeInHierarchy&&this.currentWeaponDecorateStruct!=null)
            weaponTime_lbl.text = GetTimeString();
    }
    /// <summary>
    /// Works out the remaining time of a timed unlock from the handler's weapon record and the
    /// struct's start time. Duration type 0 lasts 604800 s and type 1 lasts 2592000 s; any other
    /// type lasts 0 s, so it reads as about to expire. For example, type 0 with 100000 s elapsed
    /// leaves 504800 s, which is 5 days (432000) and 20 hours (72800 / 3600).
    /// </summary>
    string GetTimeString()
    {
        CharacterHandler.CharacterWeapon weapon;
        if(!GameSession.Instance.m_CharacterHandler.m_weapons.TryGetValue(currentWeaponDecorateStruct.weaponDecorateId,out weapon))
        {
            // Without a handler record for this weapon nothing is shown.
            return string.Empty;
        }
        uint alltime = 0;
        if (weapon.unlockType == 0)//7天
        {
            alltime = 604800;
        }
        else if (weapon.unlockType == 1)//30天
        {
            alltime = 2592000;
        }
        uint elapsed = Hero.MyHero.GameServerTime - currentWeaponDecorateStruct.time;
        // The remainder is clamped to 0 once the elapsed time reaches the full duration, so a
        // finished period shows the expiring text instead of a large wrapped number.
        uint time = elapsed < alltime ? alltime - elapsed : 0;
        // Under one hour left, the expiring text replaces the day/hour text.
        if (time < 3600)//小于1小时的显示即将过期
        {
            return DataManager.GetStringLangById(40000115);
        }
        uint day = time / 86400;
        uint hour = time % 86400 / 3600;
        // Built from a prefix string, the day count in the shared day format, the hour number and
        // a suffix string.
        return DataManager.GetStringLangById(98307014) + string.Format(DataManager.GetStringLangById(400000931), day) + hour + DataManager.GetStringLangById(98335098);
    }
    /// <summary>
    /// Handler for grid selection. A null selection clears all three selection fields and leaves
    /// the panels as they are; otherwise the row's struct becomes the shown one.
    /// </summary>
    void OnItemSelectChange(UIItemSlot selectItem)
    {
        if (selectItem == null)
        {
            m_TargetSelectWeaponId = 0;
            m_TargetSelectDecorateId = 0;
            m_TargetSelectWeaponTimeId = 0;
            return;
        }
        m_TargetSelectWeaponId = selectItem.GetItemData<WeaponDecorateStruct>().weaponDecorateId;
        ShowWeaponInfo(selectItem.GetItemData<WeaponDecorateStruct>());
    }
    /// <summary>
    /// Shows only the button set whose index equals ind; an ind past the end of buttonsObj hides
    /// them all.
    /// </summary>
    void SetButtonObj(uint ind)
    {
        for (uint i = 0; i < buttonsObj.Length; i++)
        {
            if (i == ind)
            {
                buttonsObj[i].SetActive(true);
            }
            else
            {
                buttonsObj[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// Redraws the whole detail area for the selected weapon and the chosen slot and duration. A
    /// null argument reuses currentWeaponDecorateStruct, which is how the click handlers refresh
    /// the view. The preview model is closed and reopened before drawing, so any earlier weapon or
    /// effect does not stay on it.
    /// </summary>
    public void ShowWeaponInfo(WeaponDecorateStruct weaponDecorateStruct=null)
    {
        if (m_TargetSelectWeaponId == 0)
            return;
        if (weaponDecorateStruct != null)
        {
            this.currentWeaponDecorateStruct = weaponDecorateStruct;
        }
        else
        {
            weaponDecorateStruct = this.currentWeaponDecorateStruct;
        }
        WeaponDecorate wdObj = null;
        if (WeaponDecorate.mTemplateList.TryGetValue(m_TargetSelectWeaponId, out wdObj))
        {
            m_Model.Close();
            m_Model.Open();
            m_Model.DrawPlayerModel(wdObj.resource, m_TargetSelectDecorateId);
            SetButtonObj(m_TargetSelectDecorateId);

            weaponDecorateName_lbl.text = DataManager.GetStringLangById(wdObj.nameId);
            weaponDecorateDes_lbl.text = DataManager.GetStringLangById(wdObj.desId);
            // Lock icon 0 tracks the base look. Icons 1 and 2 stay locked unless their slot flag
            // is set and the base look is unlocked as well, so a locked base always shows all
            // three as locked.
            if (weaponDecorateStruct.lockType != WeaponUnLockType.Lock)
            {
                lockObjs[0].gameObject.SetActive(false);
            }
            else
            {
                lockObjs[0].gameObject.SetActive(true);
            }
            if (weaponDecorateStruct.isLockDecorate1 != 0 && weaponDecorateStruct.lockType != WeaponUnLockType.Lock)
            {
                lockObjs[1].gameObject.SetActive(false);
            }
            else
            {
                lockObjs[1].gameObject.SetActive(true);
            }
            if (weaponDecorateStruct.isLockDecorate2 != 0 && weaponDecorateStruct.lockType != WeaponUnLockType.Lock)
            {
                lockObjs[2].gameObject.SetActive(false);
            }
            else
            {
                lockObjs[2].gameObject.SetActive(true);
            }
            // att is indexed by attribute id and fed to GetFighting; attribute ids of 15 or more
            // are still listed in attrGrid but do not count toward the fight value.
            uint[] att=new uint[15];
            List<UIItemData> attdatalist=new List<UIItemData>();
            for (int i = 0; i < WeaponDecorateFight.mTemplateList.Count; i++)
            {
                // Takes the first attribute row whose weapon resource and slot match the current
                // view; the break stops at that row, so later matching rows are never read.
                if (WeaponDecorateFight.mTemplateList[i].weaponid == wdObj.resource && WeaponDecorateFight.mTemplateList[i].sfx == m_TargetSelectDecorateId)
                {
                    for (int j = 0; j < WeaponDecorateFight.mTemplateList[i].atrtype.Length; j++)
                    {
                        if (WeaponDecorateFight.mTemplateList[i].atrtype[j] != 0)
                        {
                            WeaponDecorateAttData attData = new WeaponDecorateAttData();
                            attData.attid = WeaponDecorateFight.mTemplateList[i].atrtype[j];
                            attData.attvalue = WeaponDecorateFight.mTemplateList[i].atrValue[j];
                            attData.valuePercent = WeaponDecorateFight.mTemplateList[i].atrPercent[j];
                            if (attData.attid < att.Length)
                            {
                            att[attData.attid] = attData.attvalue;
                            }
                            attdatalist.Add(attData);
                        }
                    }
                    break;
                }
            }
            attrGrid.DataProvider = attdatalist;
            fightlbl.text = DataManager.GetFighting(att).ToString();

            // While the base look is locked, each duration red point shows whether the hero holds
            // enough of the unlock item for that duration, and slot red point 0 lights if any
            // duration can be paid for. Once the base look is unlocked, isCanLock stays false and
            // red point 0 goes off.
            bool isCanLock = false;
            if (weaponDecorateStruct.lockType == WeaponUnLockType.Lock)
            {
                for (int i = 0; i < selectDecorate_redPoints.Length; i++)
                {
                    selectWeaponTime_redPoints[i].SetActive(false);
                }
                if (Hero.MyHero.GetItemStorage().GetItemCount(wdObj.needItemid, false) >= wdObj.needItemNum1)
                {
                    selectWeaponTime_redPoints[0].SetActive(true);
                    isCanLock = true;
                }
                if (Hero.MyHero.GetItemStorage().GetItemCount(wdObj.needItemid, false) >= wdObj.needItemNum2)
                {
                    selectWeaponTime_redPoints[1].SetActive(true);
                    isCanLock = true;
                }
                if (Hero.MyHero.GetItemStorage().GetItemCount(wdObj.needItemid, false) >= wdObj.needItemNum3)
                {
                    selectWeaponTime_redPoints[2].SetActive(true);
                    isCanLock = true;
                }
            }
            selectDecorate_redPoints[0].SetActive(isCanLock);
            // Slot red points light only when the base look is unlocked, the slot is not yet
            // unlocked and IsCanLock says the requirement is met. Here an unlocked slot is
            // detected by the flag being exactly 1, while other checks treat any non-zero value as
            // unlocked.
            if (weaponDecorateStruct.lockType != WeaponUnLockType.Lock)
            {
                for (int i = 1; i <= 2; i++)
                {
                    if (i == 1 && weaponDecorateStruct.isLockDecorate1 == 1)
                    {
                        selectDecorate_redPoints[i].SetActive(false);
                        continue;
                    }
                    if (i == 2 && weaponDecorateStruct.isLockDecorate2 == 1)
                    {
                        selectDecorate_redPoints[i].SetActive(false);
                        continue;
                    }
                    if (IsCanLock(wdObj, i))
                    {
                        selectDecorate_redPoints[i].SetActive(true);
                    }
                    else
                    {
                        selectDecorate_redPoints[i].SetActive(false);
                    }
                }
            }
            else
            {
                for (int i = 1; i <= 2; i++)
                {
                    selectDecorate_redPoints[i].SetActive(false);
                }
            }

            // Base look view: an unlocked look shows the equip button, and a timed unlock also
            // shows the live time label, while a locked look shows the unlock item cost for the
            // chosen duration.
            if (m_TargetSelectDecorateId == 0)
            {
                weaponGrid.SetActive(true);
                decorateGrid.SetActive(false);
                if (weaponDecorateStruct.lockType == WeaponUnLockType.UnLockAndTime)
                {
                    haveWeaponGrid.SetActive(true);
                    weaponTime_lbl.gameObject.SetActive(true);
                    notHaveWeaponGrid.SetActive(false);
                    // The base look counts as equipped only when the handler's current weapon is
                    // this one with neither slot flag set; equipping a slot on the same weapon
                    // turns this button back to plain equip.
                    if (GameSession.Instance.m_CharacterHandler.currentWeaponDecorateStruct.weaponDecorateId == m_TargetSelectWeaponId && GameSession.Instance.m_CharacterHandler.currentWeaponDecorateStruct.isLockDecorate1 == 0 && GameSession.Instance.m_CharacterHandler.currentWeaponDecorateStruct.isLockDecorate2 == 0)
                    {//已装备
                        buttonslbl[0].text = DataManager.GetStringLangById(40000113);
                        buttonSprites[0].spriteName = "AnNiu(Da)";
                    }
                    else
                    {//装备
                        buttonslbl[0].text = DataManager.GetStringLangById(510001291);
                        buttonSprites[0].spriteName = "AnNiu_1";
                    }
                }
                else if (weaponDecorateStruct.lockType == WeaponUnLockType.UnLock)
                {
                    haveWeaponGrid.SetActive(true);
                    weaponTime_lbl.gameObject.SetActive(false);
                    notHaveWeaponGrid.SetActive(false);
                    if (GameSession.Instance.m_CharacterHandler.currentWeaponDecorateStruct.weaponDecorateId == m_TargetSelectWeaponId && GameSession.Instance.m_CharacterHandler.currentWeaponDecorateStruct.isLockDecorate1 == 0 && GameSession.Instance.m_CharacterHandler.currentWeaponDecorateStruct.isLockDecorate2 == 0)
                    {//已装备
                        buttonslbl[0].text = DataManager.GetStringLangById(40000113);
                        buttonSprites[0].spriteName = "AnNiu(Da)";
                    }
                    else
                    {//装备
                        buttonslbl[0].text = DataManager.GetStringLangById(510001291);
                        buttonSprites[0].spriteName = "AnNiu_1";
                    }
                }
                else//未解锁
                {
                    haveWeaponGrid.SetActive(false);
                    notHaveWeaponGrid.SetActive(true);
                    ItemPrototype itemPrototype=null;
                    // Ticks the toggle that matches the chosen duration so the toggle group agrees
                    // with the selection field after a redraw.
                    toggles[m_TargetSelectWeaponTimeId].value=true;
                    uint needednum = 0;
                    // Duration 0 costs needItemNum1, 1 costs needItemNum2, and any larger value
                    // costs needItemNum3.
                    if (m_TargetSelectWeaponTimeId == 0)
                    {
                        needednum = wdObj.needItemNum1;
                    }
                    else if (m_TargetSelectWeaponTimeId == 1)
                    {
                        needednum = wdObj.needItemNum2;
                    }
                    else
                    {
                        needednum = wdObj.needItemNum3;
                    }
                    List<UIItemData> dataneed = new List<UIItemData>();
                    // The cost grid stays empty if no item data can be made for needItemid;
                    // bConsume marks the shown item as one that will be used up.
                    UIGameItemData gameItemData = Item.CreateGameItemData(wdObj.needItemid, needednum);
                    if (gameItemData != null)
                    {
                        gameItemData.bConsume = true;
                        dataneed.Add(gameItemData);
                    }
                    gridNeed.DataProvider = dataneed;
                }
            }
            else if (m_TargetSelectDecorateId == 1)
            {
                // Slot 1 view. An unlocked slot hides the requirement block and shows equip or
                // equipped. It counts as equipped only when the handler's current weapon is this
                // one and has slot 1 flagged; otherwise the button reads equip.
                if (weaponDecorateStruct.isLockDecorate1 != 0 && weaponDecorateStruct.lockType != WeaponUnLockType.Lock)
                {
                    weaponGrid.SetActive(false);
                    decorateGrid.SetActive(true);
                    decorateObj.SetActive(false);
                    if (GameSession.Instance.m_CharacterHandler.currentWeaponDecorateStruct.weaponDecorateId != m_TargetSelectWeaponId || (GameSession.Instance.m_CharacterHandler.currentWeaponDecorateStruct.weaponDecorateId == m_TargetSelectWeaponId && GameSession.Instance.m_CharacterHandler.currentWeaponDecorateStruct.isLockDecorate1 == 0))
                    {//装备                
                        buttonslbl[1].text = DataManager.GetStringLangById(510001291);
                        buttonSprites[1].spriteName = "AnNiu_1";
                    }
                    else
                    {//已装备
                        buttonslbl[1].text = DataManager.GetStringLangById(40000113);
                        buttonSprites[1].spriteName = "AnNiu(Da)";
                    }

                }
                else
                {
                    // A locked slot 1, or any slot while the base look is locked, shows the
                    // requirement for the template's unlockNeedType against sfx1Need. The same
                    // progress measures are used in IsCanLock.
                    weaponGrid.SetActive(false);
                    decorateGrid.SetActive(true);
                    decorateObj.SetActive(true);
                    decorateName_lbl.text = DataManager.GetStringLangById(wdObj.nameId);
                    // Progress is the count of perStarLevel[2]. When the star data or that entry
                    // is missing, it shows as 0 in red.
                    if (wdObj.unlockNeedType == 1)//星级
                    {
                        decorateDes_lbl.text = string.Format(DataManager.GetStringLangById(40000111), wdObj.sfx1Need);
                        if (Hero.MyHero.m_CharacterStar != null && Hero.MyHero.m_CharacterStar.perStarLevel != null && Hero.MyHero.m_CharacterStar.perStarLevel[2] != null)
                        {
                            if (Hero.MyHero.m_CharacterStar.perStarLevel[2].Count >= wdObj.sfx1Need)
                            {
                                // NGUI colour tags: the grey outer colour wraps the text, and when
                                // the hero falls short the current value alone is wrapped in red.
                                // For example, 3 of 5 gives [3A3A3AFF][FF0000FF]3[-]/5[-].
                                decorateNeedNum_lbl.text = "[3A3A3AFF]" + Hero.MyHero.m_CharacterStar.perStarLevel[2].Count + "/" + wdObj.sfx1Need + "[-]";
                            }
                            else
                            {
                                decorateNeedNum_lbl.text = "[3A3A3AFF][FF0000FF]" + Hero.MyHero.m_CharacterStar.perStarLevel[2].Count + "[-]/" + wdObj.sfx1Need + "[-]";
                            }
                        }
                        else
                        {
                            decorateNeedNum_lbl.text = "[3A3A3AFF][FF0000FF]" + 0 + "[-]/" + wdObj.sfx1Need + "[-]";
                        }
                    }
                    else if (wdObj.unlockNeedType == 2)//宝石
                    {
                        decorateDes_lbl.text = string.Format(DataManager.GetStringLangById(40000119), wdObj.sfx1Need);
                        int starNum = 0;
                        // Progress is the sum of the counts of every non-null perStarLevel entry;
                        // missing star data counts as 0.
                        if (Hero.MyHero.m_CharacterStar != null && Hero.MyHero.m_CharacterStar.perStarLevel != null)
                        {
                            for (int i = 0; i < Hero.MyHero.m_CharacterStar.perStarLevel.Length; i++)
                            {
                                if (Hero.MyHero.m_CharacterStar.perStarLevel[i] != null)
                                {
                                    starNum = starNum + Hero.MyHero.m_CharacterStar.perStarLevel[i].Count;
                                }
                            }
                        }
                        if (starNum >= wdObj.sfx1Need)
                        {
                            decorateNeedNum_lbl.text = "[3A3A3AFF]" + starNum + "/" + wdObj.sfx1Need + "[-]";
                        }
                        else
                        {
                            decorateNeedNum_lbl.text = "[3A3A3AFF][FF0000FF]" + starNum + "[-]/" + wdObj.sfx1Need + "[-]";
                        }
                    }
                    else if (wdObj.unlockNeedType == 3)//强化
                    {
                        decorateDes_lbl.text = string.Format(DataManager.GetStringLangById(40000120), wdObj.sfx1Need);
                        uint teamLevel = 0;
                        // Progress is the sum of the strengthen levels of the items found at each
                        // slot in ItemDef.itemPartsSort; empty slots add nothing.
                        for (uint x = 0; x < ItemDef.itemPartsSort.Length; x++)
                        {
                            Item item = Hero.MyHero.GetItemStorage().GetItem((uint)ItemDef.itemPartsSort[x]);

                            if (item != null)
                            {
                                teamLevel += item.GetEquipStrengthenLevel();
                            }
                        }
                        if (teamLevel >= wdObj.sfx1Need)
                        {
                            decorateNeedNum_lbl.text = "[3A3A3AFF]" + teamLevel + "/" + wdObj.sfx1Need + "[-]";
                        }
                        else
                        {
                            decorateNeedNum_lbl.text = "[3A3A3AFF][FF0000FF]" + teamLevel + "[-]/" + wdObj.sfx1Need + "[-]";
                        }
                    }
                    else if (wdObj.unlockNeedType == 4)//宝石镶嵌
                    {
                        decorateDes_lbl.text = string.Format(DataManager.GetStringLangById(40000121), wdObj.sfx1Need);
                        uint sumLv = 0;
                        // Progress is the sum of the prototype levels of every gem id on each
                        // equipped item; ids with no prototype entry add nothing.
                        for (uint i = 0; i < ItemDef.itemPartsSort.Length; i++)
                        {
                            Item itemEquip = Hero.MyHero.GetItemStorage().GetItem((uint)ItemDef.itemPartsSort[i]);
                            if (itemEquip != null)
                            {
                                for (int j = 0; j < itemEquip.m_gemId.Length; j++)
                                {
                                    ItemPrototype proto = null;
                                    if (ItemPrototype.mTemplateList.TryGetValue(itemEquip.m_gemId[j], out proto))
                                    {
                                        sumLv = sumLv + proto.level;
                                    }
                                }
                            }
                        }
                        if (sumLv >= wdObj.sfx1Need)
                        {
                            decorateNeedNum_lbl.text = "[3A3A3AFF]" + sumLv + "/" + wdObj.sfx1Need + "[-]";
                        }
                        else
                        {
                            decorateNeedNum_lbl.text = "[3A3A3AFF][FF0000FF]" + sumLv + "[-]/" + wdObj.sfx1Need + "[-]";
                        }	
                    }
                    else if (wdObj.unlockNeedType == 5)//等级
                    {
                        decorateDes_lbl.text = string.Format(DataManager.GetStringLangById(40000122),wdObj.sfx1Need);
                        // Progress is the hero's level.
                        int masterlevel = Hero.MyHero.Level;
                        if (masterlevel >= wdObj.sfx1Need)
                        {
                            decorateNeedNum_lbl.text = "[3A3A3AFF]" + masterlevel + "/" + wdObj.sfx1Need + "[-]";
                        }
                        else
                        {
                            decorateNeedNum_lbl.text = "[3A3A3AFF][FF0000FF]" + masterlevel + "[-]/" + wdObj.sfx1Need + "[-]";
                        }
                    }
                    buttonslbl[1].text = DataManager.GetStringLangById(98335265);//解锁
                }
            }
            else if (weaponDecorateStruct.isLockDecorate2 != 0 && weaponDecorateStruct.lockType != WeaponUnLockType.Lock)
            {
                {
                    weaponGrid.SetActive(false);
                    decorateGrid.SetActive(true);
                    decorateObj.SetActive(false);
                    if (GameSession.Instance.m_CharacterHandler.currentWeaponDecorateStruct.weaponDecorateId != m_TargetSelectWeaponId || (GameSession.Instance.m_CharacterHandler.currentWeaponDecorateStruct.weaponDecorateId == m_TargetSelectWeaponId && GameSession.Instance.m_CharacterHandler.currentWeaponDecorateStruct.isLockDecorate2 == 0))
                    {//装备                
                        buttonslbl[1].text =  DataManager.GetStringLangById(510001291);
                        buttonSprites[1].spriteName = "AnNiu_1";
                    }
                    else
                    {//已装备
                        buttonslbl[1].text = DataManager.GetStringLangById(40000113);
                        buttonSprites[1].spriteName = "AnNiu(Da)";
                    }

                }
            }
            else
            {
                // Slot 2 still locked, or the base look locked: the same requirement display as
                // slot 1, but measured against sfx2Need.
                weaponGrid.SetActive(false);
                decorateGrid.SetActive(true);
                decorateObj.SetActive(true);
                decorateName_lbl.text = DataManager.GetStringLangById(wdObj.nameId);
                decorateDes_lbl.text = string.Format(DataManager.GetStringLangById(40000111), wdObj.sfx2Need);
                if (wdObj.unlockNeedType == 1)//星级
                {
                    decorateDes_lbl.text = string.Format(DataManager.GetStringLangById(40000111), wdObj.sfx2Need);
                    if (Hero.MyHero.m_CharacterStar != null && Hero.MyHero.m_CharacterStar.perStarLevel != null && Hero.MyHero.m_CharacterStar.perStarLevel[2] != null)
                    {
                        if (Hero.MyHero.m_CharacterStar.perStarLevel[2].Count >= wdObj.sfx2Need)
                        {
                            decorateNeedNum_lbl.text = "[3A3A3AFF]" + Hero.MyHero.m_CharacterStar.perStarLevel[2].Count + "/" + wdObj.sfx2Need + "[-]";
                        }
                        else
                        {
                            decorateNeedNum_lbl.text = "[3A3A3AFF][FF0000FF]" + Hero.MyHero.m_CharacterStar.perStarLevel[2].Count + "[-]/" + wdObj.sfx2Need + "[-]";
                        }
                    }
                    else
                    {
                        decorateNeedNum_lbl.text = "[3A3A3AFF][FF0000FF]" + 0 + "[-]/" + wdObj.sfx2Need + "[-]";
                    }
                }
                else if (wdObj.unlockNeedType == 2)//宝石
                {
                    decorateDes_lbl.text = string.Format(DataManager.GetStringLangById(40000119), wdObj.sfx2Need);
                    int starNum = 0;
                    if (Hero.MyHero.m_CharacterStar != null && Hero.MyHero.m_CharacterStar.perStarLevel != null)
                    {
                        for (int i = 0; i < Hero.MyHero.m_CharacterStar.perStarLevel.Length; i++)
                        {
                            if (Hero.MyHero.m_CharacterStar.perStarLevel[i] != null)
                            {
                                starNum = starNum + Hero.MyHero.m_CharacterStar.perStarLevel[i].Count;
                            }
                        }
                    }
                    if (starNum >= wdObj.sfx2Need)
                    {
                        decorateNeedNum_lbl.text = "[3A3A3AFF]" + starNum + "/" + wdObj.sfx2Need + "[-]";
                    }
                    else
                    {
                        decorateNeedNum_lbl.text = "[3A3A3AFF][FF0000FF]" + starNum + "[-]/" + wdObj.sfx2Need + "[-]";
                    }
                }
                else if (wdObj.unlockNeedType == 3)//强化
                {
                    decorateDes_lbl.text = string.Format(DataManager.GetStringLangById(40000120), wdObj.sfx2Need);
                    uint teamLevel = 0;
                    for (uint x = 0; x < ItemDef.itemPartsSort.Length; x++)
                    {
                        Item item = Hero.MyHero.GetItemStorage().GetItem((uint)ItemDef.itemPartsSort[x]);

                        if (item != null)
                        {
                            teamLevel += item.GetEquipStrengthenLevel();
                        }
                    }
                    if (teamLevel >= wdObj.sfx2Need)
                    {
                        decorateNeedNum_lbl.text = "[3A3A3AFF]" + teamLevel + "/" + wdObj.sfx2Need + "[-]";
                    }
                    else
                    {
                        decorateNeedNum_lbl.text = "[3A3A3AFF][FF0000FF]" + teamLevel + "[-]/" + wdObj.sfx2Need + "[-]";
                    }
                }
                else if (wdObj.unlockNeedType == 4)//宝石镶嵌
                {
                    decorateDes_lbl.text = string.Format(DataManager.GetStringLangById(40000121), wdObj.sfx2Need);
                    uint sumLv = 0;
                    for (uint i = 0; i < ItemDef.itemPartsSort.Length; i++)
                    {
                        Item itemEquip = Hero.MyHero.GetItemStorage().GetItem((uint)ItemDef.itemPartsSort[i]);
                        if (itemEquip != null)
                        {
                            for (int j = 0; j < itemEquip.m_gemId.Length; j++)
                            {
                                ItemPrototype proto = null;
                                if (ItemPrototype.mTemplateList.TryGetValue(itemEquip.m_gemId[j], out proto))
                                {
                                    sumLv = sumLv + proto.level;
                                }
                            }
                        }
                    }
                    if (sumLv >= wdObj.sfx2Need)
                    {
                        decorateNeedNum_lbl.text = "[3A3A3AFF]" + sumLv + "/" + wdObj.sfx2Need + "[-]";
                    }
                    else
                    {
                        decorateNeedNum_lbl.text = "[3A3A3AFF][FF0000FF]" + sumLv + "[-]/" + wdObj.sfx2Need + "[-]";
                    }
                }
                else if (wdObj.unlockNeedType == 5)//等级
                {
                    decorateDes_lbl.text = string.Format(DataManager.GetStringLangById(40000122), wdObj.sfx2Need);
                    int masterlevel = Hero.MyHero.Level;
                    if (masterlevel >= wdObj.sfx2Need)
                    {
                        decorateNeedNum_lbl.text = "[3A3A3AFF]" + masterlevel + "/" + wdObj.sfx2Need + "[-]";
                    }
                    else
                    {
                        decorateNeedNum_lbl.text = "[3A3A3AFF][FF0000FF]" + masterlevel + "[-]/" + wdObj.sfx2Need + "[-]";
                    }
                }
                buttonslbl[1].text = DataManager.GetStringLangById(98335265);//解锁
            }
        } 
    }
    /// <summary>
    /// Undoes everything the form changed on the hero. It clears the list and slot effects, resets
    /// the hero's weapon and weapon effect, returns the side panel and arrow to the shown position
    /// and restores the saved mount. It then unsubscribes the selection handler, clears the
    /// selection and closes the preview model.
    /// </summary>
    protected override void OnClose()
    {
        SetSfxAll();
        Hero.MyHero.Controller.ResetWeapon(false, true);
        Hero.MyHero.Controller.ResetWeaponEffect(false, true);
        gbRPanel.transform.localPosition = m_oldPos;
        gbDir.transform.localEulerAngles = new Vector3(0, 0, 0);

        Hero.MyHero.SetI32Value((uint)ACTOR_INT_FIELDS.ACTOR_FIELD_INT_MOUNTID, (int)mountId);
        Hero.MyHero.Controller.ResetMount();
        base.OnClose();
        gridWeaponDecorate._OnSelect -= OnItemSelectChange;
        m_TargetSelectWeaponId = 0;
        m_TargetSelectDecorateId = 0;
        m_TargetSelectWeaponTimeId = 0;

        m_Model.Close();
    }
    /// <summary>
    /// Slides the side panel between its shown and hidden positions over 0.5 s and turns the arrow
    /// to match. x above 180 counts as hidden, so while the panel is moving it is treated as shown.
    /// </summary>
    void OnClickCloseMout()
    {
        if (gbRPanel.transform.localPosition.x > 180)
        {
            TweenPosition.Begin(gbRPanel, 0.5f, m_oldPos);
            gbDir.transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            TweenPosition.Begin(gbRPanel, 0.5f, m_HidPos);
            gbDir.transform.localEulerAngles =new Vector3(0,180,0);
        }
    }
    /// <summary>
    /// The three weapon buttons choose the base look or effect slot 1 or 2 and set the duration
    /// back to the first before redrawing.
    /// </summary>
    void OnClickWeapon1()
    {
        m_TargetSelectDecorateId = 0;
        m_TargetSelectWeaponTimeId = 0;
        ShowWeaponInfo();
    }
    void OnClickWeapon2()
    {
        m_TargetSelectDecorateId = 1;
        m_TargetSelectWeaponTimeId = 0;
        ShowWeaponInfo();
    }
    void OnClickWeapon3()
    {
        m_TargetSelectDecorateId = 2;
        m_TargetSelectWeaponTimeId = 0;
        ShowWeaponInfo();
    }
    /// <summary>
    /// The three duration choices change only the duration, so the chosen slot stays put.
    /// </summary>
    void OnClickChoose1()
    {
        m_TargetSelectWeaponTimeId = 0;
        ShowWeaponInfo();
    }
    void OnClickChoose2()
    {
        m_TargetSelectWeaponTimeId = 1;
        ShowWeaponInfo();
    }
    void OnClickChoose3()
    {
        m_TargetSelectWeaponTimeId = 2;
        ShowWeaponInfo();
    }

    /// <summary>
    /// Sends the base-look unlock for the chosen duration. Without auto-buy, it first checks the
    /// hero's count of the unlock item against that duration's need and shows a message instead of
    /// sending when short; with auto-buy on, the request is sent without that check.
    /// </summary>
    void OnClickSelectWeapon1()
    {
        WeaponDecorate wdObj = null;
        if (WeaponDecorate.mTemplateList.TryGetValue(m_TargetSelectWeaponId, out wdObj))
        {
            if (autoBuy == 0)
            {
                if ((m_TargetSelectWeaponTimeId == 0 && Hero.MyHero.GetItemStorage().GetItemCount(wdObj.needItemid, false) < wdObj.needItemNum1) ||
                    (m_TargetSelectWeaponTimeId == 1 && Hero.MyHero.GetItemStorage().GetItemCount(wdObj.needItemid, false) < wdObj.needItemNum2) ||
                    (m_TargetSelectWeaponTimeId == 2 && Hero.MyHero.GetItemStorage().GetItemCount(wdObj.needItemid, false) < wdObj.needItemNum3))
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000116), true);
                    return;
                }
            }
            GameSession.Instance.m_CharacterHandler.SendUnlockWeapon(m_TargetSelectWeaponId, m_TargetSelectWeaponTimeId, autoBuy);
        }
        
    }
    /// <summary>
    /// The tick mark's visibility and autoBuy are switched together, so the flag always matches
    /// what is shown.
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
    /// Clears every effect, then lights only the slot at the grid's current SelectIndex. A missing
    /// child or a child without the slot component is skipped.
    /// </summary>
    public void SetSfx()
    {
        SetSfxAll();
        Transform tItem = gridWeaponDecorate.GetChild(gridWeaponDecorate.SelectIndex);
        if (tItem != null)
        {
            WeaponDecorateItemSlot slot = tItem.GetComponent<WeaponDecorateItemSlot>();
            if (slot != null)
            {
                slot.SetSfx(true);
            }
        }
    }
    /// <summary>
    /// Turns off the effect on each list slot up to the DataProvider count, skipping any missing
    /// child, and hides both slot effect objects.
    /// </summary>
    void SetSfxAll()
    {
        for (int i = 0; i < gridWeaponDecorate.DataProvider.Count; i++)
        {
            Transform tItem = gridWeaponDecorate.GetChild(i);
            if (tItem != null)
            {
                WeaponDecorateItemSlot slot = tItem.GetComponent<WeaponDecorateItemSlot>();
                if (slot != null)
                {
                    slot.SetSfx(false);
                }
            }
        }
        sfxObjs[0].SetActive(false);
        sfxObjs[1].SetActive(false);
    }
    /// <summary>
    /// Equip button for the base look. If the base look is already equipped, it sends 3 and shows
    /// one message; otherwise it lights the selected list slot, sends 0 and shows the other
    /// message.
    /// </summary>
    void OnClickSelectWeapon2()
    {
        if (GameSession.Instance.m_CharacterHandler.currentWeaponDecorateStruct.weaponDecorateId == m_TargetSelectWeaponId && GameSession.Instance.m_CharacterHandler.currentWeaponDecorateStruct.isLockDecorate1 == 0 && GameSession.Instance.m_CharacterHandler.currentWeaponDecorateStruct.isLockDecorate2 == 0)
        {//已装备
            GameSession.Instance.m_CharacterHandler.SendEquipWeaponSfx(m_TargetSelectWeaponId, 3);
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000118), true);
        }
        else
        {
            SetSfx();
            GameSession.Instance.m_CharacterHandler.SendEquipWeaponSfx(m_TargetSelectWeaponId, 0);
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000117), true); 
        }
    }
    /// <summary>
    /// Static check of whether the hero meets a weapon's slot unlock requirement: ind 1 uses
    /// sfx1Need and any other value uses sfx2Need. The progress measures per unlockNeedType are the
    /// same as the ones ShowWeaponInfo displays. A missing star record counts as not met, and an
    /// unknown type returns false.
    /// </summary>
    public static bool IsCanLock(WeaponDecorate weaponDecorate,int ind)
    {
        uint name=0;
        if (ind == 1)
        {
            name = weaponDecorate.sfx1Need;
        }
        else
        {
            name = weaponDecorate.sfx2Need;
        }
        if (weaponDecorate.unlockNeedType == 1)//星级
        {
            if (Hero.MyHero.m_CharacterStar != null && Hero.MyHero.m_CharacterStar.perStarLevel != null && Hero.MyHero.m_CharacterStar.perStarLevel[2] != null)
            {
                if (Hero.MyHero.m_CharacterStar.perStarLevel[2].Count >= name)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else if (weaponDecorate.unlockNeedType == 2)//宝石
        {
            int starNum = 0;
            if (Hero.MyHero.m_CharacterStar != null && Hero.MyHero.m_CharacterStar.perStarLevel != null)
            {
                for (int i = 0; i < Hero.MyHero.m_CharacterStar.perStarLevel.Length; i++)
                {
                    if (Hero.MyHero.m_CharacterStar.perStarLevel[i] != null)
                    {
                        starNum = starNum + Hero.MyHero.m_CharacterStar.perStarLevel[i].Count;
                    }
                }
            }
            if (starNum >= name)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (weaponDecorate.unlockNeedType == 3)//强化
        {
            uint teamLevel = 0;
            for (uint i = 0; i < ItemDef.itemPartsSort.Length; i++)
            {
                Item item = Hero.MyHero.GetItemStorage().GetItem((uint)ItemDef.itemPartsSort[i]);
                if (item != null)
                {
                    teamLevel += item.GetEquipStrengthenLevel();
                }
            }
            if (teamLevel >= name)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (weaponDecorate.unlockNeedType == 4)//宝石镶嵌
        {
            uint sumLv = 0;
            for (uint i = 0; i < ItemDef.itemPartsSort.Length; i++)
            {
                Item itemEquip = Hero.MyHero.GetItemStorage().GetItem((uint)ItemDef.itemPartsSort[i]);
                if (itemEquip != null)
                {
                    for (int j = 0; j < itemEquip.m_gemId.Length; j++)
                    {
                        ItemPrototype proto = null;
                        if (ItemPrototype.mTemplateList.TryGetValue(itemEquip.m_gemId[j], out proto))
                        {
                            sumLv = sumLv + proto.level;
                        }
                    }
                }
            }
            if (sumLv >= name)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (weaponDecorate.unlockNeedType == 5)//等级
        {
            int masterlevel = Hero.MyHero.Level;
            if (masterlevel >= name)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Slot button. The branches are tried in order: unlock slot 1, unlock slot 2, show the
    /// not-enough message, then equip or unequip. An unlock is sent only when the base look is
    /// unlocked, the slot is still locked and IsCanLock passes. The unlock request takes 0 for slot
    /// 1 and 1 for slot 2, and the matching slot effect is shown.
    /// </summary>
    void OnClickSelectDecorate()
    {
        WeaponDecorate wdObj = null;
        if (!WeaponDecorate.mTemplateList.TryGetValue(m_TargetSelectWeaponId, out wdObj))
        {
            return;
        }
        if (m_TargetSelectDecorateId == 1 && currentWeaponDecorateStruct.isLockDecorate1 == 0 && IsCanLock(wdObj, 1) && currentWeaponDecorateStruct.lockType != WeaponUnLockType.Lock)//解锁
        {
            GameSession.Instance.m_CharacterHandler.SendUnlockWeaponSfx(m_TargetSelectWeaponId, 0);
            SetSfxAll();
            sfxObjs[0].SetActive(true);
        }
        else if (m_TargetSelectDecorateId == 2 && currentWeaponDecorateStruct.isLockDecorate2 == 0 && IsCanLock(wdObj, 2) && currentWeaponDecorateStruct.lockType != WeaponUnLockType.Lock)//解锁
        {
            GameSession.Instance.m_CharacterHandler.SendUnlockWeaponSfx(m_TargetSelectWeaponId, 1);
            SetSfxAll();
            sfxObjs[1].SetActive(true);
        }
        else if(currentWeaponDecorateStruct.lockType == WeaponUnLockType.Lock || (m_TargetSelectDecorateId == 1 && currentWeaponDecorateStruct.isLockDecorate1 == 0) || (m_TargetSelectDecorateId == 2 && currentWeaponDecorateStruct.isLockDecorate2 == 0))
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000116), true);
        }
        else 
        {
            // The slot is unlocked. If it is not the equipped slot of this weapon, it is equipped
            // and its effect object is lit. If it already is, 0 is sent and the list slot is lit,
            // which puts the base look back.
            if (GameSession.Instance.m_CharacterHandler.currentWeaponDecorateStruct.weaponDecorateId != m_TargetSelectWeaponId || (GameSession.Instance.m_CharacterHandler.currentWeaponDecorateStruct.weaponDecorateId == m_TargetSelectWeaponId &&( (m_TargetSelectDecorateId == 1 && GameSession.Instance.m_CharacterHandler.currentWeaponDecorateStruct.isLockDecorate1 == 0) || (m_TargetSelectDecorateId == 2 && GameSession.Instance.m_CharacterHandler.currentWeaponDecorateStruct.isLockDecorate2 == 0))))
            {
                GameSession.Instance.m_CharacterHandler.SendEquipWeaponSfx(m_TargetSelectWeaponId, m_TargetSelectDecorateId);
                SetSfxAll();
                sfxObjs[m_TargetSelectDecorateId-1].SetActive(true);
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000117), true); 
            }
            else
            {
                SetSfx();
                GameSession.Instance.m_CharacterHandler.SendEquipWeaponSfx(m_TargetSelectWeaponId, 0);
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000118), true); 
            }
        }
    }
    /// <summary>
    /// Reposition is called after activation so the attribute grid lays out its rows while it is
    /// visible.
    /// </summary>
    void OnClickShowWeaponAtt()
    {
        m_weaponAttObj.SetActive(true);
        attrGrid.Reposition();
    }
    void OnClickCloseWeaponAtt()
    {
        m_weaponAttObj.SetActive(false);
    }
    /// <summary>
    /// Events are ignored while the form is inactive. Weapon data events and all item-storage
    /// changes rebuild the list, because item counts drive the red points and costs. An update
    /// event only calls Dirty(true) and does not rebuild the list here.
    /// </summary>
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (args.Type == MPETypes.WEAPON_DECORATE)
        {
            ReadData();
        }
        else if (args.Type == MPETypes.ITEM_ADD || args.Type == MPETypes.ITEM_REMOVE || args.Type == MPETypes.ITEMSTORAGE_UPGRADE
                || args.Type == MPETypes.ITEMSTORAGE_SWAP || args.Type == MPETypes.ITEMSTORAGE_LOAD || args.Type == MPETypes.ITEM_CHANGE_COUNT)
        {
            ReadData();
        }
        else if (args.Type == MPETypes.WEAPON_DECORATE_UPDATE)
        {
            Dirty(true);
        }
    }
}
