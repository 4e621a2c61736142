/*
 * Renders one chat message in the message grid. OnReset reads the slot's ChatMsgItem and fills the
 * channel title, sender name, VIP title sprite, time and text, then sizes the background from a
 * per-character width estimate. Clicking a message from another player opens a player menu beside
 * the slot.
 */
using UnityEngine;

public class ChatItemSlot : ZalleVik.UIItemSlot
{
    public UILabel title;

    public UILabel m_HeroName;

    public UISprite m_VipTitle;

    public GameObject vipObj;
    public UILabel vipLevel;
    public UISprite icoVipLevel;

    public UILabel msg;
    public UILabel lbllv;
    public UISprite iconcls;
    public UISprite m_bg;

    public ChatMsgItem cc_data;

    public UILabel lbl_MsgTime;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnReset()
    {
        base.OnReset();
        cc_data = this.GetItemData<ChatMsgItem>();
        if (cc_data != null)
        {
            lbl_MsgTime.text = cc_data.datetime;
            vipObj.SetActive(false);
            if (!string.IsNullOrEmpty(cc_data.strFromName))
            {
                // A named sender gets a title with a url tag carrying the sender's guid around an
                // empty coloured span; a message without a sender name shows only the channel
                // name.
                title.text = string.Format("{0} [url={1}][FFF98D][-][/url]", cc_data.channelName, cc_data.fromGuid);

                m_HeroName.gameObject.SetActive(true);
                if (cc_data.viplevel == 0)
                {
                    m_VipTitle.gameObject.SetActive(false);
                }
                else
                {
                    m_VipTitle.gameObject.SetActive(true);
                    m_VipTitle.spriteName = SetVipTitleName(cc_data.viplevel, m_VipTitle);
                }

                m_HeroName.text = "[FFF98D]" + cc_data.strFromName + "[-]";
            }
            else
            {
                m_VipTitle.gameObject.SetActive(false);
                m_HeroName.gameObject.SetActive(false);
                title.text = cc_data.channelName;
            }
            msg.text = string.Format(DataManager.GetStringLangById(98335225), cc_data.strMessage);

            UnityEngine.Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(msg.transform, true);

            // Background width is estimated per character: uppercase letters count 12, CJK
            // characters 16, and each non-zero byte in the UTF-16 form of the rest 10, so ASCII
            // adds 10 each. For 'Hi你', counta, countb and countc are each 1, giving 38 and a width
            // of 58. Widths are capped at 384, and the height is the message bounds plus 6.
            int length = cc_data.strMessage.Length;            
            string str = System.Text.RegularExpressions.Regex.Replace(cc_data.strMessage, @"[A-Z]", string.Empty); //所有大写字符
            int counta = length - str.Length;

            string strb = System.Text.RegularExpressions.Regex.Replace(str, @"[一-龥]", string.Empty); //所有汉字
            int countb = str.Length - strb.Length;

            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(strb);
            int countc = 0;
            for (int i = 0; i < strb.Length * 2; i++)
            {
                if(bytes[i] > 0)
                {
                    countc++;
                }
            }

            //根据单字的大写或者汉字数量调节背景框长度
            int number = counta * 12 + countc * 10 + countb * 16;
            if (20 + number > 384)
            {
                m_bg.SetDimensions(384, (int)bounds.size.y + 6);
            }
            else
            {
                m_bg.SetDimensions(20 + number, (int)bounds.size.y + 6);
            }

            // A non-zero class shows the class icon and level and moves the title to x 30;
            // otherwise the icon group hides and the title moves to -27.2.
            if (cc_data.m_class != 0)
            {
                iconcls.parent.gameObject.SetActive(true);
                IconSet.Instance.SetPlayerHeadIconClass(iconcls, (PlayerClass)cc_data.m_class);
                lbllv.text = cc_data.m_playerLv.ToString();
                msg.text = string.Format(DataManager.GetStringLangById(98335225), cc_data.strMessage);
                title.transform.localPosition = new UnityEngine.Vector3(30.0f, title.transform.localPosition.y, 0.0f);
            }
            else
            {
                iconcls.parent.gameObject.SetActive(false);
                title.transform.localPosition = new UnityEngine.Vector3(-27.2f, title.transform.localPosition.y, 0.0f);               
            }
        }
    }

    public override void OnClickItem()
    {
        // Clicking your own message does nothing.
        if (Hero.MyHero.Guid != cc_data.fromGuid)
        {
            ShowPlayerMenu();
        }
    }

    void ShowPlayerMenu()
    {
        ZalleVik.MainUILayer layer = ZalleVik.MainUILayer.Instance;
        UIRoot root = NGUITools.FindInParents<UIRoot>(this.transform);
        // Converts the slot's world position into UIRoot space; the menu keeps that y and z with a
        // fixed x of 119.3.
        Vector3 posTo = root.transform.worldToLocalMatrix * this.gameObject.transform.position;

        PlayerMenuForm playerForm = layer.PushForm("PlayerMenuForm") as PlayerMenuForm;
        // A missing gang id is passed as 0.
        playerForm.ShowPlayerInfo(cc_data.fromGuid, null == cc_data.gangId ? 0u : cc_data.gangId._gangId,
            cc_data.strFromName, (uint)cc_data.m_class, (byte)cc_data.m_playerLv);
        playerForm.SetPosition(root, new Vector3(119.3f,posTo.y,posTo.z));
    }

    /// <summary>
    /// VIP levels 1 to 5 map to sprites icon_Title_22 to icon_Title_26 and set the sprite's width;
    /// any other level returns the bare prefix and leaves the width unchanged.
    /// </summary>
    string SetVipTitleName(int viplevel,UISprite vipTitle)
    {
        string prefix = "icon_Title_";

        if(viplevel == 1)
        {
            prefix += 22;
            vipTitle.width = 100;
        }
        else if(viplevel == 2)
        {
            prefix += 23;
            vipTitle.width = 120;
        }
        else if(viplevel == 3)
        {
            prefix += 24;
            vipTitle.width = 120;
        }
        else if(viplevel == 4)
        {
            prefix += 25;
            vipTitle.width = 130;
        }
        else if(viplevel == 5)
        {
            prefix += 26;
            vipTitle.width = 120;
        }

        return prefix;
    }
}
