/*
 * Mail list row that fills its labels from MailDef.MailListInfo: subject, sender, read-state icon,
 * expiry date and an attachment marker. The mail type decides both how the subject is read and
 * which sender text and colour appear.
 */
using UnityEngine;
using ZalleVik;
using System;

public class MailItemSlot : UIItemSlot
{
    public UILabel lblMailName;
    public UILabel lblSenderName;
    public UISprite IconState;
    public UILabel lblTime;
    public UISprite iconAttatch;

    [HideInInspector]
    public MailDef.MailListInfo info;
     
    void Start()
    {

    }

    void OnDestroy()
    {

    }

    protected override void OnReset()
    {
        // An nIndex of -1 skips the refresh entirely, including the base reset, so the row keeps
        // its previous contents.
        if (nIndex == -1)
        {
            return;
        }
         
        base.OnReset();

        info = GetItemData<MailDef.MailListInfo>();
        if (info == null)
        {
            return;
        }

        // Types 3, 4 and 5 carry subjects that DataManager builds from JSON; all other types show
        // the raw subject.
        if (info.type == 4 ||
            info.type == 5 ||
            info.type == 3)
        {
            lblMailName.text = DataManager.BuildStringFromJson(info.subject); ;
        }
        else
        {
            lblMailName.text = info.subject;
        }
        

        // Green is the default, and only the player-sent case below switches to blue.
        lblSenderName.color = UnityEngine.Color.green;
        // Types 1 and 5, type 2, and types 3 and 4 each get a fixed sender text; any other type
        // shows the sender's name through a format.
        if (info.type == 1 || info.type == 5)
        {
            lblSenderName.text = DataManager.GetStringLangById(510000965);
        }
        else if (info.type == 2)
        {
            lblSenderName.text = DataManager.GetStringLangById(510000966);
        }
        else if (info.type == 3 || info.type == 4)
        {
            lblSenderName.text = DataManager.GetStringLangById(510000967);
        }
        else
        {
            lblSenderName.text = string.Format(DataManager.GetStringLangById(510000968), info.sender);
            lblSenderName.color = UnityEngine.Color.blue;
        }

        // ischecked 1 shows the opened-mail icon, and any other value shows the unread one.
        if (info.ischecked == 1)
        {
            IconState.spriteName = "chat_youjian2";
            IconState.MakePixelPerfect();
        }
        else
        {
            IconState.spriteName = "mailIcon";
            IconState.MakePixelPerfect();
        }

        // Shows the expiry moment, delivery time plus lifetime, as month and day.
        DateTime time = UnityHelper.ConvertIntDatetime(info.deliver_time + info.expire_time);
        lblTime.text = string.Format(DataManager.GetStringLangById(510000969), time.Month, time.Day);

        // The marker shows when either items or money are attached.
        iconAttatch.gameObject.SetActive(info.hasAttachment > 0 || info.hasMoneys > 0);
          
    }
}
