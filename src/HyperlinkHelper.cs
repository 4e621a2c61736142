/*
 * Handles clicks on hyperlinks inside a child UILabel by reading the URL under the last NGUI hit
 * point and dispatching on its form. An all-digit URL is treated as a guid: it opens a player menu
 * through targetGO or requests item info. The prefixes "npc", "openform", "genggoods_", "map" and
 * "loc" lead to NPC pathing, opening a form, gang goods requests, a join-team prompt, or pathing
 * to a scene. For the join-team prompt, the leader id is kept in a field so JoinTeam can send it
 * once the player confirms. Nothing happens when the current map type is 10.
 */
using System;
using UnityEngine;
using ZalleVik;

/// <summary>
/// 超链接点击响应
/// </summary>
public class HyperlinkHelper : MonoBehaviour {

    /// <summary>
    /// Set just before the join-team prompt opens, and read by JoinTeam when its confirm button
    /// fires.
    /// </summary>
    ulong m_RequestTeamLeaderId = 0;

    public GameObject targetGO = null;

    public float posY = 120f;

	void OnClick() {
        if (Hero.MyHero.mapInfo != null && Hero.MyHero.mapInfo.maptype == 10)
            return;
		UILabel lbl = gameObject.GetComponentInChildren<UILabel> ();
		if (lbl != null)
		{
			string url = lbl.GetUrlAtPosition(UICamera.lastHit.point);
			string nameAfterUrl = lbl.GetNameAfterUrlAtPosition(UICamera.lastHit.point);
            //玩家名称
            if (!string.IsNullOrEmpty(url))
			{
                // This check runs before the prefix tests, so a digits-only URL never reaches
                // them.
                if (IsUrlValid(url))
                {
                    ulong guid = ulong.Parse(url);

                    // The player's own guid is excluded so that clicking your own name opens no
                    // menu; SendMessage raises no error if targetGO has no receiver.
                    if (ObjectDef.IS_KIND_OF(ObjectDef.GET_TYPE(guid), DefType.TYPE_PLAYER) && guid != Hero.MyHero.Guid && targetGO != null)
                        targetGO.SendMessage("ShowPlayerMenu", null, SendMessageOptions.DontRequireReceiver);

                    if (ObjectDef.IS_KIND_OF(ObjectDef.GET_TYPE(guid), DefType.TYPE_ITEM))
                        Hero.MyHero.GameServerSession.m_ItemHandler.SendGetItemInfo((uint)guid);
                }
                else if (url.IndexOf("npc") == 0)      //npc寻找
                {
                    // The expected form is "npc_<id>"; for example, "npc_1001" gives npcId 1001.
                    string[] segment1 = url.Split('_');
                    uint npcId = uint.Parse(segment1[1]);
                    NpcPrototype npcPrototype;
                    if (NpcPrototype.mTemplateList.TryGetValue(npcId, out npcPrototype))
                    {
                        // NPCs flagged as gang goods managers are reached with the player's gang
                        // id. Without a gang, a notice is shown and the return leaves the form
                        // stack untouched.
                        if ((npcPrototype.NpcType & (uint)(NpcType.NPC_TYPE_GANG_GOODS_MGR)) != 0)
                        {
                            if (Hero.MyHero.m_gangId != 0)
                            {
                                Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, npcId, MoveToAction.MoveToType.MOVE_TO_NONE);
                            }
                            else
                            {
                                //未加入帮派
                                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000471), true);
                                return;
                            }

                        }
                        else
                        {
                            Hero.MyHero.AutoWayToNpc(npcId, null, MoveToAction.MoveToType.MOVE_TO_NONE);
                        }
                    }
                    // This also runs when the id is not in the NPC table, clearing every form down
                    // to the main one.
                    MainUILayer.Instance.ClearFormUntilMain();
                }
                else if (url.IndexOf("openform") == 0)
                {
                    // The expected form is "openform_<minLevel>_<formName>[_<methodName>]". For
                    // example, "openform_30_Bag_Refresh" opens Bag for a player of level 30 or
                    // higher, then sends Refresh to it with this object as the argument.
                    string[] strArray = url.Split('_');
                    if (strArray.Length >= 2 && Hero.MyHero.Level >= int.Parse(strArray[1]))
                    {
                        Form form = MainUILayer.Instance.PushFormOne(strArray[2]);
                        if (strArray.Length > 3)
                        {
                            form.gameObject.SendMessage(strArray[3], gameObject, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
                else if (url.IndexOf("genggoods_") == 0)
                {
                    // The expected form is "genggoods_<guid>_<index>". The player's own guid
                    // requests their own goods; any other guid also uses the index.
                    string[] strArray = url.Split('_');
                    if (strArray.Length >= 2)
                    {
                        ulong guid = ulong.Parse(strArray[1]);

                        if (guid == Hero.MyHero.Guid)
                            GameSession.Instance.m_GangHandler.SendGangGoodsInfo();
                        else
                        {
                            uint myIndex = uint.Parse(strArray[2]);
                            GameSession.Instance.m_GangHandler.SendGangGoodsOtherInfo(guid, myIndex);
                        }
                    }
                }
                else if (url.IndexOf("map") == 0)
                {
                    // Strips the "map" prefix, leaving the leader's guid digits. An empty
                    // remainder passes IsUrlValid but fails TryParse, so nothing happens.
                    url = url.Substring(3);
                    if (IsUrlValid(url))
                    {
                        ulong playerID = 0;
                        bool isValidId = ulong.TryParse(url, out playerID);
                        if (isValidId && ObjectDef.IS_KIND_OF(ObjectDef.GET_TYPE(playerID), DefType.TYPE_PLAYER))
                        {
                            // A player already in a team gets a notice instead of a join request;
                            // the notice differs depending on whether the clicked player is in
                            // that same team.
                            if (Hero.MyHero.m_Team != null)
                            {

                                if (Hero.MyHero.m_Team.m_members.ContainsKey(playerID))
                                    MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000807), DataManager.GetCommandName(CommandName.eOK), null);
                                else
                                    MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000808), DataManager.GetCommandName(CommandName.eOK), null);
                                return;
                            }

                            if (playerID != Hero.MyHero.Guid)
                            {
                                m_RequestTeamLeaderId = playerID;
                                string message = DataManager.GetStringLangById(97100723u);
                                // Turns the literal "/n" in the localized text into a real line
                                // break.
                                message = message.Replace("/n", " \n");
                                MessageManager.Instance.PopMsgBoxStyleMap(message, DataManager.GetCommandName(CommandName.eCancel), null, DataManager.GetStringLangById(400000819), JoinTeam);
                            }
                            else
                                MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000816), DataManager.GetCommandName(CommandName.eOK), null);
                        }
                    }
                }
                else if (url.IndexOf("loc") == 0)
                {
                    url = url.Substring(3);
                    if (IsUrlValid(url))
                    {
                        ushort sceneId = 0;
                        bool canConvert = ushort.TryParse(url, out sceneId);
                        if (canConvert)
                        {
                            // Shifts the scene id above the low 10 bits; for example, scene 3
                            // gives 3 << 10 = 3072, which is passed to AutoWayToNpc as the
                            // destination.
                            uint mapId = (uint)sceneId << 10;

                            if (Hero.MyHero.mapInfo != null)
                            {
                                // Map types 2 and 3 show a notice instead of pathing; when mapInfo
                                // is null, nothing happens.
                                if (Hero.MyHero.mapInfo.maptype != 2 && Hero.MyHero.mapInfo.maptype != 3)
                                {
                                    Hero.MyHero.AutoWayToNpc(mapId, null, MoveToAction.MoveToType.MOVE_TO_NONE);
                                }
                                else
                                {
                                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000341), true);
                                }
                            }
                        }
                    }
                }
			}
		}
	}

    void JoinTeam(MessageBox box)
    {
        GameSession.Instance.m_TeamHandler.SendJoinTeam(m_RequestTeamLeaderId);
    }

    /// <summary>
    /// Returns true when char.IsNumber accepts every character. An empty string also returns true
    /// because the loop never runs.
    /// </summary>
    public bool IsUrlValid(string str)
    {
        for (int i = 0; i < str.Length; ++i)
        {
            if (!char.IsNumber(str, i))
            {
                return false;
            }
        }
        return true;
    }
}
