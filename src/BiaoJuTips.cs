/*
 * Shows a tooltip for the player's active escort, built from the escort prototype held by the
 * hero's escort manager. The tooltip covers the escort's name and color, its state, the target NPC
 * and map, base money and experience items, per-robbery loot lines, health and remaining time.
 * OnReset builds all of this in one pass, and only when a prototype is present. RefreshBlood and
 * Update keep health and time current between resets. The 3D model is loaded once per opening,
 * guarded by a flag that OnOpen clears, and OnClose releases it.
 */
using UnityEngine;
using ZalleVik;

public class BiaoJuTips : TableForm
{
    public UILabel  m_biaoName;
    public UILabel  m_biaoBlood;
    public UILabel  m_biaoState;
    public UILabel  m_biaoTime;

    public UILabel  m_biaoTarget;
    public UILabel  m_biaoTargetName;
    public UILabel  m_biaoReward;
    public UILabel  m_biaoLootInfo;
    public UIItemGrid girdItem1;
    public UIItemGrid girdItem2;

    public BiaoJuItemModel model;

    public UISlider slider;

    bool m_bShowFirst = false;
	 
    // 镖局原型信息
    BiaoJuProtoType m_biaoProto;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_BIAOJU_TIP;
    }

    protected override void Awake()
    {
        base.Awake();
        // The model's GUID is built from this form's type and zero, so it stays fixed for the
        // form's lifetime.
        model._objGUID = ObjectDef.MAKE_GUID((uint)GetFormType(),0);
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        m_bShowFirst = false;
    }

    protected override void OnClose()
    {
        if (model != null) model.UnInit();
        base.OnClose();
    }

    protected override void OnReset()
    {
        base.OnReset();
        var biaoproto = Hero.MyHero.m_biaojuMan.biaoJuPrototype;
        if (biaoproto != null)
        {
            m_biaoProto = biaoproto;
            m_biaoName.text = string.Format(DataManager.GetStringLangById(510000522), m_biaoProto.times, DataManager.GetStringLangById(m_biaoProto._nameId));
            m_biaoName.color = BiaoJuSlot.GetColor((BiaoJuColorType)m_biaoProto._colorType);
            var stateStr = string.Empty;
            var targetStr = string.Empty;
            var targetNameStr = string.Empty;
            var rewardStr = string.Empty;
            // State 4 selects its own message; otherwise the message depends on whether the revive
            // count has reached the prototype's limit.
            if (Hero.MyHero.m_biaojuMan.m_biaoJuState == 4)
            {
                stateStr = DataManager.GetStringLangById(510000523);
            }
            else
            {
                if (Hero.MyHero.m_biaojuMan.m_biaoJuRevies == m_biaoProto._reviveTimes)
                {
                    stateStr = DataManager.GetStringLangById(510000524);
                }
                else
                {
                    stateStr = DataManager.GetStringLangById(510000525);
                }      
            }
            targetStr = DataManager.GetNpcName(m_biaoProto._targetNpcId);
            // The target NPC's map supplies the display name id that is shown before the NPC name.
            var mapId = NpcPrototype.mTemplateList[m_biaoProto._targetNpcId].mapId;
            var displayID = MapInfo.mTemplateList[mapId].display_id;
            for (int i = 0; i < Hero.MyHero.m_biaojuMan.m_bJiebiaoInfos.Count; ++i)
            {
                // Each robbery entry cuts the money by a further fifth of the base, truncated by
                // the cast: base 1000 gives 800 for the first entry and 600 for the second.
                uint finalMoney = (uint)(m_biaoProto._money * (1 - 0.2f  * (i+1)));
                uint finalExp = m_biaoProto._exp;
                var lastStr = string.Empty;
                // Only the entry at index reviveTimes - 1 has its experience scaled and gets the
                // extra suffix; with reviveTimes 3 and base experience 500, the third entry shows
                // 310.
                if (i == m_biaoProto._reviveTimes - 1)
                {
                    finalExp = (uint)(finalExp * 0.62f);
                    lastStr = DataManager.GetStringLangById(510000534);
                }
                // The last argument is a counter against a fixed 3, such as "2/3" for the second
                // entry.
                rewardStr += string.Format(DataManager.GetStringLangById(510000535), Hero.MyHero.m_biaojuMan.m_bJiebiaoInfos[i].name, lastStr, finalMoney,
                    finalExp,(i+1).ToString()+"/"+ 3);
            }
            RefreshBlood();
            m_biaoState.text = stateStr;
            m_biaoTarget.text = DataManager.GetStringLangById(510000536);
            m_biaoTargetName.text = DataManager.GetStringLangById(displayID) + " " + targetStr;
            var itemList = new System.Collections.Generic.List<UIItemData>();
            // Money and experience appear as reward items only when positive, so the grid can end
            // up empty.
            if (m_biaoProto._money > 0)
            {
                var moneyData = new UIGameItemData();
                moneyData.currencyType = (CurrencyType)m_biaoProto._moneyId;
                moneyData.number = m_biaoProto._money;
                itemList.Add(moneyData);
            }
            if (m_biaoProto._exp > 0)
            {
                var expData = new UIGameItemData();
                expData.currencyType = CurrencyType.eExp;
                expData.number = m_biaoProto._exp;
                itemList.Add(expData);
            }
            girdItem1.DataProvider = itemList;
            m_biaoLootInfo.text = rewardStr;
            // Later resets while the form stays open skip this, so the model is not reloaded on
            // every refresh.
            if (m_bShowFirst == false)
            {
                model.Show(m_biaoProto._modeId);
                m_bShowFirst = true;
            }
        }       
    }
    void RefreshBlood()
    {
        // The hp value is read as a fraction: 0.45 sets the slider to 0.45 and the label to 45%.
        m_biaoBlood.text = string.Format("{0}%", 100 * Hero.MyHero.m_biaojuMan.m_biaoJuHp);
        slider.value = Hero.MyHero.m_biaojuMan.m_biaoJuHp;
    }
    protected override void Update()
    {
        base.Update();
        if (gameObject.activeSelf == true)
        {
            // The duration is cast to int before dividing, so 125 seconds show as 2 and 5.
            m_biaoTime.text = string.Format(DataManager.GetStringLangById(510000537), (int)Hero.MyHero.m_biaojuMan.m_durationTime/60,
                (int)Hero.MyHero.m_biaojuMan.m_durationTime%60);
        }
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while the form is hidden; blood changes refresh only the health
        // display, not the whole form.
        if (gameObject.activeSelf == false)
        {
            return;
        }
        if (args.Type == MPETypes.BIAOJU_BLOOD_CHANGE)
        {
            RefreshBlood();
        }
    }

    void OnClickFindCar()
    {
        // Both find actions do nothing until OnReset has stored a prototype, then close this
        // tooltip after starting the movement.
        if (m_biaoProto != null)
        {
            Hero.MyHero.GameServerSession.m_BiaoJuHandler.SendAutoWayToBiaoJu();
            OnClickClose();
        }
    }

    void OnClickFindWay()
    {
        if (m_biaoProto != null)
        {
            Hero.MyHero.AutoWayToNpc(m_biaoProto._targetNpcId);
            OnClickClose();
        }
    }



    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_BIAOJU_TIP);
    }
}
