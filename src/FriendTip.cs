/*
 * A popup form that shows a social contact's profile (name, level, class, gang and intimacy
 * hearts) along with a set of action buttons. A caller pushes the form and calls SetItem. SetItem
 * stores the entry and calls Dirty(true), and OnReset then redraws from data. OnReset ends with
 * PrepareButton, which picks the visible buttons from the entry's type and the hero's friend,
 * block, gang and team state, then lays out the grid again. Most handlers close the form first and
 * then send a single request through the hero's server session. They use Guid (the widened player
 * guid) or GuidLow (the raw social id), whichever that request takes.
 */
using System;
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

    public class FriendTip : Form
    {
        public UILabel lbl_name;
        public UILabel lbl_level;
        public UILabel lbl_className;
        public UISprite sp_icon;
        public UILabel lbl_gangName;
        public UISprite[] starIntimacy;
        public UILabel lbl_m_intimacy;
        public UIGrid buttonGrid;

        /// <summary>
        /// Each value is an index into buttons, so the order must match the GameObjects assigned to
        /// that array. Button_Count equals its length of 10.
        /// </summary>
        public enum ButtonType
        {
            Button_Look_Info,   //查看档案
            Button_Invite_Gang,
            Button_Add_Friend,
            Button_Del_Back,
            Button_Change,
            Button_Team,
            Button_Del_Friend,
            Button_Back_Friend,
            Button_Add_ToBlack,
            Button_Remove,
            Button_Count
        }
        public GameObject[] buttons = new GameObject[10];

        /// <summary>
        /// Each button is first given a default state and then may be switched by a condition, so
        /// the last write decides. The method reads data without a null check, and OnReset only
        /// calls it once data is non-null.
        /// </summary>
        protected void PrepareButton()
        {
            NGUITools.SetActive(buttons[(int)ButtonType.Button_Look_Info], true);
            // The gang button shows only when the hero has a gang that does not already contain
            // this player.
            if (Hero.MyHero.m_gang != null && !Hero.MyHero.m_gang.HasPlayer(data.m_socialGuid))
            {
                NGUITools.SetActive(buttons[(int)ButtonType.Button_Invite_Gang], true);
            }
            else
            {
                NGUITools.SetActive(buttons[(int)ButtonType.Button_Invite_Gang], false);
            }

            NGUITools.SetActive(buttons[(int)ButtonType.Button_Add_Friend], false);
            // Add friend shows when the player is on the block list or is not yet in the friend
            // list.
            if (Hero.MyHero.m_Social.GetIgnoreItem(data.m_socialGuid) != null || Hero.MyHero.m_Social.GetFriendItem(data.m_socialGuid) == null)
            {
                NGUITools.SetActive(buttons[(int)ButtonType.Button_Add_Friend], true);
            }

            NGUITools.SetActive(buttons[(int)ButtonType.Button_Del_Back], false);
            // Unblock needs an entry that is not a recent contact and that is on the block list.
            if (data.m_type != SocialType.eSocialType_RecentContact)
            {
                if (Hero.MyHero.m_Social.GetIgnoreItem(data.m_socialGuid) != null)
                {
                    NGUITools.SetActive(buttons[(int)ButtonType.Button_Del_Back], true);
                }
            }

            NGUITools.SetActive(buttons[(int)ButtonType.Button_Change], false);

            // Change group shows only for Contact entries that are not also blocked.
            if (data.m_type != SocialType.eSocialType_RecentContact)
            {
                if (data.m_type == SocialType.eSocialType_Contact)
                {
                    if (Hero.MyHero.m_Social.GetIgnoreItem(data.m_socialGuid) == null)
                    {
                        NGUITools.SetActive(buttons[(int)ButtonType.Button_Change], true);
                    }
                }
            }

            NGUITools.SetActive(buttons[(int)ButtonType.Button_Team], true);
            if (Hero.MyHero.m_Team != null)
            {
                if (Hero.MyHero.m_Team.HasPlayer(data.m_socialGuid))
                {
                    NGUITools.SetActive(buttons[(int)ButtonType.Button_Change], false);
                }
            }

            NGUITools.SetActive(buttons[(int)ButtonType.Button_Del_Friend], false);

            // Since Contact already excludes RecentContact, delete friend shows exactly for
            // Contact entries.
            if (data.m_type != SocialType.eSocialType_RecentContact && data.m_type == SocialType.eSocialType_Contact)
            {
                NGUITools.SetActive(buttons[(int)ButtonType.Button_Del_Friend], true);
            }

            NGUITools.SetActive(buttons[(int)ButtonType.Button_Back_Friend], false);

            // Moving back to the default group is offered only when the contact sits in a group
            // other than 0, the same test OnClickBackFriend repeats.
            if (data.m_type != SocialType.eSocialType_RecentContact
                && data.m_type == SocialType.eSocialType_Contact && data.m_groupId != 0)
            {
                NGUITools.SetActive(buttons[(int)ButtonType.Button_Back_Friend], true);
            }

            NGUITools.SetActive(buttons[(int)ButtonType.Button_Add_ToBlack], false);
            // Block shows only when the player is not already on the block list.
            if (Hero.MyHero.m_Social.GetIgnoreItem(data.m_socialGuid) == null)   //在黑名单上不显示加入黑名单
            {
                NGUITools.SetActive(buttons[(int)ButtonType.Button_Add_ToBlack], true);
            }

            NGUITools.SetActive(buttons[(int)ButtonType.Button_Remove], false);
            // Remove is offered only for recent contacts. OnClickRemove deletes using the entry's
            // own type.
            if (data.m_type == SocialType.eSocialType_RecentContact)
            {
                NGUITools.SetActive(buttons[(int)ButtonType.Button_Remove], true);
            }
            // The grid is laid out again after the active set of buttons has changed.
            buttonGrid.Reposition();
        }

        [HideInInspector]
        public ulong Guid;
        [HideInInspector]
        public uint GuidLow;

        [HideInInspector]
        public SocialItemData data;

        protected override void OnReset()
        {
            base.OnReset();

            if (data != null)
            {
                SocialItemData item = data;
                // For non-Contact entries such as blocked or recent players, intimacy is read from
                // the matching friend entry if one exists. A non-friend gets the text label and no
                // hearts.
                if (data.m_type != SocialType.eSocialType_Contact)
                    item = Hero.MyHero.m_Social.GetFriendItem(data.m_socialGuid);

                if (item != null)
                {
                    // starIntimacy needs at least five sprites. The first starMax use "heart" and
                    // the rest up to five use "heart2", so starMax 3 gives three "heart" and two
                    // "heart2".
                    int starMax = Social_Game.GetIntimacyStar((int)item.m_intimacy);
                    for (int i = 0; i < starMax; i++)
                    {
                        NGUITools.SetActive(starIntimacy[i].gameObject, true);
                        starIntimacy[i].spriteName = "heart";
                    }
                    for (int i = starMax; i < 5; i++)
                    {
                        NGUITools.SetActive(starIntimacy[i].gameObject, true);
                        starIntimacy[i].spriteName = "heart2";
                    }

                    NGUITools.SetActive(lbl_m_intimacy.gameObject, false);
                }
                else
                {
                    NGUITools.SetActive(lbl_m_intimacy.gameObject, true);
                    lbl_m_intimacy.text = DataManager.GetStringLangById(520000579u);
                    for (int i = 0; i < 5; i++)
                    {
                        NGUITools.SetActive(starIntimacy[i].gameObject, false);
                    }
                }

                // Both ids are kept for the handlers. Gang invites and social add or delete use
                // Guid, while group changes, team invites and the profile check use GuidLow.
                Guid = ObjectDef.MAKE_GUID(ObjectDef.TYPE_PLAYER, data.m_socialGuid);

                GuidLow = data.m_socialGuid;

                // Players with no gang name get a localized fallback text instead of an empty
                // label.
                if (string.IsNullOrEmpty(data.m_gang))
                {
                    lbl_gangName.text = DataManager.GetStringLangById(98335201);
                }
                else
                {
                    lbl_gangName.text = data.m_gang;
                }

                lbl_name.text = data.m_strName;
                lbl_level.text = data.m_level.ToString();
                sp_icon.atlas = IconSet.Instance.GetPlayerHeadIconAtlas();
                sp_icon.spriteName = IconSet.Instance.GetPlayerHeadIconByClass((PlayerClass)data.m_class);

                HeroCreateInfo c;

                // If the class has no template entry, lbl_className keeps whatever text it had
                // before.
                if (HeroCreateInfo.mTemplateList.TryGetValue(data.m_class, out c))
                {
                    lbl_className.text = DataManager.GetStringLangById(c.nameid);
                }


                PrepareButton();
            }
        }

        /// <summary>
        /// Stores the entry and marks the form dirty. Everything OnReset and the handlers read
        /// comes from the entry set here.
        /// </summary>
        public void SetItem(SocialItemData pItem)
        {
            data = pItem;

            Dirty(true);
        }

        protected override void OnOpen()
        {
            base.OnOpen();
        }

        /// <summary>
        /// The same form type is passed to SafeClose in OnClickClose.
        /// </summary>
        public override ZalleVik.FormType GetFormType()
        {
            return FormType.FORM_NEW_FRI_TIP;
        }

        public override bool IsNeedSetLayer()
        {
            return false;
        }

        public void OnClickClose()
        {
            SafeClose(FormType.FORM_NEW_FRI_TIP);
        }

        /// <summary>
        /// Builds the list of target groups, leaving out the contact's current group and group 0.
        /// If none remain, a message box appears and the tip stays open.
        /// </summary>
        void OnClickChangeGruop()
        {
            List<ZalleVik.UIItemData> groups = new List<UIItemData>();
            for (int i = 0; i < Hero.MyHero.m_Social._groupList.Count; i++)
            {
                SocialGroupItemData myGroup = (SocialGroupItemData)Hero.MyHero.m_Social._groupList[i];
                if (myGroup.groupid == data.m_groupId || myGroup.groupid == 0)
                {
                    continue;
                }
                groups.Add(Hero.MyHero.m_Social._groupList[i]);
            }

            if (groups.Count == 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335145), true);
                return;
            }

            // The tip closes before the group-change form is pushed and given GuidLow along with
            // the current group id.
            OnClickClose();
            NewChangeFriendForm form = (NewChangeFriendForm)MainUILayer.Instance.PushForm("NewChangeFriendForm");
            form.SetItem(GuidLow, data.m_groupId);
        }

        /// <summary>
        /// A contact already in group 0 gets a message instead. Otherwise the tip closes and a
        /// confirm box appears, and BackFriend runs only on OK.
        /// </summary>
        void OnClickBackFriend()
        {
            if(data.m_groupId == 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335146), true);
                return;
            }            

            OnClickClose();
            string content = DataManager.GetStringLangById(98335147);
          
            MessageManager.Instance.PopMsgBox(content, DataManager.GetCommandName(CommandName.eOK), BackFriend, DataManager.GetCommandName(CommandName.eCancel), null);
        }

        void BackFriend(MessageBox messageBox)
        {
            // Moves the contact to group 0, using GuidLow from the tip.
            Hero.MyHero.GameServerSession.m_ChatSocialHandler.SendChangeFriendGroup(GuidLow, 0);
        }

		/// <summary>
		/// The form closes before the null and online checks, so an offline target still dismisses
		/// the tip and only gets a message.
		/// </summary>
		void OnClickShowAttr()
		{            
            OnClickClose();
			if(data == null)
				return;

            if (!data.m_isOnline)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000266), true);
                return;
            }
            

			GameSession.Instance.m_CharacterHandler.SendCheckOtherPlayer(GuidLow);
		}

        void OnClickMenuTeam()
        {
            OnClickClose();
            if (!data.m_isOnline)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000266), true);
                return;
            }

            if (data != null)
            {
                Hero.MyHero.GameServerSession.m_TeamHandler.SendTeamInvite(GuidLow);
            }
        }

        /// <summary>
        /// A hero with a gang invites this player. A hero without one asks to join the player's
        /// gang by m_gangId instead.
        /// </summary>
        void OnClickMenuGang()
        {
            OnClickClose();
            if (data != null)
            {
                if (Hero.MyHero.m_gang != null)
                {
                    Hero.MyHero.GameServerSession.m_GangHandler.SendInvite(Guid);
                }
                else
                {
                    Hero.MyHero.GameServerSession.m_GangHandler.SendAddRequestGang(data.m_gangId);
                }
            }
        }
        void OnClickAddIngore()
        {
            OnClickClose();
            if (data == null)
                return;
            // The second argument selects the list: 1 here for the block list, and 0 in
            // OnClickAddFriend for friends.
            Hero.MyHero.GameServerSession.m_ChatSocialHandler.SendSocialAdd(Guid, 1);
        }

        void OnClickAddFriend()
        {
            OnClickClose();
            if (data == null)
                return;
            Hero.MyHero.GameServerSession.m_ChatSocialHandler.SendSocialAdd(Guid, 0);
        }

        void OnClickMenuDel()
        {
            OnClickClose();
            if (data == null)
                return;

            // Deletes from the contact list, whatever type the shown entry has.
            Hero.MyHero.GameServerSession.m_ChatSocialHandler.SendSocialDel(Guid, (byte)SocialType.eSocialType_Contact);
        }

        void OnClickBlackDel()
        {
            OnClickClose();
            if (data == null)
                return;
            // Deletes from the block list using the Ignore type byte.
            Hero.MyHero.GameServerSession.m_ChatSocialHandler.SendSocialDel(Guid, (byte)SocialType.eSocialType_Ignore);
        }

        void OnClickRemove()
        {
            OnClickClose();
            if (data == null)
                return;
            // Uses the entry's own type, so the deletion targets the list the entry came from, the
            // recent-contact list when Remove is the visible button.
            Hero.MyHero.GameServerSession.m_ChatSocialHandler.SendSocialDel(Guid, (byte)data.m_type);
        }
    }
