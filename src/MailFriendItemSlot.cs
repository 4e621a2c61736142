/*
 * Friend row in the mail recipient picker. It shows the name, level and a class-based head icon
 * from SocialItemData, and on selection it writes the friend's name into MailView's recipient
 * label.
 */
using UnityEngine;
using ZalleVik;

/// <summary>
/// 邮件下选好友收件人
/// </summary>
public class MailFriendItemSlot : UIItemSlot
{

    public UISprite icon;
    public UILabel name;
    public UILabel level; 

    public SocialItemData data; 

    protected override void OnReset()
    {
        base.OnReset();

        data = GetItemData<SocialItemData>();
        if (data != null)
        {
            name.text = string.Format(data.m_strName, new object[]{});
            level.text = data.m_level.ToString();

            // The head icon atlas is set before the sprite name, so the class sprite is looked up
            // in that atlas.
            icon.atlas = IconSet.Instance.GetPlayerHeadIconAtlas();
            icon.spriteName = IconSet.Instance.GetPlayerHeadIconByClass((PlayerClass)data.m_class);
        }
    }
    protected override void UnSelected()
    {
        base.UnSelected();

    }

    protected override void OnSelected()
    {
        base.OnSelected();

        // Needs MailView.mInstance to exist whenever this slot can be selected with data.
        if (data != null)
        {
            MailView.mInstance.lblSendToUser.text = data.m_strName;
        }

    }

}
