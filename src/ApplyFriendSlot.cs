using UnityEngine;

public class ApplyFriendSlot : SocialItemSlot
{
    public Transform[] buttons;

    protected override void Awake()
    {
        base.Awake();
        // Each row has its own buttons, cloned from the grid's unstyled template, so each row
        // styles them.
        DataManager.ChangeButton(buttons);
    }

    #region BtnCallBack
    void OnClickAdd()
    {
        Hero.MyHero.GameServerSession.m_ChatSocialHandler.SendSocialAdd(Guid, (byte)0);
        // Removed locally right after sending, without waiting for the server's reply.
        Hero.MyHero.m_Social.DelFriendBeAdd(data.m_socialGuid);
    }

    void OnClickIgnor()
    {
        Hero.MyHero.m_Social.DelFriendBeAdd(data.m_socialGuid);
    }
    #endregion
}
