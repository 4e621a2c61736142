/*
 * The main character panel. It shows the hero's name, level, class, gang, PK value, HP and
 * experience bars, an equipment slot grid and a fight attribute list, and it drives a
 * CharacterModel. Opening the panel starts the model, requests a refresh with Dirty(true) and
 * subscribes to attribute changes on both the hero and its selfValueMaskObject; closing undoes all
 * three. OnReset rebuilds every display. MP events, and changes to experience or MP, mark the form
 * dirty again. The static instance is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;
using System;
using ZalleVik;
using System.Collections.Generic;

public class CharacterForm : TableForm 
{
    public static CharacterForm mInstance = null;
    public CharacterModel characterModel;

    #region UI元素
    public UILabel lbl_character_fight;
    public UILabel lbl_character_name;
    public UILabel lbl_character_level;
    public UISprite spr_character_class;
    public UILabel lbl_character_class;

    public UILabel lbl_vip_level;
    public UISprite ico_vip_level;

    public UISprite spr_mGang;
    public UILabel lbl_mGang;
    public UILabel lbl_pkValue;


    public UIItemGrid m_equipSlotGrid;
    public UIItemGrid m_gridAttr;
    List<UIItemData> m_listEquipItem = new List<UIItemData>();
    List<UIItemData> m_listAttri = new List<UIItemData>();
    public UIScrollView attrScView;
    public GameObject attrTips;

    public UILabel className;


    uint MedecineItemId;
    public SpellCell healthSpellCell;
    public UILabel lbl_medecine_Count;
    private Item _selectBagEquipItem;
    public UIButton btnLevelUp;
    public UISlider Hp;
    public UILabel lbl_hp;

    public UISlider expSlider;
    public UILabel lbl_exp;
    #endregion

    public static CharacterForm Instance
    {
        get
        {
            return CharacterForm.mInstance;
        }

    }

    protected override void Awake()
    {
        base.Awake();
        mInstance = this;
        // Gives the model a back reference to this form before it is ever opened.
        characterModel.baseForm = this;
    }

    protected override void Start()
    {
        base.Start();

    }

    public void OnDestroy()
    {
        mInstance = null;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_CHARACTER_FORM;
    }

    public override bool ReOpen()
    {
        // Reopening restarts the model by closing it and then opening it again, while the form
        // itself stays open.
        characterModel.Close();
        characterModel.Open();
        return true;
    }

    protected override void OnOpen()
    {
        // The attribute tip panel starts hidden each time the form opens.
        attrTips.SetActive(false);
        base.OnOpen();
        characterModel.Open();
        Dirty(true);

        Hero.MyHero.onAttrDataChanged += myOnSelfAtrDataChanged;
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += myOnSelfAtrDataChanged;

    }

    protected override void OnClose()
    {
        base.OnClose();
        characterModel.Close();
        Hero.MyHero.onAttrDataChanged -= myOnSelfAtrDataChanged;
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= myOnSelfAtrDataChanged;
    }

    /// <summary>
    /// Builds the equipment grid list in a fixed order, which the grid positions depend on. First
    /// come equip slots 0 to 5, then a null placeholder, then slot 7, then slots 15, 16 and 17, for
    /// eleven entries when storage exists. Each slot number is mapped to a storage id through
    /// GetEquipSlotSlotId before GetItem is called.
    /// </summary>
    public void PrepareEquipItemData()
    {
        m_listEquipItem.Clear();
        for (uint slot = 0; slot < 6; slot++)
        {
            if (Hero.MyHero.GetItemStorage() != null)
            {

                uint id = Hero.MyHero.GetItemStorage().GetEquipSlotSlotId(slot);
                m_listEquipItem.Add(Hero.MyHero.GetItemStorage().GetItem(id));
            }
        }
        // The null entry holds one grid position empty between the slot 5 item and the slot 7
        // item.
        m_listEquipItem.Add(null);

        uint id1 = Hero.MyHero.GetItemStorage().GetEquipSlotSlotId(7);
        Item item1 = Hero.MyHero.GetItemStorage().GetItem(id1);
        m_listEquipItem.Add(item1);

        for (uint i = 15; i <= 17; i++)
        {
            if (Hero.MyHero.GetItemStorage() != null)
            {

                uint id = Hero.MyHero.GetItemStorage().GetEquipSlotSlotId(i);
                m_listEquipItem.Add(Hero.MyHero.GetItemStorage().GetItem(id));
            }
        }

        m_equipSlotGrid.DataProvider = m_listEquipItem;
    }


    protected override void OnReset()
    {
        base.OnReset();
        RefreshPlayerData();
        PrepareEquipItemData();
        PrepareAttrData();

        // Runs after the data refresh so that it reads the same experience values that ShowExp
        // just displayed.
        ShowLevelupBtn();
    }

    private void ShowLevelupBtn()
    {
        // Below PlayerDef.MAX_PLAYER_LEVEL the button is always hidden. At that level it appears
        // only when current-level experience is at least the level maximum, so 1000 of 1000 shows
        // it and 999 of 1000 hides it.
        if (Hero.MyHero.Level < PlayerDef.MAX_PLAYER_LEVEL)
        {
            btnLevelUp.gameObject.SetActive(false);
        }
        else
        {
            uint exp = Hero.MyHero.selfValueMaskObject.GetU32Value((uint)HERO_VALUE_INDEX.HERO_VALUE_CURR_EXP_OF_LEVEL);
            uint headum = Hero.MyHero.selfValueMaskObject.GetU32Value((uint)HERO_VALUE_INDEX.HERO_VALUE_MAX_EXP_OF_LEVEL);
            if (exp >= headum)
                btnLevelUp.gameObject.SetActive(true);
            else
                btnLevelUp.gameObject.SetActive(false);
        }

    }

    void OnClickShowPK()
    {
        GameTipMoney gameMoney = MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
        gameMoney.SetMoney(CurrencyType.ePKvalue);
    }

    public void RefreshPlayerData()
    {
        if (Hero.MyHero != null)
        {
            // Fight power and level are inserted into format templates that come from language
            // strings.
            lbl_character_fight.text = string.Format(DataManager.GetStringLangById(510001201), Hero.MyHero.m_Fighting);
            lbl_character_name.text = Hero.MyHero.Name;
            lbl_character_level.text =string.Format( DataManager.GetStringLangById(510001206),Hero.MyHero.Level);
            
            UnityHelper.SetClassByIcon(Hero.MyHero.Class, spr_character_class);
            className.text =DataManager.GetPlayerClassById ((uint)Hero.MyHero.Class);

            // With no gang, the icon is hidden and a language string stands in for the name.
            // Otherwise both the icon and the name come from m_gangInfo.
            if (Hero.MyHero.m_gang == null)
            {
                spr_mGang.gameObject.SetActive(false);
                lbl_mGang.text = DataManager.GetStringLangById(510001207);
            }
            else
            {
                spr_mGang.gameObject.SetActive(true);
                DataManager.SetGangIconByIndex(Hero.MyHero.m_gang.m_gangInfo.gangicon, spr_mGang);
                lbl_mGang.text = Hero.MyHero.m_gang.m_gangInfo.name;

            }

            // lbl_pkValue is optional. When it is present it shows the raw float PK value without
            // rounding, unlike CharacterBaseInfoView.
            if (lbl_pkValue != null)
            {
                lbl_pkValue.text = Hero.MyHero.GetF32Value(
                    (uint)HERO_VALUE_INDEX.HERO_VALUE_PK_VALUE).ToString();
            }

            ShowHp();
            ShowExp();
            // A nonzero title id found in the template table shows its name. A nonzero id that
            // isn't found leaves the label's previous text, and id 0 shows a default language
            // string.
            if (Hero.MyHero.m_currtitle != 0)
            {

                TitleItem entry;
                if (TitleItem.mTemplateDict.TryGetValue(Hero.MyHero.m_currtitle, out entry))
                {
                    lbl_character_class.text = entry.designationname;
                }
            }
            else
            {
                lbl_character_class.text = DataManager.GetStringLangById(98335154);	// 称号
            }

        }
    }

    void ShowHp()
    {
        // The bar moves only when MaxHP is positive, which avoids dividing by zero. For example,
        // HP 300 of 1200 sets 0.25. The text label is written in every case.
        if (Hero.MyHero.MaxHP > 0)
            Hp.value = (float)Hero.MyHero.HP / (float)Hero.MyHero.MaxHP;
        lbl_hp.text = Hero.MyHero.HP.ToString() + " / " + Hero.MyHero.MaxHP.ToString();


    }

    public  void OnCastSkillAddHp()
    {
        // Opens the system inventory form and calls its OnClickMedicine straight away.
        var ivf = (SystemInventoryForm)MainUILayer.Instance.PushForm(FormType.FORM_TYPE_SYSTEM_INVENTORY);
        ivf.OnClickMedicine();
    }


    void ShowExp()
    {
        uint T_CurrExp = Hero.MyHero.selfValueMaskObject.GetU32Value((uint)HERO_VALUE_INDEX.HERO_VALUE_CURR_EXP_OF_LEVEL);
        uint T_MaxExp = Hero.MyHero.selfValueMaskObject.GetU32Value((uint)HERO_VALUE_INDEX.HERO_VALUE_MAX_EXP_OF_LEVEL);

        // The slider is current experience over the level maximum, so 450 of 1000 sets 0.45.
        expSlider.value = (float)T_CurrExp / (float)T_MaxExp;

        lbl_exp.text = T_CurrExp.ToString() + " / " + T_MaxExp.ToString();

    }

    /// <summary>
    /// Lists the fight attributes from physics attack up to, but not including, max dodge. The ids
    /// are also bounded by UnitDef.FIGHT_ATTRIBUTES.Length, so each id is a valid index into that
    /// name table. Max move speed is skipped, and only id and curVal are set, so addValue isn't
    /// filled in here.
    /// </summary>
    void PrepareAttrData()
    {
        m_listAttri.Clear();
        for (int i = (int)FIGHT_ATTR_DEFINE.FIGHT_ATTR_PHYSICS_ATTACK;
            i < (int)FIGHT_ATTR_DEFINE.FIGHT_ATTR_MAX_DODGE 
            && i < UnitDef.FIGHT_ATTRIBUTES.Length; i++)
        {
            if (i == (int)FIGHT_ATTR_DEFINE.FIGHT_ATTR_MAX_MOVE_SPEED)
                continue;

            int val = Hero.MyHero.m_FightAttValues[i];
            AttrRandPair attr = new AttrRandPair();

            attr.id = (uint)i;
            attr.curVal = val;
            m_listAttri.Add(attr);
        }

        m_gridAttr.DataProvider = m_listAttri;
        // The scroll view goes back to its start after the list is replaced, so a shorter list
        // isn't left scrolled past its end.
        attrScView.ResetPosition();
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while the form's object is inactive.
        if (!gameObject.activeSelf) return;
        // Title and storage changes request a plain refresh, a fight change passes true as OnOpen
        // does, and a level-up only plays the model's effect. One event can match only one of
        // these branches.
        if (args.Type == MPETypes.PLAYER_TITLE_SET ||
            args.Type == MPETypes.PLAYER_TITLE_ADD || args.Type == MPETypes.ITEMSTORAGE_SWAP)
            Dirty();
        if (args.Type == MPETypes.HERO_CHANGE_FIGHT)
            Dirty(true);
        if (args.Type == MPETypes.HERO_UP_EXP_LEVEL)
            characterModel.PlayUpLevelEffect();
    }

    void myOnSelfAtrDataChanged(uint attrId)
    {
        // Only changes to current experience, maximum experience or MP mark the form dirty. This
        // handler is subscribed to both the hero and its selfValueMaskObject.
        if (attrId == (uint)HERO_VALUE_INDEX.HERO_VALUE_MAX_EXP_OF_LEVEL
            || attrId == (uint)HERO_VALUE_INDEX.HERO_VALUE_CURR_EXP_OF_LEVEL
            ||attrId==(uint)HERO_VALUE_INDEX.HERO_VALUE_MP)
        {
            Dirty();
        }
    }

    void OnClickLevelUp()
    {
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(337), true);
    }

    void OnClickEquipe()
    {
        // Nothing happens when no bag item is selected.
        if (_selectBagEquipItem != null)
        {
       
            Hero.MyHero.GetItemStorage().EquipItem(_selectBagEquipItem);
        }
    }

    void OnClickAttrDetail()
    {
        attrTips.SetActive(true);
    }

    void OnClickCloseTip()
    {
        attrTips.SetActive(false);
    }

    void OnClickStrength()
    {
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001210), true);
    }

    void OnClickShowTitle()
    {
        MainUILayer.Instance.PushForm(FormType.FORM_TYPE_NEWDESIGNATION);
    }

    public void OnClickAnimal()
    {
        // UnityHelper.CheckCanEnter must pass before the animal view is pushed. If it fails, the
        // method returns without opening anything.
        if (!UnityHelper.CheckCanEnter(194, true))
            return;
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_ANIMALVIEW);
    }

    
}
