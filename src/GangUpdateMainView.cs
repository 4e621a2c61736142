/*
 * Shows the gang main building's upgrade page. It lists the current level and name, the items and
 * gang money the next level needs, the required sum of side building levels, effect attributes,
 * and side building caps at the current and next level. RefreshAllData reads the config rows for
 * the current and next main level; a missing next row, or one whose type is not the main building,
 * counts as max level and hides the requirement panel. OnOpen shows the upgrade button only near a
 * fixed NPC and loads a rotatable model that OnClose destroys. OnClickUpdate repeats the checks
 * locally before sending the level-up request.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;

public class GangUpdateMainView : TableForm {

    //建筑等级信息
    public UILabel nameAndLevel;

    //建筑升级需要的界面，需要满级时整个对象会被关闭
    public GameObject needObj;

    //需要的条件
    public UIItemGrid needGrid;

    //需要的条件1
    public UIItemGrid needGrid1;

    //需要的帮派等级
    public UILabel needLevel;

    public GameObject updateBtn;

    public GameObject findNpcBtn;

    //满级的界面元素
    public GameObject fullObj;


    public UISprite levelUpButton;

    //效果属性
    public UIItemGrid attributeGrid1;

    //属性加成
    public UIItemGrid attributeGrid2;

    //允许升级的帮派主建筑等级
    public UIItemGrid attributeGrid3;

    //模型
    public UITexture bossModel;
    [HideInInspector]
    public GameObject bossGo; 

    /// <summary>
    /// Config row for the current main level. It is null when that level has no row, and
    /// OnClickUpdate then does nothing.
    /// </summary>
    GangLevelConfig mainBuildInfo;

    /// <summary>
    /// Config row for the next level, or null at max level; OnClickUpdate takes the target level
    /// from it.
    /// </summary>
    GangLevelConfig mainBuildNextInfo;

    /// <summary>
    /// Sum of side building levels 1 to 15, set by RefreshAllData only when a next level exists,
    /// and compared with levelCount in OnClickUpdate.
    /// </summary>
    uint levelAll;

    /// <summary>
    /// Entry id combined with the NPC unit type into a GUID to find that NPC in the scene.
    /// </summary>
    public const uint ChengBao_zhixin = 8243;

    override protected void OnOpen()
    {
        bool canClick = false;
        ulong npcGuid = ObjectDef.MAKE_GUID((uint)UnitDef.THIS_ID_TYPE.THISID_NPC, ChengBao_zhixin);//取得指定的NPC
        LocatableController npcObj = AppGame.Instance.GetGameObject(npcGuid);
        if (npcObj == null)
        {
            canClick = false;
        }
        else
        {
            // The upgrade button appears only if the NPC is loaded and less than 7 units from the
            // hero; otherwise the find-NPC button replaces it. This is decided once per open, and
            // RefreshAllData does not revisit it.
            float length = Vector3.Distance(npcObj.transform.position, Hero.MyHero.Controller.transform.position);
            if (length < 7.0f)
            {
                canClick = true;
            }
            else
            { 
                canClick = false; 
            }
        }
       
        updateBtn.SetActive(canClick);
        findNpcBtn.SetActive(!canClick);
        base.OnOpen();
        RefreshAllData();

        #region 精英npc的模型
        DrawBossModel();
        #endregion
    }

    public override bool ReOpen()
    {
        return false;
    }

    /// <summary>
    /// Destroys any model left from a previous open and hides the texture until LoadFinished shows
    /// it. It then draws the fixed NPC model into bossModel. If DrawModel returns an object at
    /// once, that object goes on EffectLayer and gets one PanelWithMouse that rotates its first
    /// child. The first Animation that has an idle clip then plays it, stopping other clips.
    /// </summary>
    private void DrawBossModel()
    {
        if (bossGo != null)
        {
            DestroyImmediate(bossGo);
            bossGo = null;
        }
        bossModel.gameObject.SetActive(false);
        string url = "Npc/10_zhanchang_shuijingta";
        bossGo = FormManager.DrawModel(this, bossModel, url, LoadFinished);
        if (bossGo != null)
        {
            NGUITools.SetLayer(bossGo, LayerMask.NameToLayer("EffectLayer"));
            //添加人物的旋转函数
            if (bossModel.gameObject.GetComponent<PanelWithMouse>() == null)
            {
                bossModel.gameObject.AddComponent<PanelWithMouse>();
            }
            // Requires the drawn object to have at least one child.
            bossModel.gameObject.GetComponent<PanelWithMouse>().target = bossGo.gameObject.transform.GetChild(0);
            //播放idle动作            
            {
                Animation[] idles = bossGo.GetComponentsInChildren<Animation>();
                for (int i = 0; i < idles.Length; i++)
                {
                    if (idles[i].GetClip("idle") != null)
                    {
                        idles[i].Play("idle", PlayMode.StopAll);
                        break;
                    }
                }
            }
        }
    }


    #region 右侧精英怪的加载
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_GANG_BUILD_MAIN;
    }

    /// <summary>
    /// Runs after the model asset loads. It moves the camera found under the model's grandparent to
    /// local z 9, keeping x and y, puts the model on EffectLayer and makes the texture visible
    /// again.
    /// </summary>
    private void LoadFinished(UnityEngine.Object obj, LoadFinishedProcessor _params)
    {
        GameObject charState = (GameObject)obj;
        Camera cam = charState.transform.parent.parent.GetComponentInChildren<Camera>();
        if (cam != null)
        {
            cam.transform.localPosition = new Vector3(cam.transform.localPosition.x, cam.transform.localPosition.y, 9);
        }
        //修改模型层级
        NGUITools.SetLayer(charState, LayerMask.NameToLayer("EffectLayer"));
        bossModel.gameObject.SetActive(true);
    }
    #endregion

    /// <summary>
    /// Rebuilds every panel from the hero's gang building levels. With no config row for the
    /// current main level it returns at once and leaves all widgets as they were.
    /// </summary>
    void RefreshAllData()
    {
        uint mainLevel = Hero.MyHero.m_gang.m_gangBuild.buildlevel[0];
        if (!GangLevelConfig.mTemplateList.TryGetValue(mainLevel, out mainBuildInfo))
        {
            mainBuildInfo = null;
            return;
        }

        // TryGetValue leaves mainBuildNextInfo null when the next row is missing, which selects
        // the max-level branch below.
        GangLevelConfig.mTemplateList.TryGetValue(mainLevel + 1, out mainBuildNextInfo);

        if ( mainBuildNextInfo==null || mainBuildNextInfo.type != (uint)GangLevelConfig.BUILD_TYPE.BUILD_MAIN)
        {
            string mainBuildName = DataManager.GetStringLangById(mainBuildInfo.nameid);
            nameAndLevel.text = string.Format(DataManager.GetStringLangById(510000884), mainLevel, mainBuildName);
            mainBuildNextInfo = null;

            needObj.SetActive(false);
            fullObj.SetActive(true);
            UnityHelper.SetBtnState(levelUpButton, false);
        }
        else
        {
            UnityHelper.SetBtnState(levelUpButton, true);
            needObj.SetActive(true);
            fullObj.SetActive(false);
            //基本信息
            string mainBuildName = DataManager.GetStringLangById(mainBuildInfo.nameid);
            nameAndLevel.text = string.Format(DataManager.GetStringLangById(510000884), mainLevel, mainBuildName);
            //当前升级所需的条件
            List<UIItemData> needs = new List<UIItemData>();
            // Item ids of 0 and items CreateGameItemData cannot build are skipped. Gang money is
            // always appended, so needs holds at least one entry.
            for (int i = 0; i < mainBuildInfo.needitemid.Length; i++)
            {
                if (mainBuildInfo.needitemid[i] == 0)
                {
                    continue;
                }
                UIGameItemData itemData = Item.CreateGameItemData(mainBuildInfo.needitemid[i], mainBuildInfo.needitemcount[i]);
                if (itemData != null)
                {
                    itemData.bConsume = true;
                    needs.Add(itemData);
                }
            }

            UIGameItemData waigufalidata = new UIGameItemData();
            waigufalidata.currencyType =  CurrencyType.eGangMoney;
            waigufalidata.number = mainBuildInfo.needMoney;
            waigufalidata.bConsume = true;
            needs.Add(waigufalidata);

            // A count of 1 means only the money entry is present; it goes to needGrid1, and any
            // longer list goes to needGrid.
            if (needs.Count == 1)
            {
                needGrid.gameObject.SetActive(false);
                needGrid1.gameObject.SetActive(true);
                needGrid1.DataProvider = needs;
            }
            else
            {
                needGrid1.gameObject.SetActive(false);
                needGrid.gameObject.SetActive(true);
                needGrid.DataProvider = needs;
            }

            needLevel.text = string.Format(DataManager.GetStringLangById(510000886), mainBuildInfo.levelCount);

            // Sums side buildings 1 to 15; e.g. levels 2, 3 and 1 with the rest at 0 give 6. Below
            // levelCount the requirement text turns red, otherwise dark grey at 58/255 per
            // channel.
            levelAll = 0;
            for (int i = 1; i < 16; i++)
            {
                levelAll += Hero.MyHero.m_gang.m_gangBuild.buildlevel[i];
            }
            needLevel.color = levelAll < mainBuildInfo.levelCount ? Color.red : new Color(58f/255f,58f/255f,58f/255f);
        }

        // A param slot becomes a row unless it is 0 at both levels, or 0 at the current level when
        // there is no next level. Indices within GANG_UPDATE_ATTRIBUTE for this building type are
        // plain values. Higher indices hold a creature prototype id whose attribute table fills
        // attributeGrid2.
        List<UIItemData> attributeItemDatas = new List<UIItemData>();
        //单项属性
        for (int i = 0; i < mainBuildInfo.param.Length; i++)
        {
            if (mainBuildNextInfo == null)
            {
                if (mainBuildInfo.param[i] == 0)
                {
                    continue;
                }
            }
            else if(mainBuildInfo.param[i] == 0 && mainBuildNextInfo.param[i] == 0)
            {
                continue;
            }

            if (i < UnitDef.GANG_UPDATE_ATTRIBUTE[mainBuildInfo.type].Length)
            {
                GangUpdateAttrData attrData = new GangUpdateAttrData();
                attrData.name = UnitDef.GANG_UPDATE_ATTRIBUTE[mainBuildInfo.type][i];
                // The parentheses add the numbers first and then append the unit suffix; e.g.
                // extAddNum 5 and param 20 give 25 followed by the suffix.
                attrData.currAttr = (Hero.MyHero.m_gang.m_gangInfo.extAddNum + mainBuildInfo.param[i]) + UnitDef.GANG_UPDATE_PARAM_NAME[mainBuildInfo.type][i];
                if (mainBuildNextInfo == null)
                {
                    attrData.nextAttr = null;
                }
                else
                {
                    attrData.nextAttr = (Hero.MyHero.m_gang.m_gangInfo.extAddNum + mainBuildNextInfo.param[i]) + UnitDef.GANG_UPDATE_PARAM_NAME[mainBuildInfo.type][i];
                }
                attributeItemDatas.Add(attrData);
            }
            else
            {
                // Lists the creature's attribute values at both levels. If the next prototype or
                // attribute row is missing, nextAtt stays null and each row shows only the current
                // value.
                CreaturePrototype creaturePro;
                if (CreaturePrototype.mTemplateDir.TryGetValue(mainBuildInfo.param[i], out creaturePro))
                {
                    stUnitAttribute curValues;

                    if (stUnitAttribute.mTemplateList.TryGetValue(creaturePro.AttributesID, out curValues))
                    {
                        CreaturePrototype nextPro = null;
                        stUnitAttribute nextAtt = null;
                        if (mainBuildNextInfo != null )
                        {
                            CreaturePrototype.mTemplateDir.TryGetValue(mainBuildNextInfo.param[i], out nextPro);
                        }
                        
                        if (nextPro != null)
                        {
                            stUnitAttribute.mTemplateList.TryGetValue(nextPro.AttributesID, out nextAtt);
                        }

                        List<UIItemData> lstAtt = new List<UIItemData>();
                        for (int j = 0; j < curValues.AttValues.Length; j++)
                        {
                            if (nextAtt == null)
                            {
                                if (curValues.AttValues[j] == 0)
                                {
                                    continue;
                                }
                            }
                            else if (curValues.AttValues[j] == 0 && nextAtt.AttValues[j]==0)
                            {
                                continue;
                            }

                            // Attribute indices 6 and 9 are never listed.
                            if (j == 6 || j == 9)
                            {
                                continue;
                            }
                            GangUpdateAttrData attrData = new GangUpdateAttrData();
                            attrData.name = UnitDef.FIGHT_ATTRIBUTES[j] + "：";
                            attrData.currAttr = curValues.AttValues[j].ToString();
                            if (nextAtt == null)
                            {
                                attrData.nextAttr = null;
                            }
                            else
                            {
                                attrData.nextAttr = nextAtt.AttValues[j].ToString();
                            }
                            lstAtt.Add(attrData);

                        }
                        // Assigned once per matching param slot, so with several creature slots
                        // the last one's list is what remains shown.
                        attributeGrid2.DataProvider = lstAtt;
                    }
                }
            }
        }

        attributeGrid1.DataProvider = attributeItemDatas;

        List<UIItemData> atts3 = new List<UIItemData>();
        // Lists side building caps for types 1 to 15 except 1, 3 and 4. A next cap of 0, which
        // also covers the case with no next level, shows only the current cap.
        for (int i = 1; i < 16; i++)
        {
            switch (i)
            {
                case 1:
                case 3:
                case 4:
                    continue;
            }

            int curMaxLevel = mainBuildInfo.mainEffectMaxLevel[i];
            int nextMaxLevel = 0;
            if (mainBuildNextInfo != null)
            {
                nextMaxLevel = mainBuildNextInfo.mainEffectMaxLevel[i];
            }

            GangUpdateAttrData attrData = new GangUpdateAttrData();
            attrData.name = UnitDef.GANG_BUILD_NAME[i] + ": ";
            attrData.currAttr = string.Format(DataManager.GetStringLangById(510000887), curMaxLevel);
            if (nextMaxLevel == 0)
            {
                attrData.nextAttr = null;
            }
            else
            {
                attrData.nextAttr = string.Format(DataManager.GetStringLangById(510000887), nextMaxLevel);
            }
            atts3.Add(attrData);
        }
        attributeGrid3.DataProvider = atts3;
        // Moves the caps list back to its start after new data is set.
        UIScrollView scroll = NGUITools.FindInParents<UIScrollView>(attributeGrid3.gameObject);
        if (scroll != null)
        {
            scroll.ResetPosition();
        }
    }

    /// <summary>
    /// The model is destroyed here and drawn again by DrawBossModel on the next open.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        //释放模型
        if (bossGo != null)
        {
            DestroyImmediate(bossGo);
            bossGo = null;
        }
    }

    override protected void OnMPEventHandler(MPEventArgs args)
    {


        // Events are ignored while the page is inactive. Item changes, gang upgrades and updates
        // to the hero's own member record all rebuild the page.
        if (!gameObject.activeSelf)
        {
            return;
        }
        MPETypes type = args.Type;
        if (type == MPETypes.ITEM_ADD || type == MPETypes.ITEM_REMOVE || type == MPETypes.ITEM_UPDATE)
        {
            RefreshAllData();
        }

        if (type == MPETypes.GANG_UPDATE_SUC || (type == MPETypes.GANG_MEMBER_UPDATE_ONE && args.UID == Hero.MyHero.Guid))
        {
            RefreshAllData();
        }
    }

    /// <summary>
    /// Checks in this order: config present, a next level exists, the hero is master or submaster,
    /// levelAll meets levelCount, gang money covers needMoney, and the gang holds the required
    /// items. The first failing check shows its message and stops. Only then is the level-up sent
    /// with the next row's level.
    /// </summary>
    void OnClickUpdate()
    {
        if (mainBuildInfo == null)
        {
            return;
        }

        if (mainBuildNextInfo == null)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000891), true);
            return;
        }
        if (Hero.MyHero.m_gang.GetMySelfTitle() != GANG_TITLE_TYPE.TT_MASTER && Hero.MyHero.m_gang.GetMySelfTitle() != GANG_TITLE_TYPE.TT_SUBMASTER)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000892), true);
            return;
        }

        //其它建筑物最高限制等级
        if (levelAll < mainBuildInfo.levelCount)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000893), true);
            return;
        }

        if (mainBuildInfo.needMoney > Hero.MyHero.m_gang.m_gangInfo.money)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(510000894), DataManager.GetCurrencyTypeName(CurrencyType.eGangMoney)), true);
            return;
        }

        // Only item indices 0 and 1 are checked, so the config arrays need at least two entries.
        for (int i = 0; i < 2; i++)
        {
            if (Hero.MyHero.m_gang.GetItemCount(mainBuildInfo.needitemid[i]) < mainBuildInfo.needitemcount[i])
            {
                HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(97100633), DataManager.GetItemName(mainBuildInfo.needitemid[i])), true);
                return;
            }
        }

        Hero.MyHero.GameServerSession.m_GangHandler.SendBuildLevelUp(Hero.MyHero.m_gang.m_gangInfo.Id,
            GangLevelConfig.BUILD_TYPE.BUILD_MAIN, mainBuildNextInfo.level);
    }

}
