/*
 * Shows the player's pending incoming friend requests in a grid, with a tip line that includes how
 * many there are, and lets the player accept or ignore all of them at once. Both bulk actions
 * clear the pending list, mark the form dirty and refresh the red hint. Social update events mark
 * it dirty only while it is active.
 */
using ZalleVik;
using UnityEngine;

public class ApplyFriendForm : TableForm
{
    public static ApplyFriendForm Instance;

    public UIItemGrid memGrid;
    public UILabel lbl_tip;
    
    public Transform[] buttons;

    #region methodd
    protected override void OnOpen()
    {
        base.OnOpen();
    }

    protected override void OnReset()
    {
        base.OnReset();
        memGrid.DataProvider = Hero.MyHero.m_Social.friendBeAddList;
        lbl_tip.text = string.Format(DataManager.GetStringLangById(98335138), Hero.MyHero.m_Social.friendBeAddList.Count);
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_NEW_APPLY_F;
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    void OnClickClose()
    {
        ZalleVik.Form.SafeClose(ZalleVik.FormType.FORM_TYPE_NEW_APPLY_F);
    }

    protected override void Awake()
    {
        base.Awake();
        DataManager.ChangeButton(buttons);
        Instance = this;
    }

    #endregion

    #region MPEVENT
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events that arrive while the form's object is inactive are ignored.
        if (!gameObject.activeSelf)
            return;

        MPETypes type = args.Type;
        switch (type)
        {
            case MPETypes.NEW_REC_UPDATE:
            case MPETypes.NEW_FRIENDS_UPDATA:
                {
                    Dirty(true);
                    break;
                }
        }
    }
    #endregion


    #region BtnCallBacks

    void OnClickAllIngore()
    {
        Hero.MyHero.m_Social.friendBeAddList.Clear();
        Dirty(true);
        RedHintPointMgr.HasApplyFriendRedTip();
    }

    void OnClickAllAccept()
    {
        // Sends one add request per pending entry, turning its stored social id into a player GUID
        // with the same 0 flag the per-row add uses; the list is cleared only after the loop has
        // sent every request.
        for (int i = 0; i < Hero.MyHero.m_Social.friendBeAddList.Count; i++)
        {
            Hero.MyHero.GameServerSession.m_ChatSocialHandler.SendSocialAdd(ObjectDef.MAKE_GUID(ObjectDef.TYPE_PLAYER, (Hero.MyHero.m_Social.friendBeAddList[i] as SocialItemData).m_socialGuid), (byte)0);
        }
        Hero.MyHero.m_Social.friendBeAddList.Clear();
        Dirty(true);
        RedHintPointMgr.HasApplyFriendRedTip();
    }
    #endregion

}
