/*
 * Shows one recommended player with name, level and class head icon, and sends a friend request
 * when the add button is clicked. OnReset binds the row data and builds Guid. OnClickAddFriend
 * first calls DelRecommandItem with the raw id, then sends the add request using the Guid built
 * during the reset.
 */
using System;
using UnityEngine;

    public class FriendRecommandSlot : ZalleVik.UIItemSlot
    {
        public UILabel lbl_name;
        public UILabel lbl_level;
        public UISprite sp_icon;
        public GameObject button;
        [HideInInspector]
        public ulong Guid;
        [HideInInspector]
        public SocialFriendRecommandItem data;

        protected override void OnReset()
        {
            base.OnReset();

            data = GetItemData<SocialFriendRecommandItem>();
            if (data != null)
            {
                // The server id is widened into a full guid under the TYPE_PLAYER high part, the same
                // way every social slot builds one for social requests.
                Guid = ObjectDef.MAKE_GUID(ObjectDef.TYPE_PLAYER, data.guid);
                lbl_name.text = data.name;
                lbl_level.text = data.level.ToString();
                sp_icon.atlas = IconSet.Instance.GetPlayerHeadIconAtlas();
                sp_icon.spriteName = IconSet.Instance.GetPlayerHeadIconByClass((PlayerClass)data.cls);

                // The friend lookup uses the raw low id, not the widened Guid. The add button is
                // shown only when no friend entry matches that id.
                if( Hero.MyHero.m_Social.GetFriendItem(data.guid) == null )
                {
                    NGUITools.SetActive(button, true);
                }
                else
                {
                    NGUITools.SetActive(button, false);
                }
            }

            
        }

        void OnClickAddFriend()
        {
            if (data == null)
                return;

            Hero.MyHero.m_Social.DelRecommandItem(data.guid);
            // The second argument 0 is the value FriendTip uses for a friend add, while it passes
            // 1 for the block list.
            Hero.MyHero.GameServerSession.m_ChatSocialHandler.SendSocialAdd(Guid, 0);
        }
    }
