/*
 * Hosts the gang system window and picks the join page or the gang-detail page depending on
 * whether the hero has a gang. OnOpen subscribes to attribute changes for the currency display,
 * and OnClose removes that handler. Gang events either re-run the page choice or update the member
 * red dot. Tabs load their pages through SetNextTable, and ShowIndexMenu shows a single left-menu
 * group.
 */
using UnityEngine;
using ZalleVik;

public class SystemGangView : TableForm
{
    /// <summary>
    /// Left-menu groups: index 0 is shown without a gang and index 1 with one.
    /// </summary>
    public GameObject[] gbLMenu;

    public GameObject redTipGangMember;
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SYSTEM_GANG;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += OnSelfAttributeChanged;

        OnClickGangView();
        RefreshCurrencyNum();
        redTipGangMember.SetActive(GangHallView.HaveApplyPlayer());
    }

    protected override void OnClose()
    {
        base.OnClose();
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= OnSelfAttributeChanged;
    }

    protected override void OnReset()
    {
        base.OnReset();
    }

    /// <summary>
    /// Only the three currency attributes refresh the display.
    /// </summary>
    void OnSelfAttributeChanged(uint attId)
    {
        if (!gameObject.activeInHierarchy)
            return;
        if (attId == (uint)Hero.AttributeId.RMB || attId == (uint)Hero.AttributeId.BIND_RMB || attId == ((uint)Hero.AttributeId.MONEY))
        {
            RefreshCurrencyNum();
        }
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!gameObject.activeSelf)
            return;
        MPETypes type = args.Type;
        switch (type)
        {
            // Creating or deleting a gang re-runs the page choice, since membership may have
            // changed.
            case MPETypes.GANG_CREATE:
                OnClickGangView();
                break;

            case MPETypes.GANG_DELETE:
                OnClickGangView();
                break;

            // Join requests and invites only affect the member tab's red dot.
            case MPETypes.GANG_AUTO_ADD:
            case MPETypes.GANG_MSG_INVITE:
                redTipGangMember.SetActive(GangHallView.HaveApplyPlayer());
                break;
        }
    }

    public void OnClickGangView()
    {
        if (Hero.MyHero.m_gang == null)
        {
            ShowIndexMenu(0);
            OnClickGangJoinView();
        }
        else
        {
            ShowIndexMenu(1);
            OnClickGangDetailView();
        }
    }

    public void OnClickGangJoinView()
    {
        SetNextTable("GangJoinForm", true);
    }

    public void OnClickGangCreateView()
    {
        SetNextTable("CreateGangForm", true);
    }

    public void OnClickGangDetailView()
    {
        SetNextTable("GangForm", true);
    }

    public void OnClickGangMemberView()
    {
        SetNextTable("GangMemberForm", true);
    }

    public void OnClickGangFightDeclareView()
    {
        MainUILayer.Instance.PushForm("GangFightDeclareForm");
    }

    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_SYSTEM_GANG);
    }

    /// <summary>
    /// Shows only the group at the given index; an out-of-range index hides every group.
    /// </summary>
    void ShowIndexMenu(int index)
    {
        for (int i = 0; i < gbLMenu.Length; ++i)
        {
            if (i == index)
                NGUITools.SetActive(gbLMenu[i], true);
            else
                NGUITools.SetActive(gbLMenu[i], false);
        }
    }

    /// <summary>
    /// Without a gang, the game and benefit tabs fall back to the join page.
    /// </summary>
    public void OnClickGangGame()
    {
        if (Hero.MyHero.m_gang == null)
        {
            ShowIndexMenu(0);
            OnClickGangJoinView();
        }
        else
        {
            ShowIndexMenu(1);
            SetNextTable("GangGame1", true);
            // The content flag is pushed only when a GangGame instance exists: true for the game
            // page, false for the benefit page.
            if (GangGame.mInstance != null)
            {
                GangGame.mInstance.ShowContent(true);
            }
        }
    }

    public void OnClickGangBenefit()
    {
        if (Hero.MyHero.m_gang == null)
        {
            ShowIndexMenu(0);
            OnClickGangJoinView();
        }
        else
        {
            ShowIndexMenu(1);
            SetNextTable("GangGame2", true);
            if (GangGame.mInstance != null)
            {
                GangGame.mInstance.ShowContent(false);
            }
        }
    }

    void OnClickGangBuild()
    {
        Hero.MyHero.ToNpcForm((uint)NpcPrototype.NPCFlags.UNIT_NPC_FLAG_GANG);
    }

    /// <summary>
    /// Red dot for the gang entry: false when the apply-gang feature check fails, otherwise whether
    /// there are any applicants.
    /// </summary>
    public static bool HaveActiveRedTipInGang()
    {
        if (!UnityHelper.CheckCanEnter((int)HelpDef.HELP_TYPE.APPLY_GANG, false))
            return false;
        return GangHallView.HaveApplyPlayer();
    }
}
