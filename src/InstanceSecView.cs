/*
 * Drives a form that lists the great-rift sections and the player's remaining entries. OnOpen
 * subscribes to the hero's attribute changes, resets MapId and fills the grid with one template
 * per sectionId, and OnClose removes that subscription. Attribute and instance-count changes call
 * Dirty(true), item events only refresh the grid, and OnReset rewrites the team label and the
 * entry count. A RIFT_UPDATA event stores the map id in MapId. For map type 33 it also sends the
 * enter request through loginNext.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using ZalleVik;

public class InstanceSecView : TableForm
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null while no view exists.
    /// </summary>
    private static InstanceSecView m_Instance = null;
    public static InstanceSecView Instance
    {
        get { return m_Instance; }
    }
    public UILabel lblNumInfo;

    public UIItemGrid m_grid_Instance;

    private List<UIItemData> m_lstMemeber = new List<UIItemData>();
    private List<UIItemData> m_list_Instance = new List<UIItemData>();
    public UILabel lbl_lb1;
    [HideInInspector]
    public uint MapId;
    public UILabel lbl_team;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_DUNGEONVIEW;
    }

    void OnClickFAQ()
    {
        FAQForm FAQ = ((FAQForm)MainUILayer.Instance.PushForm("UIFAQ"));
        FAQ.ShowDATA(FAQTYPE.new_damijing);
    }
    public override bool ReOpen() { return true; }

    protected override void Awake()
    {
        base.Awake();
        m_Instance = this;
        m_grid_Instance._OnSelect += OnSelectInstanceChange;
    }

    void OnDestroy()
    {
        m_grid_Instance._OnSelect -= OnSelectInstanceChange;
        m_Instance = null;
    }

    void mySelfOnAtrDataChanged(uint attrId)
    {
        if (!this.gameObject.activeInHierarchy)
        { return; };
        if (attrId == (uint)PLAYER_FIELDS.INT_ONLINE
            || attrId == (uint)PLAYER_FIELDS.INT_COEFFICIENT_FIELD
            || attrId == (uint)PLAYER_FIELDS.INT_COEFFICIENT_FIELD_1
            || attrId == (uint)PLAYER_FIELDS.INT_COEFFICIENT_FIELD_2)
        {
            Dirty(true);
        };
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += mySelfOnAtrDataChanged;
        RefreshCurrencyNum();
        lbl_lb1.text = DataManager.GetStringLangById(510001387);
        GameSession.Instance.m_InstanceSecGetReward = false;
        MapId = 0;

        m_list_Instance.Clear();

        UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(m_grid_Instance.gameObject);
        if (scrollView != null)
        {
            // Resets the list's scroll position to its start on each open.
            scrollView.SetDragAmount(0, 0, false);
        }

        // Keeps the first template found for each sectionId. Templates with sectionIds 1, 1, 2
        // give two entries: the first 1 and the 2. The inner scan makes this quadratic in the
        // number of templates.
        foreach (Map_great_rift curTable1 in Map_great_rift.mTemplateList)
        {
            Map_great_rift table1 = curTable1;
            bool alreadyCreate = false;
            foreach (UIItemData curTable2 in m_list_Instance)
            {
                Map_great_rift table2 = (Map_great_rift)curTable2;
                if (table2.sectionId == table1.sectionId)
                {
                    alreadyCreate = true;
                    break;
                }
            }
            if (alreadyCreate == false)
            {
                m_list_Instance.Add(table1);
            }
        }

        m_grid_Instance.DataProvider = m_list_Instance;
    }

    protected override void OnClose()
    {
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= mySelfOnAtrDataChanged;
        base.OnClose();
    }

    void OnSelectInstanceChange(UIItemSlot selectItem)
    {
    }

    /// <summary>
    /// With this empty override, the base Start does not run for this form.
    /// </summary>
    protected override void Start()
    {
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // This checks activeSelf, while the attribute handler checks activeInHierarchy.
        if (!gameObject.activeSelf)
            return;

        switch (args.Type)
        {
            case MPETypes.RIFT_UPDATA:
                {
                    // MapId is assigned before the lookup, so it keeps the new id even when no
                    // MapInstanceAttr matches and the event is dropped.
                    MapId = (uint)args.UID;
                    MapInstanceAttr table;
                    if (!MapInstanceAttr.mTemplateList.TryGetValue(MapId, out table))
                    {
                        return;
                    }
                    // Only map type 33 triggers an immediate enter request.
                    if (table.mapType == 33)
                    {
                        loginNext(null);
                    }
                    break;
                }
            case MPETypes.UPDATA_INSTANCE_NUM:
                {
                    Dirty(true);
                    break;
                }
            case MPETypes.ITEMSTORAGE_LOAD:
            case MPETypes.ITEM_REMOVE:
            case MPETypes.ITEMSTORAGE_SWAP:
            case MPETypes.ITEM_SELL:
            case MPETypes.ITEM_ADD:
                {
                    m_grid_Instance.Dirty();
                    break;
                }
        }
    }

   

    /// <summary>
    /// The message box argument is not read; the request uses the stored MapId.
    /// </summary>
    public void loginNext(MessageBox messageBox)
    {
        GameSession.Instance.m_TeamHandler.SendRIFT_ENTER(MapId);
    }



    protected override void OnReset()
    {
        base.OnReset();
        RefreshCurrencyNum();

        //--刷新小队伍按钮
        if (Hero.MyHero.m_Team != null)
        {
            lbl_team.text = DataManager.GetStringLangById(510000646);
        }
        else
        {
            lbl_team.text = DataManager.GetStringLangById(510000647);
        }

        TimeAndMax inst;

        // The entry count is read from key 33, and without that key the count label keeps its old
        // text. Non-positive times are shown as 0.
        if (Hero.MyHero.m_MapInstanceTime.TryGetValue(33, out inst))
        {
            uint freeReset = 0;
            if (inst._time <= 0)
            {
                freeReset = 0;
            }

            else
            {
                freeReset = inst._time;
            }
            lblNumInfo.text = string.Format(DataManager.GetStringLangById(510000648), freeReset);
        }
        RefreshCurrencyNum();
    }

    void OnClickStartChallenge()
    {
        // Starting is refused while the hero's current map has subType 33, before the selection is
        // checked.
        if (Hero.MyHero.mapInfo.subType == 33)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000649), true);
            return;
        }

        if (m_grid_Instance.SelectItem == null)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000999), true);
            return;
        }
        // The cast requires the grid's slots to be InstanceSecItemSlot, and that slot carries out
        // the entry itself.
        InstanceSecItemSlot instItem = (InstanceSecItemSlot)m_grid_Instance.SelectItem;
        instItem.OnClickLogin();
    }

    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_DUNGEONVIEW);
    }

    void OnClickSendAddTimes()
    {

        // Requests extra entries through the VIP service type for rift entry purchases.
        Hero.MyHero.GameServerSession.SendBuyInstanceTimes(VipService.VIPSERVICETYPE.VIPSERVICETYPE_RIFT_INS_BUY_ENTER_TIMES);
    }
    #region 组队

    /// <summary>
    /// 打开组队界面
    /// </summary>
    void OnClickOpenTeamHall()
    {
        // With a team, the player's team form opens. Otherwise the team hall opens, set to go on
        // to TeamInfoForm and titled with the same string as the no-team label.
        if (Hero.MyHero.m_Team != null)
        {
            MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_MY_TEAM);
        }
        else
        {
            TeamHallForm tfr = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_TEAM_HALL) as TeamHallForm;
            if (tfr != null)
            {
                tfr.SetNextTable("TeamInfoForm");
                tfr.lbl_title.text = DataManager.GetStringLangById(510000647);
            }
        }
    }


    #endregion

 


}
