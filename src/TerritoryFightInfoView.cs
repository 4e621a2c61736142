/*
 * Lists the gangs in the current territory war, sorted by battle slot and then by territory, and
 * shows a placeholder when the list is empty. Awake publishes the instance through the static
 * Instance property, and OnReset rebuilds the list on each reset. The go button walks the hero to
 * the NPC with the MANOR_SIGN flag.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;
public class TerritoryFightInfoView : TableForm {

    public UIItemGrid FightGangGrid;
    public List<UIItemData> FightGang = new List<UIItemData>();
    public GameObject noshowwnd;
    public UILabel hitMsg;
    public GameObject bg;
    private static TerritoryFightInfoView m_Instance;
    public static TerritoryFightInfoView Instance
    {
        get
        {
            return m_Instance;
        }
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_TerritoryFightInfoView;
    }

    protected override void Awake()
    {
        base.Awake();
        // Overwritten by each instance that wakes; nothing here clears it.
        m_Instance = this;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        hitMsg.text = DataManager.GetStringLangById(98335311);
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void OnReset()
    {
        base.OnReset();
        GetFightGangInfo();
        FightGangGrid.DataProvider = FightGang;
        // With no battles, the placeholder replaces the background.
        if (FightGang.Count == 0)
        {
            noshowwnd.SetActive(true);
            bg.SetActive(false);
            return;
        }
        noshowwnd.SetActive(false);
        bg.SetActive(true);
    }
    /// <summary>
    /// 获取本次行会战的玩家仙盟信息
    /// </summary>
    void GetFightGangInfo()
    {
        // Cleared first because the same list object is reused on every reset.
        FightGang.Clear();
        foreach (KeyValuePair<uint, ManorBattleVS> variable in Hero.MyHero.GameServerSession.m_GangHandler.manorBattleDic)
        {
            FightGang.Add(variable.Value);
        }
        FightGang.Sort(SortFightGang);
    }

    /// <summary>
    /// Sorts ascending by _battleTimeIdx, with ties broken by ascending _manorId; for example,
    /// (1,5) comes before (1,7), which comes before (2,3). Every item comes from manorBattleDic, so
    /// both casts yield ManorBattleVS.
    /// </summary>
    private int SortFightGang(UIItemData item1, UIItemData item2)
    {
        ManorBattleVS A = item1 as ManorBattleVS;
        ManorBattleVS B = item2 as ManorBattleVS;
        if (A._battleTimeIdx > B._battleTimeIdx)
            return 1;
        else if(A._battleTimeIdx == B._battleTimeIdx)
        {
            if (A._manorId > B._manorId)
                return 1;
            else if (A._manorId < B._manorId)
                return -1;
            return 0;
        }
        return -1;
    }

    void OnClickGo()
    {
        // Finds the NPC with the MANOR_SIGN flag, starts the auto-walk and pops forms back to the
        // main view.
        Hero.MyHero.AutoWayToNpc((uint)DataManager.GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_MANOR_SIGN), null, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
        MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
    }

    void OnClickClose()
    {
        SafeClose();
    }

}
