/*
 * Fills an inspection panel for another player, with every value read from
 * ServerDataCache.Instance._playerOtherCheckInfo, so that cache must be filled before the form
 * resets. OnReset drives the refresh: it sets the labels, draws the model, then rebuilds the
 * attribute and equipment lists and hands them to their grids. The model is drawn into a texture,
 * dressed through a FashionComponet whose load callbacks start an idle animation, and given a
 * PanelWithMouse component. OnClose destroys both the model and that component, so the next reset
 * builds them again.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class TargetPlayerForm : TableForm
{
    public UILabel lbl_character_fight;
    public UILabel lbl_character_name;
    public UILabel lbl_character_level;
    public UILabel lbl_character_class;
    public UILabel lbl_vip_level;
    public UISprite ico_vip_level;
    public UILabel lbl_mGang;   //帮会名
    public UILabel lbl_mRace;   //种族名
    public UIItemGrid m_equipSlotGrid;
    public UIItemGrid m_gridAttr;
    Item _selectEquipItem = null;
    Item _selectBagEquipItem = null;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null whenever no live form exists.
    /// </summary>
    private static TargetPlayerForm mInstance = null;

    public UITexture m_tex_model;
    /// <summary>
    /// Holds the model returned by FormManager.DrawModel. DrawTargetModel builds a model only while
    /// this is null, and OnClose nulls it so a later reset draws a new one.
    /// </summary>
    GameObject go = null;
    FashionComponet m_FashionComponet = null;

    /// <summary>
    /// Both lists are reused and cleared before each refill, so repeated resets don't pile up old
    /// entries.
    /// </summary>
    private List<UIItemData> m_listEquipItem = new List<UIItemData>();
    private List<UIItemData> m_listAttri = new List<UIItemData>();

    public TargetPlayerForm()
    {

    }

    public static TargetPlayerForm Instance
    {
        get
        {
            return mInstance;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        mInstance = this;
    }

    public override bool ReOpen()
    {
        return false;
    }
    protected override void OnOpen()
    {
        base.OnOpen();
    }

    /// <summary>
    /// 界面类型(FORM_TYPE_TARGETPLAYER)
    /// </summary>
    /// <returns></returns>
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_TARGETPLAYER;
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    protected override void OnReset()
    {
        base.OnReset();
        // Labels come first, then the model, then the two grids. All of them read the same cached
        // info.
        RefreshPlayerData();

        //刷新玩家模型
        DrawTargetModel();
        PrepareAttrData();
        PrepareEquipItemData();
    }
    /**刷新玩家的ui数据*/
    public void RefreshPlayerData()
    {
        lbl_character_fight.text = string.Format(DataManager.GetStringLangById(520000522), ServerDataCache.Instance._playerOtherCheckInfo.m_Fighting);
        lbl_character_name.text = ServerDataCache.Instance._playerOtherCheckInfo.name;
        lbl_character_level.text = string.Format(DataManager.GetStringLangById(520000519), ServerDataCache.Instance._playerOtherCheckInfo.level);
        lbl_character_class.text = " " + DataManager.GetPlayerClassById(ServerDataCache.Instance._playerOtherCheckInfo.playerClass);

        uint vip_lev = ServerDataCache.Instance._playerOtherCheckInfo.vipLevel;
        // A level of 0 clears the icon. A level of 3 gives the sprite name "VIP3".
        if (vip_lev > 0)
            ico_vip_level.spriteName = "VIP" + vip_lev;
        else
            ico_vip_level.spriteName = string.Empty;



        // An empty gang name shows a localized fallback text instead of a blank label.
        lbl_mGang.text = ServerDataCache.Instance._playerOtherCheckInfo.gangName == string.Empty ? DataManager.GetStringLangById(520000520) : ServerDataCache.Instance._playerOtherCheckInfo.gangName;
    }
    /**获取所有人物属性值*/
    private void PrepareAttrData()
    {
        m_listAttri.Clear();
        // The loop stops at the smaller of MAX_ATTRIBUTE_NUM and the FIGHT_ATTRIBUTES length.
        // m_FightAttValues must hold at least that many entries. Each index is stored as the
        // attribute id next to its value.
        for (int i = 0; i < (int)UnitDef.MAX_ATTRIBUTE_NUM && i < UnitDef.FIGHT_ATTRIBUTES.Length; i++)
        {
            int value = ServerDataCache.Instance._playerOtherCheckInfo.m_FightAttValues[i];

            AttrRandPair temp = new AttrRandPair();
            temp.id = (uint)i;
            temp.curVal = value;
            m_listAttri.Add(temp);
        }
        m_gridAttr.DataProvider = m_listAttri;
    }
    /**设置已穿戴的装备栏*/
    public void PrepareEquipItemData()
    {
        m_listEquipItem.Clear();
        ItemStorage playerEquipStorage = ServerDataCache.Instance._playerOtherCheckInfo.m_ItemStorage;
        // Grid order: regular slots from HEAD up to EQUIP_MAX_NUM (excluded), then awaken slots,
        // then the fashion weapon. A null storage adds nothing, and the grid receives an empty
        // list.
        for (uint i = (uint)EquipPosId.HEAD; i < (uint)EquipPosId.EQUIP_MAX_NUM; i++)
        {
            if (playerEquipStorage != null)
            {
                uint slotId = playerEquipStorage.GetEquipSlotSlotId(i);
                m_listEquipItem.Add(playerEquipStorage.GetItem(slotId));
            }
        }
        //觉醒装备栏
        for (uint i = (uint)EquipPosId.AWAKEN_WEAPON; i <= (uint)EquipPosId.AWAKEN_MAX_NUM; i++)
        {
            if (playerEquipStorage != null)
            {
                uint slotId = playerEquipStorage.GetEquipSlotSlotId(i);
                m_listEquipItem.Add(playerEquipStorage.GetItem(slotId));
            }
        }
        //时装武器
        if (playerEquipStorage != null)
        {
            uint slotId = playerEquipStorage.GetEquipSlotSlotId((uint)EquipPosId.FASION_WEAPON);
            m_listEquipItem.Add(playerEquipStorage.GetItem(slotId));
        }


        m_equipSlotGrid.DataProvider = m_listEquipItem;
    }


    protected override void OnClose()
    {
        if (go!=null)
        {
            // DestroyImmediate removes the model at once rather than at frame end, before go is
            // nulled.
            GameObject.DestroyImmediate(go);
            go = null;
        }
        // Removes the drag component that DrawTargetModel adds. Without this, each reopen would
        // stack another one on the texture.
        if (m_tex_model.gameObject.GetComponent<PanelWithMouse>()!=null)
        {
            GameObject.Destroy(m_tex_model.gameObject.GetComponent<PanelWithMouse>());
        }

    }
    /// <summary>
    /// Callback for the body fashion. Only the first Animation found among obj's children is used.
    /// It plays "ui_idle" if that clip exists, otherwise "idle", and otherwise does nothing.
    /// </summary>
    void LoadFashionFinished(GameObject obj)
    {

        if (obj != null)
        {
            UnityHelper.SetGameObjectLayer(obj, LayerMask.NameToLayer("EffectLayer"));
            Animation ani = obj.gameObject.GetComponentInChildren<Animation>() as Animation;
            if (ani != null && ani.GetClip("ui_idle") != null)
            {
                ani.Play("ui_idle", PlayMode.StopAll);
            }
            else
                if (ani != null && ani.GetClip("idle") != null)
                {
                    ani.Play("idle", PlayMode.StopAll);
                }
        }

    }
    /// <summary>
    /// This callback ignores obj and works on the whole model in go. Every Animation in its
    /// children gets the same ui_idle/idle choice.
    /// </summary>
    void LoadFinished(GameObject obj)
    {

        if (go != null)
        {
            UnityHelper.SetGameObjectLayer(go, LayerMask.NameToLayer("EffectLayer"));
            Animation[] animations = go.GetComponentsInChildren<Animation>();
            for (int i = 0; i < animations.Length; ++i)
            {
                if (animations[i].GetClip("ui_idle") != null)
                {
                    animations[i].Play("ui_idle", PlayMode.StopAll);
                }
                else
                    if (animations[i].GetClip("idle") != null)
                    {
                        animations[i].Play("idle", PlayMode.StopAll);
                    }
            }
        }


    }
    void DrawTargetModel()
    {
        if (go == null)
        {
            string path = DataManager.GetPlayerAvatarPath((PlayerClass)(int)ServerDataCache.Instance._playerOtherCheckInfo.playerClass);

            go = FormManager.DrawModel(this, m_tex_model, path);

            // The FashionComponet sits on the model's first child. Each fashion is read from
            // m_Fashions by its FashionPos index. The two wing entries are passed together to
            // SetWing.
            m_FashionComponet = go.transform.GetChild(0).gameObject.AddComponent<FashionComponet>() as FashionComponet;
            m_FashionComponet.SetBody(ServerDataCache.Instance._playerOtherCheckInfo.m_Fashions[(int)FashionPos.FASHION_BODY], new FashionComponet.LoadFinishedCallback(LoadFashionFinished));
            m_FashionComponet.SetHair(ServerDataCache.Instance._playerOtherCheckInfo.m_Fashions[(int)FashionPos.FASHION_HAIR]);
            m_FashionComponet.SetWeapon(ServerDataCache.Instance._playerOtherCheckInfo.m_Fashions[(int)FashionPos.FASHION_WEAPON], FashionComponet.weaponpoint, new FashionComponet.LoadFinishedCallback(LoadFinished));
            m_FashionComponet.SetWeaponEffect(ServerDataCache.Instance._playerOtherCheckInfo.m_Fashions[(int)FashionPos.FASHION_WEAPON_EFFECT]);
            m_FashionComponet.SetWing(ServerDataCache.Instance._playerOtherCheckInfo.m_Fashions[(int)FashionPos.FASHION_WING_BAK], ServerDataCache.Instance._playerOtherCheckInfo.m_Fashions[(int)FashionPos.FASHION_WING_FLY]);

            UnityHelper.SetGameObjectLayer(go, LayerMask.NameToLayer("EffectLayer"));
            if (go != null)
            {
                // Calling the body callback directly sets the layer and starts the idle animation
                // right away, without waiting for any load.
                LoadFashionFinished(go);
                // The drag target is the same first child that holds the FashionComponet.
                m_tex_model.gameObject.AddComponent<PanelWithMouse>();
                m_tex_model.gameObject.GetComponent<PanelWithMouse>().target = go.gameObject.transform.GetChild(0);
            }
        }
    }
    void OnClickClose()
    {
        // Closing goes through Form.SafeClose by form type, not through this instance.
        Form.SafeClose(FormType.FORM_TYPE_TARGETPLAYER);
    }
}
