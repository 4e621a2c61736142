/*
 * Handles the accept and ignore buttons on one team-application row, which reuses the social row
 * layout drawn by its base slot. Only the team leader may answer; anyone else gets a localized
 * message box. An answer sends the reply for the row's social id and then calls DelBloodNewFriend
 * with the row's data.
 */
using System;
using UnityEngine;

    public class ApplyTeamSlot : SocialItemSlot
    {
        void OnClickAdd()
        {
            if(Hero.MyHero.Guid == Hero.MyHero.m_Team.m_leaderGuid)
            {
                GameSession.Instance.m_TeamHandler.SendRaid_Autho_RESP(true, data.m_socialGuid);
                Hero.MyHero.m_Social.DelBloodNewFriend(data);

                // Accepting the last entry also closes ApplyTeamForm once _BloodFriendAddList is
                // empty. Ignoring never checks this, so ignoring the last entry leaves the form
                // open.
                if(Hero.MyHero.m_Social._BloodFriendAddList.Count == 0)
                {
                    ApplyTeamForm.Instance.OnClickClose();
                }
            }
            else
            {
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001117),true);
            }
        }

        void OnClickIgnor()
        {
            if(Hero.MyHero.Guid == Hero.MyHero.m_Team.m_leaderGuid)
            {
                GameSession.Instance.m_TeamHandler.SendRaid_Autho_RESP(false, data.m_socialGuid);
                Hero.MyHero.m_Social.DelBloodNewFriend(data);
            }
            else
            {
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001117),true);
            }
        }
    }
