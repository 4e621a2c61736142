/*
 * Shows the gang chariot built by the armoury: its creature's non-zero attributes, name, speed and
 * fight numbers, a model, and a confirm button with a cooldown. Static helpers report whether any
 * gang building can be upgraded. OnOpen reads the armoury level before InitData loads the level
 * config and creature. OnReset then fills fight counts from the character handler, and in a normal
 * gang map reloads data for the handler's chariot level. The cooldown lives in static timeCD and
 * nowServerTime, shared by every instance; Update and SetButton count it down and swap the button
 * look.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;


public class GangBuildChariotForm : TableForm
{

    /// <summary>
    /// Server time at which the cooldown started; the cooldown ends once server time reaches
    /// nowServerTime + timeCD.
    /// </summary>
    public static uint nowServerTime;

    public UISprite sptime;

    public UILabel lbltime;

    public UILabel lbltime1;

    const uint longId = 2793;

    public static bool isJustShow = false;


    /// <summary>
    /// Cooldown length; zero means no cooldown, and Update resets it to zero when it expires.
    /// </summary>
    public static uint timeCD = 0;
	public UILabel lblName;
    public UIItemGrid m_gridAttr;
	public UILabel lblSpeed;
    public UILabel lblFightNum;
    public GameObject gbNoWar;
    public GameObject gbWar;
    public UILabel lblCurrFightNum;
    public UILabel lblFightInfo;

    public BiaoJuItemModel model;

    private GangLevelConfig config;


	private uint lv;
	public UILabel lblBuildlv;


    public GameObject gbRedCanUpgrade;
    CreaturePrototype m_creature;

    System.Collections.Generic.List<UIItemData> m_listAttri = new System.Collections.Generic.List<UIItemData>();


    public static bool HaveActiveRedTip()
    {
        // True when the main building or any of types 1 to 15 can be upgraded.
        if (CheckCanUpdateMain() || CheckCanUpdateOther())
        {
            return true;
        }
        return false;
    }

    public static bool CheckCanUpdateMain() {
        if (Hero.MyHero.m_gang == null)
        {
            return false;
        }
        return CheckCanUpgradeFor(GangLevelConfig.BUILD_TYPE.BUILD_MAIN);
    }

    public static bool CheckCanUpdateOther()
    {
        if (Hero.MyHero.m_gang == null) {
			return false;
		}
        // The main building's level chooses the config whose mainEffectMaxLevel caps the other
        // buildings; if no config exists for that level, nothing reports upgradable.
        uint currMaxBuildLv = Hero.MyHero.m_gang.m_gangBuild.buildlevel[(uint)GangLevelConfig.BUILD_TYPE.BUILD_MAIN];
		GangLevelConfig config;
		if (GangLevelConfig.mTemplateList.TryGetValue(currMaxBuildLv, out config))
		{
            System.Collections.Generic.List<UIItemData> list = new System.Collections.Generic.List<UIItemData>();
			// Types 1 through 15 are checked, and the first upgradable one returns true.
			for (int i = 1; i < 16; ++i)
			{
				var updateBuilding = new GangUpdateBuildData();
                updateBuilding.buildType = (uint)i;
                updateBuilding.currLevel = Hero.MyHero.m_gang.m_gangBuild.buildlevel[(uint)i];
				updateBuilding.maxLevel = (uint)config.mainEffectMaxLevel[(uint)i];
				list.Add (updateBuilding);
                if (updateBuilding.CanUpdate())
                {
                    return true;
                }
				
			}
		}
        return false;
	}


    public static bool CheckCanUpgradeFor(GangLevelConfig.BUILD_TYPE type)
    {
        if (Hero.MyHero.m_gang == null)
        {
            return false;
        }
        var updateBuilding = new GangUpdateBuildData();
        if (type != GangLevelConfig.BUILD_TYPE.BUILD_MAIN)
        {
            uint currMaxBuildLv = Hero.MyHero.m_gang.m_gangBuild.buildlevel[(uint)GangLevelConfig.BUILD_TYPE.BUILD_MAIN];
            GangLevelConfig config;
            if (GangLevelConfig.mTemplateList.TryGetValue(currMaxBuildLv, out config))
            {
                updateBuilding.buildType = (uint)type;
                updateBuilding.currLevel = Hero.MyHero.m_gang.m_gangBuild.buildlevel[(uint)type];
                updateBuilding.maxLevel = (uint)config.mainEffectMaxLevel[(uint)type];
            }
            else
            {
                return false;
            }         
        }
        else
        {
            updateBuilding.buildType = (uint)type;
            updateBuilding.currLevel = Hero.MyHero.m_gang.m_gangBuild.buildlevel[(uint)type];
            // The main building takes no cap from the config: its maximum is set one above its
            // current level.
            updateBuilding.maxLevel = updateBuilding.currLevel + 1;
        }
        return updateBuilding.CanUpdate();
    }
    protected override void Awake()
    {
        base.Awake();
        model._objGUID = ObjectDef.MAKE_GUID((uint)GetFormType(), 0);
    }

    public virtual FormType GetFormType()
    {
        return FormType.FORM_TYPE_GANG_BUILD_CHARIOT;
    }
    protected override void OnOpen()
    {
		// lv must be set before InitData, which loads the armoury config for it.
		lv = Hero.MyHero.m_gang.m_gangBuild.buildlevel [(int)GangLevelConfig.BUILD_TYPE.BUILD_ARMOURY];

        GameSession.Instance.m_CharacterHandler.SendMsgCode(466);
        InitData();
        base.OnOpen();
        lbltime.text = DataManager.GetStringLangById(98319099u);
        SetButton();
    }

    protected override void Update()
    {
        base.Update();
        // Update touches the button only while a cooldown runs; on the expiring frame timeCD is
        // cleared first, so SetButton restores the normal look.
        if (timeCD > 0)
        {
            if (Hero.MyHero.GameServerTime >= timeCD + nowServerTime)
            {
                timeCD = 0;
            }
            SetButton();
        }     
    }

    public string TimeToString(int timers)
    {
        // Zero or negative shows "00"; an hour or more gives h:m:s, otherwise m:s, each padded to
        // two digits: 3725 gives "01:02:05" and 125 gives "02:05".
        if (timers <= 0)
        {
            return "00";
        }
        else if (timers >= 3600)
        {
            int hourshow = timers / 3600;
            int minshow = (timers % 3600) / 60;
            int secondshow = (timers % 3600) % 60;
            return (CovertNum(hourshow) + ":" + CovertNum(minshow)) + ":" + CovertNum(secondshow);
        }
        else
        {
            int minshow = (timers % 3600) / 60;
            int secondshow = (timers % 3600) % 60;
            return CovertNum(minshow) + ":" + CovertNum(secondshow);
        }
    }

    public string CovertNum(int num)
    {
        // Pads single digits with a leading zero, so 7 becomes "07".
        if (num < 10)
        {
            return "0" + num;
        }
        else
        {
            return num.ToString();
        }
    }

    public void InitData()
    {
		config = GangLevelConfig.GetGangLvConfig ((uint)GangLevelConfig.BUILD_TYPE.BUILD_ARMOURY, lv);
        // Config param 3 names the creature; if the config or that creature is missing, only a
        // debug line is logged and the labels keep their old values.
        if (config != null && CreaturePrototype.mTemplateDir.ContainsKey(config.param[3]))
        {
            m_creature = CreaturePrototype.mTemplateDir[config.param[3]];
            var attri = m_creature.AttributesID;
            m_listAttri.Clear();
            // Every attribute id below NUM is read from the creature's attribute entry, and only
            // non-zero values are listed.
            for (int item = 0; item< (int)AttrRandPair.ID.NUM;++item)
            {
                var ar = new AttrRandPair();
                ar.id = (uint)item;
                ar.curVal = (int)stUnitAttribute.mTemplateList[attri].AttValues[item];
                if (ar.curVal != 0)
                {
                    m_listAttri.Add(ar);
                }
            }
            gbRedCanUpgrade.SetActive(CheckCanUpgradeFor(GangLevelConfig.BUILD_TYPE.BUILD_ARMOURY));
            m_gridAttr.DataProvider = m_listAttri;
            // Name and building labels share one format with lv; the second uses a fixed string
            // instead of the creature name.
            lblName.text = string.Format(DataManager.GetStringLangById(510000551), lv, DataManager.GetStringLangById(m_creature.NameId));
            lblBuildlv.text = string.Format(DataManager.GetStringLangById(510000551), lv, DataManager.GetStringLangById(510000553));
            lblSpeed.text = string.Format(DataManager.GetStringLangById(510000554), config.param[2]);
            
            // The war group shows in gang normal and gang fight maps, the no-war group elsewhere.
            if (Hero.MyHero.mapInfo.maptype == (int)eMapType.MAP_GANGNORMAL || Hero.MyHero.mapInfo.maptype == (int)eMapType.MAP_GANGFITE)
            {
                gbWar.SetActive(true);
                gbNoWar.SetActive(false);
            }
            else
            {
                gbWar.SetActive(false);
                gbNoWar.SetActive(true);

            }
        }
        else {
            Debuger.Log("config == null level"+lv);
        }

    }

    public void SetButton()
    {
        if (sptime == null)
            return;


        // Each property is set only when it differs, since SetButton runs every frame during a
        // cooldown.
        if (timeCD > 0)
        {

            if (sptime.spriteName != "AnNiu_2")
            {
                sptime.spriteName = "AnNiu_2";
            }
            if (lbltime.gameObject.activeSelf != false)
            {
                lbltime.gameObject.SetActive(false);
            }
            if (lbltime1.gameObject.activeSelf != true)
            {
                lbltime1.gameObject.SetActive(true);
            }

            // Remaining time is start plus length minus now: start 1000, length 300 and now 1100
            // show "03:20".
            lbltime1.text = TimeToString((int)(timeCD + nowServerTime - Hero.MyHero.GameServerTime));

        }
        else
        {
            if (sptime.spriteName != "AnNiu(Da)")
            {
                sptime.spriteName = "AnNiu(Da)";
            }
            if (lbltime.gameObject.activeSelf != true)
            {
                lbltime.gameObject.SetActive(true);
            }
            if (lbltime1.gameObject.activeSelf != false)
            {
                lbltime1.gameObject.SetActive(false);
            }
        }
    }

    protected override void OnReset()
    {
        base.OnReset();

        // Depends on InitData having found a config; otherwise only currency is refreshed.
        if (config != null)
        {

            if (Hero.MyHero.mapInfo.maptype == (int)eMapType.MAP_GANGNORMAL)
            {
                // In a gang normal map the handler's chariot level replaces lv and data is
                // reloaded; a zero level returns early, skipping the labels and the currency
                // refresh.
                lv = GameSession.Instance.m_CharacterHandler.m_ChariotLevel;
                if (lv == 0)
                {
                    Debuger.Log("m_ChariotLevel lv 0");
                    return;
                }
                InitData();
            }

            lblFightNum.text = string.Format(DataManager.GetStringLangById(510000555), config.param[1]);
            lblCurrFightNum.text = string.Format(DataManager.GetStringLangById(510000556), GameSession.Instance.m_CharacterHandler.m_attackerChariotCount, GameSession.Instance.m_CharacterHandler.m_attackerChariotMaxCount);

            lblFightInfo.text = GameSession.Instance.m_CharacterHandler.m_chariotInfo;
            // The model shown is the fixed longId, not the creature from the config.
            model.Show(longId);
        }

        RefreshCurrencyNum();

    }
    protected override void OnClose()
    {
        base.OnClose();
        if (model != null) model.UnInit();
    }
    void OnClickClose()
    {
        Form.SafeClose(this);
    }
    void OnClickConfirm()
    {
        // Confirm is ignored during a cooldown and refused with a hint when the attacking chariot
        // count has reached its maximum.
        if (timeCD > 0)
        {
            return;
        }
        else if (GameSession.Instance.m_CharacterHandler.m_attackerChariotCount == GameSession.Instance.m_CharacterHandler.m_attackerChariotMaxCount)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000557), true);
            return;
        }
        else
        {
            GameSession.Instance.m_CharacterHandler.SendMsgCode(461);
            OnClickClose();
        }
    }
    void OnClickRefresh()
    {
    }

    void OnClickFindNpc()
    {
        // Sub type 1 looks up the gang building NPC; zero means none was found and nothing
        // happens. This variant passes an extra 15 to the move call, and OnClickFindNpcLdz is
        // otherwise the same.
        int npcId = DataManager.GetNpcGangBuildBySubType(1);
        if (npcId == 0)
        {
            return;
        }
        Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)npcId, MoveToAction.MoveToType.MOVE_TO_NPC_OPEN_FORM, 15u);

        MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);

    }

    void OnClickFindNpcLdz()
    {
        int npcId = DataManager.GetNpcGangBuildBySubType(1);
        if (npcId == 0)
        {
            return;
        }
        Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)npcId, MoveToAction.MoveToType.MOVE_TO_NPC_OPEN_FORM);

        MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);

    }
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (gameObject.activeSelf == false)
        {
            return;
        }

        // Chariot events mark the form dirty only while it is visible.
        if (args.Type == MPETypes.GANG_CHARIOT)
        {
            Dirty(true);
        }
    }
	 
    
}
