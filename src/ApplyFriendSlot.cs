using UnityEngine;

public class ApplyFriendSlot : SocialItemSlot
{
    public Transform[] buttons;

    protected override void Awake()
    {
        base.Awake();
        // Only the first child styles the buttons, so a grid of slots does this once instead of
        // once per row.
        if (transform.parent != null && transform.parent.GetChild(0) == transform)
        {
            DataManager.ChangeButton(buttons);
        }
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
