/*
 * Drives the hero's skill bar. Awake maps the serialized SpellCell fields into the 11-slot
 * spellCellBindData array, which OnReset walks to mark cells dirty and FlySpellCell indexes by
 * slot. OnOpen subscribes to the hero's attribute events and hides the mount cell on several map
 * types, and OnClose removes the same two listeners. Item, storage and skill events and certain
 * attribute changes mark the form dirty, and shield changes pop a floating number over the hero.
 * Update times a long press and shows the spell's range after one second.
 */
using UnityEngine;
using ZalleVik;


public class SpellForm : Form
{
    static private SpellForm mInstance = null;
    public static SpellForm Instance { get { return mInstance; } }


    //技能区域的CELL
    public SpellCell inheritSpellCell;//传承技和回城技
    public SpellCell baseSpellCell;//基础技1
    public SpellCell proSkill1SpellCell;//职业技1 
    public SpellCell proSkill2SpellCell;//职业技2 
    public SpellCell mountSpellCell;//坐骑
    public SpellCell proSkill3SpellCell;//职业技3
    public SpellCell healthSpellCell;//健康技能，用来放药品
    public GameObject go_norDirBG;
    public GameObject go_redDirBG;
    public GameObject go_cancelSpell;  //取消普攻等按钮
    /// <summary>
    /// Swaps the normal and red direction backgrounds, so exactly one of them is active afterwards.
    /// </summary>
    public void ShowRedDirBG(bool isShow)
    {
        go_redDirBG.SetActive(isShow);
        go_norDirBG.SetActive(!isShow);
    }


    public enum SpellCellType
    {
        eSpellInherit = 0,          // 传承技能(回城等)
        eSpellRevert,               // 义理技能
        eSpellSkill1,
        eSpellSkill2,
    }

    public float pressTime;         // 长按时间
    public uint pressSpellId;       // 长按技能ID

    public SpellCell talismanSpellCell;         //宝符技能按钮
    /// <summary>
    /// Slot layout: 0 base, 1 inherit, 2-4 profession skills, 5 mount, 6-8 empty, 9 talisman, 10
    /// health. OnReset skips the null slots.
    /// </summary>
    public SpellCell[] spellCellBindData = new SpellCell[11];

    /// <summary>
    /// Both potion searches scan these arrays from the end, so an entry later in a list wins over
    /// an earlier one.
    /// </summary>
    private uint[] normalPotionLst = new uint[] { 10400005, 10400006, 10400007, 10400008, 10400009, 10400010, 10400018 };
    private uint[] specialPotionLst = new uint[] { 10400019, 10400020 };

    protected override void Awake()
    {
        base.Awake();
        mInstance = this;
        if(mountSpellCell!=null)
           mountSpellCell.gameObject.SetActive(false);
        PlayerClass pclass = Hero.MyHero.Class;

        // The order of these assignments defines what each index argument to FlySpellCell refers
        // to.
        spellCellBindData[0] = baseSpellCell;
        spellCellBindData[1] = inheritSpellCell;
        spellCellBindData[2] = proSkill1SpellCell;
        spellCellBindData[3] = proSkill2SpellCell;
        spellCellBindData[4] = proSkill3SpellCell;
        spellCellBindData[5] = mountSpellCell;
        spellCellBindData[6] = null;
        spellCellBindData[7] = null;
        spellCellBindData[8] = null;
        spellCellBindData[9] = talismanSpellCell;
        spellCellBindData[10] = healthSpellCell;

        SetSpellCell();

        // The health cell is hidden on the city map type without skills.
        healthSpellCell.gameObject.SetActive(Hero.MyHero.mapInfo.maptype != (int)MapType.MapTypeCityWithoutSkill);
        talismanSpellCell.gameObject.SetActive(false);
        go_cancelSpell.SetActive(false);
    }

    /// <summary>
    /// Acts only when the requested state differs from the current one. When opening, the mount
    /// cell shows only if CheckCanShowMount allows it; closing hides it.
    /// </summary>
    public void IsOpenSpell(bool isOpen)
    {
        if (gameObject.activeSelf != isOpen)
        {
            gameObject.SetActive(isOpen);
            if (isOpen)
            {
                isOpen = mountSpellCell.CheckCanShowMount();
            }
            mountSpellCell.gameObject.SetActive(isOpen);
        }
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        Hero.MyHero.onAttrDataChanged += myOnAtrDataChanged;
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += OnSelfValueChanged;
        // The mount cell is shown first, then hidden again on labour, guild battle, marriage,
        // skill-less city and marriage PVP maps.
        mountSpellCell.gameObject.SetActive(true);

        if (Hero.MyHero.mapInfo.maptype == (int)MapType.MapTypeLabour ||
            Hero.MyHero.mapInfo.maptype == (int)MapType.MapTypeGuildBattle)
        {
            mountSpellCell.gameObject.SetActive(false);                 //劳动场景隐藏坐骑
        }
        else if (Hero.MyHero.mapInfo.maptype == (int)MapType.MapTypeMarrige)     //结婚场景隐藏坐骑
        {
            mountSpellCell.gameObject.SetActive(false);
        }
        else if (Hero.MyHero.mapInfo.maptype == (int)MapType.MapTypeCityWithoutSkill ||
            Hero.MyHero.mapInfo.maptype == (int)MapType.MapTypeMarriagePVP)     //无技能主城和结婚PVP场景隐藏坐骑
        {
            mountSpellCell.gameObject.SetActive(false);
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        Hero.MyHero.onAttrDataChanged -= myOnAtrDataChanged;
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= OnSelfValueChanged;
    }

    //初始化技能界面，包括技能区和框的设置
    public void SetSpellCell()
    {
        if (Hero.MyHero.m_EquipSpells.Count < 16)
            return;
    }

    private void OnSelfValueChanged(uint attId)
    {
        if (attId == (uint)(UNIT_FIELD_ID.UNIT_FIELD_HP))
        {
            healthSpellCell.RefreshMedicineState();
        }
    }


    /// <summary>
    /// Returns the last ID in the array whose level limit the hero meets and of which the hero
    /// holds at least one, or 0 when none qualifies. For example, a hero owning only 10400006 and
    /// 10400009, and meeting both limits, gets 10400009 from the normal list.
    /// </summary>
    private uint GetUsePotion(uint[] array)
    {
        ItemStorage ist = Hero.MyHero.GetItemStorage();

        uint targetPocket = 0;
        for (int i = array.Length - 1; i >= 0; i--)
        {
            if (Hero.MyHero.Level >= DataManager.GetItemPrototype(array[i]).levelLimit && ist.GetItemCount(array[i]) > 0)
            {
                targetPocket = array[i];
                break;
            }
        }
        return targetPocket;
    }

    /// <summary>
    /// Same backward scan as GetUsePotion but without the item count check, so it picks the last
    /// potion the hero's level allows even if none is owned.
    /// </summary>
    private uint GetShowPotion(uint[] array)
    {
        uint targetPocket = 0;

        ItemStorage ist = Hero.MyHero.GetItemStorage();

        for (int i = array.Length - 1; i >= 0; i--)
        {
            if (Hero.MyHero.Level >= DataManager.GetItemPrototype(array[i]).levelLimit)
            {
                targetPocket = array[i];
                break;
            }
        }
        return targetPocket;
    }

    protected override void OnReset()
    {
        for (int i = 0; i < 11; i++)
        {
            if (spellCellBindData[i] != null)
                spellCellBindData[i].Dirty(true);
        }
    }

    /// <summary>
    /// Returns the index of the highest set bit, or -1 for 0. For example, 8 (binary 1000) shifts
    /// four times and returns 3.
    /// </summary>
    int GetPowerPlayerClass(uint value)
    {
        int i = -1;
        while (value != 0)
        {
            value >>= 1;
            i++;
        }
        return i;
    }
    /// <summary>
    /// A non-zero pressSpellId marks a long press in progress. After more than one second of
    /// accumulated frame time the range effect shows once and both fields reset, so it does not
    /// repeat until a new press sets the ID.
    /// </summary>
    protected override void Update()
    {
        if (pressSpellId != 0)
        {
            pressTime += Time.deltaTime;
            if (pressTime > 1)
            {
                // 显示技能范围
                Hero.MyHero.Controller.ShowSpellRangeEffect(pressSpellId);

                pressTime = 0;
                pressSpellId = 0;
            }
        }
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while the form is inactive.
        if (gameObject.activeSelf == false)
            return;

        MPETypes type = args.Type;
        if (type == MPETypes.ITEM_CHANGE_COUNT ||
            type == MPETypes.ITEM_ADD ||
            type == MPETypes.ITEM_REMOVE ||
            type == MPETypes.ITEMSTORAGE_LOAD ||
            type == MPETypes.ITEMSTORAGE_SWAP)
        {
            Dirty(true);
            SetSpellCell();
        }

        if (type == MPETypes.SKILL_EQUIPE)
        {
            Dirty(true);
            SetSpellCell();
        }
        else if (type == MPETypes.SKILL_MOUNT || type == MPETypes.Bag_Updata)
        {
            Dirty(true);
        }
    }

    void myOnAtrDataChanged(uint attrId)
    {
        if (gameObject.activeSelf == false)
            return;

        // These two attribute IDs trigger the same refresh as an equip event.
        if (attrId == 30 || attrId == 23)
        {
            Dirty(true);
            SetSpellCell();
        }
        else if (attrId == (uint)(UNIT_FIELD_ID.UNIT_FIELD_SHIELD) || attrId == (uint)(UNIT_FIELD_ID.UNIT_FIELD_MAXSHIELD))
        {
            int nowShield = Hero.MyHero.GetI32Value((uint)UNIT_FIELD_ID.UNIT_FIELD_SHIELD);

            // Difference from the stored shield: old 50 and now 80 shows "+30", while old 80 and
            // now 50 shows "-30".
            int changeShield = nowShield - Hero.MyHero.m_oldShield;
            if(changeShield!=0 && Hero.MyHero.Controller != null)
            {
                HeadTipType type = HeadTipType.hudun;
                Vector3 offset = new Vector3(0, 0.6f, 0);
                float num_speed = 2f;
                NUMColor color = NUMColor.Grey;

                {
                    // The defaults set above are overwritten here. The tip's target point sits 1
                    // unit along x from the hero, it starts 2 units above that point, and it is
                    // drawn in yellow.
                    offset = new Vector3(1f, 0, 0);
                    color = NUMColor.Yellow;
                    string str = changeShield > 0 ? "+" + changeShield.ToString() : changeShield.ToString();

                    num_speed = 1;

                    Vector3 targetPos = Hero.MyHero.Controller.gameObject.transform.position + offset;
                    Vector3 pos = new Vector3(targetPos.x, targetPos.y + 2f, targetPos.z);
                    HintUILayer.Instance.PopHeadTip(type, str, pos, targetPos, color, true);
                }
            }
            Dirty(true);
            // Stored even when the change is zero or the hero has no controller, so the next
            // change is measured from this value.
            Hero.MyHero.m_oldShield = nowShield;
        }
    }

    /// <summary>
    /// Hides every skill cell except the talisman cell; the mount and health cells are skipped when
    /// unassigned.
    /// </summary>
    public void HideAllButton()
    {
        NGUITools.SetActive(inheritSpellCell.gameObject, false);            //传承技能
        NGUITools.SetActive(baseSpellCell.gameObject, false);               //基础技能1
        NGUITools.SetActive(proSkill1SpellCell.gameObject, false);          //职业技能1
        NGUITools.SetActive(proSkill2SpellCell.gameObject, false);          //职业技能2
        if (mountSpellCell != null)
            NGUITools.SetActive(mountSpellCell.gameObject, false);   
        NGUITools.SetActive(proSkill3SpellCell.gameObject, false);
        if (healthSpellCell != null)
            NGUITools.SetActive(healthSpellCell.gameObject, false);
    }

    public void ShowSpellCell(int slot)
    {
    }

    public void ShowBaseSpell()
    {
        NGUITools.SetActive(baseSpellCell.gameObject, true);
    }
    /// <summary>
    /// A zero or unknown spell ID does nothing. The index selects a spellCellBindData slot, so it
    /// must be below 11 and point at a non-null cell.
    /// </summary>
    public void FlySpellCell(uint index,uint spellid,GameObject equipBg)
    {
        SpellPrototype sp;

        if (spellid != 0 && SpellPrototype.mTemplateList.TryGetValue(spellid, out sp))
        {
            spellCellBindData[index].FlySpellCell(sp,equipBg);
        }
    }

}
