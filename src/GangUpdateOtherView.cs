/*
 * Shows the gang's buildings as a selectable list. For the selected building it shows the current
 * and next-level effects and the cost of the next upgrade. OnOpen sets the grid's selection
 * callback and builds the list through RefreshBuildInfo. Each selection stores a
 * GangUpdateBuildData in currBuildData, and RefreshAttAndNeed rebuilds the attribute and cost
 * grids. Item events refresh only those panels, while an upgrade success or an update to the
 * player's own member record rebuilds the list. The upgrade button repeats the eligibility checks,
 * with a message for each failure, before it sends the level-up request. The other buttons walk
 * the hero to a gang NPC.
 */
using ProtoTable;
using ZalleVik;
using System.Collections.Generic;
using UnityEngine;

public class GangUpdateOtherView : TableForm
{
    public UIItemGrid buildGrid;
    public GameObject attrObj;
    public UIItemGrid attrGrid;
    public GameObject needObj;
    public UIItemGrid needGrid;
    public GameObject updateBtn;
    public GameObject findNpcBtn;
    public GameObject fullObj;

    /// <summary>
    /// The selected building. It stays null until the grid reports a selection.
    /// </summary>
    private GangUpdateBuildData currBuildData;

    void OnSelectChanged(UIItemSlot select)
    {
        if (select == null) return;
        currBuildData = select.GetItemData<GangUpdateBuildData>();
        RefreshAttAndNeed();
    }

    void RefreshAttAndNeed()
    {
        if (currBuildData == null)
        {
            return;
        }
        // Only SetGangLevelConfig fills currBuild, and this view reaches it through CanUpdate in
        // RefreshBuildInfo. While currBuild is null, the grids keep their earlier contents.
        if (currBuildData.currBuild == null)
        {
            return;
        }
        List<UIItemData> attrList = new List<UIItemData>();
        for (int i = 0; i < currBuildData.currBuild.param.Length; i++)
        {
            // A parameter is hidden when it is zero now and, if there is a next level, also zero
            // there.
            if (currBuildData.nextBuild == null)
            {
                if (currBuildData.currBuild.param[i] == 0)
                {
                    continue;
                }
            }
            else if (currBuildData.currBuild.param[i] == 0 && currBuildData.nextBuild.param[i] == 0)
            {
                continue;
            }
            // Indexes covered by the type's attribute name table are shown as plain values. Any
            // later index holds a creature prototype id, and that creature's combat attributes are
            // listed instead.
            if (i < UnitDef.GANG_UPDATE_ATTRIBUTE[currBuildData.currBuild.type].Length)
            {
                GangUpdateAttrData attrData = new GangUpdateAttrData();
                attrData.name = UnitDef.GANG_UPDATE_ATTRIBUTE[currBuildData.currBuild.type][i];
                string currAttr = string.Empty;
                // For the authority building, parameter 1 is divided by 3600 and shown with one
                // decimal, so 5400 becomes 1.5.
                if (currBuildData.currBuild.type == (int)GangLevelConfig.BUILD_TYPE.GUILD_BUILD_AUTHORITY && i == 1)
                {
                    currAttr = string.Format("{0:F1}", currBuildData.currBuild.param[i] / 3600.0f);
                }
                else
                {
                    currAttr = currBuildData.currBuild.param[i].ToString();
                }
                attrData.currAttr = currAttr + UnitDef.GANG_UPDATE_PARAM_NAME[currBuildData.currBuild.type][i];
                // A null nextAttr means there is no next level to compare with.
                if (currBuildData.nextBuild == null)
                {
                    attrData.nextAttr = null;
                }
                else
                {
                    string nextAttr = string.Empty;
                    if (currBuildData.nextBuild.type == (int)GangLevelConfig.BUILD_TYPE.GUILD_BUILD_AUTHORITY && i == 1)
                    {
                        nextAttr = string.Format("{0:F1}", currBuildData.nextBuild.param[i] / 3600.0f);
                    }
                    else
                    {
                        nextAttr = currBuildData.nextBuild.param[i].ToString();
                    }
                    attrData.nextAttr = nextAttr + UnitDef.GANG_UPDATE_PARAM_NAME[currBuildData.nextBuild.type][i];
                }
                attrList.Add(attrData);
            }
            else
            {
                CreaturePrototype currCreature;
                stUnitAttribute currAttribute;
                // If the prototype or its attribute row is not found, nothing is added for this
                // parameter.
                if (CreaturePrototype.mTemplateDir.TryGetValue(currBuildData.currBuild.param[i], out currCreature))
                {
                    if (stUnitAttribute.mTemplateList.TryGetValue(currCreature.AttributesID, out currAttribute))
                    {
                        CreaturePrototype nextCreature = null;
                        stUnitAttribute nextAttribute = null;
                        if (currBuildData.nextBuild != null)
                        {
                            if (CreaturePrototype.mTemplateDir.TryGetValue(currBuildData.nextBuild.param[i], out nextCreature))
                            {
                                stUnitAttribute.mTemplateList.TryGetValue(nextCreature.AttributesID, out nextAttribute);
                            }
                        }
                        // The same zero filter as above is applied to each attribute. Power and
                        // Magic are always skipped.
                        for (int j = 0; j < currAttribute.AttValues.Length; j++)
                        {
                            if (nextAttribute == null)
                            {
                                if (currAttribute.AttValues[j] == 0)
                                {
                                    continue;
                                }
                            }
                            else if (currAttribute.AttValues[j] == 0 && nextAttribute.AttValues[j] == 0)
                            {
                                continue;
                            }
                            if (j == (int)AttributeEnum.Power || j == (int)AttributeEnum.Magic)
                            {
                                continue;
                            }
                            GangUpdateAttrData attrData = new GangUpdateAttrData();
                            attrData.name = UnitDef.FIGHT_ATTRIBUTES[j] + "：";
                            attrData.currAttr = currAttribute.AttValues[j].ToString();
                            if (nextAttribute == null)
                            {
                                attrData.nextAttr = null;
                            }
                            else
                            {
                                attrData.nextAttr = nextAttribute.AttValues[j].ToString();
                            }
                            attrList.Add(attrData);
                        }
                    }
                }
            }
        }
        attrGrid.DataProvider = attrList;

        // With no next level, the cost panel is replaced by the full-level marker.
        if (currBuildData.nextBuild == null)
        {
            needObj.SetActive(false);
            fullObj.SetActive(true);
        }
        else
        {
            fullObj.SetActive(false);
            needObj.SetActive(true);
            bool show = false;
            // The upgrade button appears only when this NPC object is loaded and within 7 units of
            // the hero. Otherwise the find-NPC button is shown.
            var npcId = ObjectDef.MAKE_GUID((uint)eRoleType.Npc, 8243);
            LocatableController ctrl = AppGame.Instance.GetGameObject(npcId);
            if (ctrl == null)
            {
                show = false;
            }
            else
            {
                float dis = Vector3.Distance(ctrl.transform.position, Hero.MyHero.Controller.transform.position);
                if (dis < 7.0f)
                {
                    show = true;
                }
                else
                {
                    show = false;
                }
            }
            updateBtn.SetActive(show);
            findNpcBtn.SetActive(!show);
            List<UIItemData> needList = new List<UIItemData>();
            for (int j = 0; j < currBuildData.currBuild.needitemid.Length; j++)
            {
                // Empty item slots (id 0) are skipped. A slot whose item data cannot be created is
                // left out.
                if (currBuildData.currBuild.needitemid[j] == 0)
                {
                    continue;
                }
                UIGameItemData itemData = Item.CreateGameItemData(currBuildData.currBuild.needitemid[j], currBuildData.currBuild.needitemcount[j]);
                if (itemData != null)
                {
                    itemData.bConsume = true;
                    needList.Add(itemData);
                }
            }
            // Gang money is always added as the last cost entry, even when needMoney is 0.
            var gangNeedData = new UIGameItemData();
            gangNeedData.currencyType = CurrencyType.eGangMoney;
            gangNeedData.number = currBuildData.currBuild.needMoney;
            gangNeedData.bConsume = true;
            needList.Add(gangNeedData);
            needGrid.DataProvider = needList;
        }
    }

    #region MonoBehaviour

    protected override void OnOpen()
    {
        base.OnOpen();
        // These are set before RefreshBuildInfo assigns the list, so a selection made on
        // assignment reaches OnSelectChanged.
        buildGrid._OnSelect = OnSelectChanged;
        buildGrid.AutoSelect = true;
        RefreshBuildInfo();
    }

    void RefreshBuildInfo()
    {
        // Index 0 holds the level used as the key into the config table. That row's
        // mainEffectMaxLevel gives each building's cap. If the key is missing, the list is left
        // unchanged.
        uint currLevel = Hero.MyHero.m_gang.m_gangBuild.buildlevel[0];
        GangLevelConfig gangLevelConfig;
        if (GangLevelConfig.mTemplateList.TryGetValue(currLevel, out gangLevelConfig))
        {
            List<UIItemData> buildList = new List<UIItemData>();
            bool show = false;
            // Types from 1 up to GUILD_BUILD_MAX become entries, except hall, vault and MAN.
            for (int i = 1; i < (int)GangLevelConfig.BUILD_TYPE.GUILD_BUILD_MAX; i++)
            {
                switch (i)
                {
                    case (int)GangLevelConfig.BUILD_TYPE.GUILD_BUILD_HALL:
                    case (int)GangLevelConfig.BUILD_TYPE.GUILD_BUILD_VAULT:
                    case (int)GangLevelConfig.BUILD_TYPE.GUILD_BUILD_MAN:
                        continue;
                    default:
                        {
                            GangUpdateBuildData _data = new GangUpdateBuildData();
                            _data.buildType = (uint)i;
                            _data.currLevel = Hero.MyHero.m_gang.m_gangBuild.buildlevel[i];
                            _data.maxLevel = (uint)gangLevelConfig.mainEffectMaxLevel[i];
                            buildList.Add(_data);
                            // Once one entry passes CanUpdate, later entries skip the call and do
                            // not load their config rows here.
                            if (!show)
                            {
                                if (_data.CanUpdate())
                                {
                                    show = true;
                                }
                            }
                        }
                        break;
                }
            }
            buildGrid.DataProvider = buildList;
        }
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while the view is inactive.
        if (!gameObject.activeSelf)
        {
            return;
        }
        var type = args.Type;
        if (type == MPETypes.ITEM_ADD || type == MPETypes.ITEM_REMOVE || type == MPETypes.ITEM_UPDATE)
        {
            RefreshAttAndNeed();
        }
        // Item changes affect only the cost and attribute panels. An upgrade success, or an update
        // to the player's own member record, rebuilds the whole list.
        if (type == MPETypes.GANG_UPDATE_SUC || (type == MPETypes.GANG_MEMBER_UPDATE_ONE && args.UID == Hero.MyHero.Guid))
        {
            RefreshBuildInfo();
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    #endregion

    void OnClickUpdate()
    {
        if (currBuildData == null)
        {
            return;
        }
        if (currBuildData.currBuild == null || currBuildData.nextBuild == null)
        {
            return;
        }
        // These checks match CanUpdate, each with its own message: rank, level cap, gang money,
        // then the first two required items.
        if (Hero.MyHero.m_gang.GetMySelfTitle() != GANG_TITLE_TYPE.TT_MASTER &&
                Hero.MyHero.m_gang.GetMySelfTitle() != GANG_TITLE_TYPE.TT_SUBMASTER)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000895), true);
            return;
        }
        if (currBuildData.maxLevel <= currBuildData.currLevel)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000896), true);
            return;
        }
        if (currBuildData.currBuild.needMoney > Hero.MyHero.m_gang.m_gangInfo.money)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(510000894), DataManager.GetCurrencyTypeName(CurrencyType.eGangMoney)), true);
            return;
        }
        for (int i = 0; i < 2; i++)
        {
            if (Hero.MyHero.m_gang.GetItemCount(currBuildData.currBuild.needitemid[i]) < currBuildData.currBuild.needitemcount[i])
            {
                HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(97100633), DataManager.GetItemName(currBuildData.currBuild.needitemid[i])), true);
                return;
            }
        }
        // The request gives the next row's level as the target.
        Hero.MyHero.GameServerSession.m_GangHandler.SendBuildLevelUp(Hero.MyHero.m_gang.m_gangInfo.Id, (GangLevelConfig.BUILD_TYPE)currBuildData.currBuild.type, currBuildData.nextBuild.level);              
    }

    void OnClickGoToGangBuildNPC()
    {
        if (currBuildData == null)
        {
            return;
        }
        if (currBuildData.currBuild == null)
        {
            return;
        }
        // The building type becomes a sub-type bit, so type 3 gives 8. A result of 0 means no NPC
        // was found, and nothing happens.
        int _BuildType = 1 << (int)(currBuildData.currBuild.type);
        int _npcId = DataManager.GetNpcGangBuildBySubType((uint)_BuildType);
        if (_npcId == 0)
        {
            return;
        }
        Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)_npcId);
        // After starting the walk, closes shown forms down to the main view.
        MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
    }

    void OnClickGoToNpc()
    {
        int _npcId = DataManager.GetNpcGangBuildBySubType((uint)(1 << (int)GangLevelConfig.BUILD_TYPE.GUILD_BUILD_HALL));
        if (_npcId == 0)
        {
            return;
        }
        // Passes MOVE_TO_NPC_OPEN_FORM and the hall type along with the hall NPC's id.
        Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)_npcId, MoveToAction.MoveToType.MOVE_TO_NPC_OPEN_FORM, (uint)GangLevelConfig.BUILD_TYPE.GUILD_BUILD_HALL);
        MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
    }
}
