/*
 * A friend-list row that adds a red unread marker to the shared social row. On reset, the marker
 * is lit if the friend has offline chat or has an unread whisper. A whisper is found either in
 * FriendForm's open list or in chat cache list 2. SetHasRead clears the offline flag, tells the
 * server and hides the marker. Clicking the row stores the grid's selection index in
 * FriendGroupSlot.ind, and clicking the head opens a FriendTip for the friend.
 */
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

    public class FriendSlot : SocialItemSlot
    {
        public UISprite red_hint;

        protected override void OnReset()
        {
            base.OnReset();

            if (red_hint != null && data != null)
            {
                NGUITools.SetActive(red_hint.gameObject, data.m_hasChatOffline || GetHasWhisperChatMsg() || GetWhisperChatMsg());
            }
            // When the base slot bound a system entry (data1) instead, the marker is forced off
            // and the log red point is cleared.
            if (red_hint != null && data1 != null)
            {
                RedHintPointMgr.SetLogRedPoint(false);
                NGUITools.SetActive(red_hint.gameObject, false);
            }

        }

        bool GetHasWhisperChatMsg()
        {
            if (FriendForm.Instance == null || FriendForm.Instance.ls == null || FriendForm.Instance.ls.Count == 0)
            {
                return false;
            }
            List<UIItemData> ls = FriendForm.Instance.ls;
            for (int i = 0; i < ls.Count; i++)
            {
                ChatMsgItem item = ls[i] as ChatMsgItem;
                if (item != null)
                {
                    // The uint cast keeps only the low 32 bits of fromGuid so it can be compared
                    // with the social id. Only messages whose m_hasRed is false count.
                    if (!item.m_hasRed && (uint)item.fromGuid == data.m_socialGuid)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        bool GetWhisperChatMsg()
        {
            List<UIItemData> ls = ServerDataCache.Instance._chatCache.GetCacheItemList(2);
            for (int i = 0; i < ls.Count; i++)
            {
                ChatMsgItem item = ls[i] as ChatMsgItem;
                // Same test as the method above, but over cached list 2, and it takes the low part
                // with GET_LOW_GUID instead of a cast.
                if (item != null && ObjectDef.GET_LOW_GUID(item.fromGuid) == data.m_socialGuid && !item.m_hasRed)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The read notice goes to the server only when offline chat was pending. The marker is
        /// hidden whenever data is set, even without offline chat.
        /// </summary>
        public void SetHasRead()
        {
            if (data != null)
            {
                if (data.m_hasChatOffline)
                {
                    data.m_hasChatOffline = false;
                    data.m_chatOfflines = null;
                    Hero.MyHero.GameServerSession.m_ChatSocialHandler.SendSocialChatRead(data.m_socialGuid);
                }

                if (red_hint != null)
                {
                    NGUITools.SetActive(red_hint.gameObject, false);
                }
            }
        }

        void OnClickHeadTip()
        {
            if (data == null)
                return;

            FriendTip form = (FriendTip)MainUILayer.Instance.PushForm("FriendTip");
            form.SetItem(data);
        }

        public override void OnClickItem()
        {
            base.OnClickItem();
            var grid = this.GetComponentInParent<UIItemGrid>();

            if (grid != null)
            {
                FriendGroupSlot.ind = grid.SelectIndex;
            }
        }
    }
