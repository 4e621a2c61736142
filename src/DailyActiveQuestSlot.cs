/*
 * Renders one daily quest row from a GameGuiderData item and turns clicks on it into navigation or
 * reward claims. OnReset computes a reward box state, then sets the red dot, badges, counters and
 * action button, with ShowConfig greying the button outside a module time window. The dot mirrors
 * the static DailyActiveQuestView.redPointList. A click clears this quest's entry and broadcasts
 * ACTITITY_UPDATE, which OnMPEventHandler in each active row uses to resync its dot.
 */
using System;
using UnityEngine;
using ZalleVik;

public class DailyActiveQuestSlot : UIItemSlot
{
	public UILabel m_lbl_itemname;

	public UILabel m_lbl_vibrancy;

	public UISprite m_img_quest;

	public UISprite m_img_quality;

	public UILabel m_lbl_btn;

	public UISprite m_img_btn;

	public BoxCollider m_colider_btn;

	public UILabel m_lbl_repeatcount;

	private GameGuiderData data;

	public GameObject go_headFlag;

	public UISprite sp_headFlag;

	public UILabel lbl_headFlag;

	public GameObject go_IsTeam;

	public GameObject go_IsDouble;

	public GameObject redPoint;

	public GameObject go_gift;

	public UISprite m_spr_reward;
	/// <summary>
	/// Set by OnReset: 0 means no box reached, 1 claimable, 2 already taken.
	/// </summary>
	private uint rewardBoxState = 0;



	/// <summary>
	/// Only state 1 sends a claim, using getId; states 0 and 2 ignore the click.
	/// </summary>
	private void OnClickGetReward()
	{
		if (data == null)
			return;
		switch(rewardBoxState)
		{
			case 0:
				break;
			case 1:
				GameSession.Instance.m_GameGuideHandler.SendGetGameGuideGift(0, (int)data.getId);
				break;
			case 2:
				break;
		}
	}

	/// <summary>
	/// The gift and the button object are toggled opposite each other, so exactly one of them
	/// shows.
	/// </summary>
	private void ShowGift(bool isShow)
	{
		go_gift.SetActive(isShow);
		m_colider_btn.gameObject.SetActive(!isShow);
	}

	protected override void OnReset()
	{
		base.OnReset();
		data = this.GetItemData<GameGuiderData>();
		// The dot shows only when redPointList holds true for this id, except for ggtype 32 once
		// iProgress equals condition1.
		if (data != null && DailyActiveQuestView.redPointList.ContainsKey(data.id) && DailyActiveQuestView.redPointList[data.id])
		{
			if (data.iProgress == data.condition1 && data.ggtype == 32)
			{
				redPoint.SetActive(false);
			}
			else
			{
				redPoint.SetActive(true);
			}
		}
		else
		{
			redPoint.SetActive(false);
		}
		if(data!=null)
		{
			// A taken box overrides a claimable one: awardCondtion 5 with iProgress 7 gives 1, but
			// gives 2 once isHasGetBox is set; an awardCondtion of 0 keeps the state at 0.
			rewardBoxState = 0;
			if(data.awardCondtion > 0 && data.iProgress >= data.awardCondtion)
			{
				rewardBoxState = 1;
			}
			if(data.isHasGetBox)
			{
				rewardBoxState = 2;
			}
			switch(rewardBoxState)
			{
				case 0:
					ShowGift(false);
					break;
				case 1:
					// Loads the box item's icon into m_spr_reward; if the item can't be created
					// the previous sprite stays.
					UIGameItemData itemdata = Item.CreateGameItemData(data.rewardBoxId, 1);
					if (itemdata != null)
					{
						Item it = itemdata.pItem;
						if (it!=null)
						{
							DataManager.GetIconPath(it.m_pProto.iconId, m_spr_reward);
						}
					}
					ShowGift(true);
					break;
				case 2:
					ShowGift(false);
					break;
			}

			go_IsTeam.SetActive(data.isTeam == 1);

			if (data.ggtype == 30)
			{
				TimeAndMax info;
				// Without a timing entry for key 35 the double marker is hidden.
				if (!Hero.MyHero.m_MapInstanceTime.TryGetValue(35, out info))
				{
					go_IsDouble.SetActive(false);
				}
				else
				{
					uint raceTime = info._time;
					go_IsDouble.SetActive(raceTime < 20);
				}
			}
			else
			{
				go_IsDouble.SetActive(false);
			}
			// Values 2 and 3 share the Recommend2 sprite and differ only in text; 0 and any
			// unknown value hide the flag.
			switch (data.headflag)
			{
				case 0:
					go_headFlag.SetActive(false);
					break;
				case 1:
					go_headFlag.SetActive(true);
					sp_headFlag.spriteName = "Recommend";
					lbl_headFlag.text = DataManager.GetStringLangById(98335111);
					break;
				case 2:
					go_headFlag.SetActive(true);
					sp_headFlag.spriteName = "Recommend2";
					lbl_headFlag.text = DataManager.GetStringLangById(98335112);
					break;
				case 3:
					go_headFlag.SetActive(true);
					sp_headFlag.spriteName = "Recommend2";
					lbl_headFlag.text = DataManager.GetStringLangById(98335113);
					break;
				default:
					go_headFlag.SetActive(false);
					break;
			}
			if (m_img_quest != null)
			{
				m_img_quest.atlas = IconSet.Instance.FindAtlasBySpriteId(data.iconid);
				ResourceTextureInfo tex = null;
				if (!ResourceTextureInfo.mTemplateList.TryGetValue(data.iconid, out tex))
				{
					Debuger.Log("ResourceTextureInfo can not find  iconid " + data.iconid);
					// Returning here leaves the name, counters and button from the previous
					// item.
					return;
				}
				m_img_quest.spriteName = tex.path;
			}

			DataManager.GetItemPetQualitySprite(m_img_quality, data.iconQuality);

			// Comes after ShowGift so the button object for id 19 stays hidden whatever the box
			// state; later steps only change the collider's enabled flag.
			if (data.id == 19)
			{
				m_colider_btn.gameObject.SetActive(false);
			}
			
			m_lbl_itemname.text = data.des3;

			// A zero maximum hides the counter's parent group; otherwise iPoint 10 of
			// vitalitypoint 20 reads 10/20.
			if (data.vitalitypoint == 0)
			{
				m_lbl_vibrancy.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				m_lbl_vibrancy.transform.parent.gameObject.SetActive(true);
				m_lbl_vibrancy.text = string.Format("{0}/{1}", data.iPoint, data.vitalitypoint);
			}

			if (data.condition1 == 0)
			{
				m_lbl_repeatcount.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				m_lbl_repeatcount.transform.parent.gameObject.SetActive(true);
				m_lbl_repeatcount.text = string.Format("{0}/{1}", data.iProgress, data.condition1);
				// For five ggtype/vipType pairs (20/59, 21/58, 30/57, 8/48, 24/50) the hero's
				// server counter replaces the iProgress/condition1 text; the first matching entry
				// wins.
				for(int i =0;i < Hero.MyHero.m_gg_dataCount.Count;i++)
				{
					if (Hero.MyHero.m_gg_dataCount[i].vipType==59 && data.ggtype == 20)
				    {
						m_lbl_repeatcount.text = string.Format("{0}/{1}", Hero.MyHero.m_gg_dataCount[i].curTimes, Hero.MyHero.m_gg_dataCount[i].maxTimes);
						break;
					}
					if (Hero.MyHero.m_gg_dataCount[i].vipType==58 && data.ggtype == 21)
					{
						m_lbl_repeatcount.text = string.Format("{0}/{1}", Hero.MyHero.m_gg_dataCount[i].curTimes, Hero.MyHero.m_gg_dataCount[i].maxTimes);
						break;
					}
					if (Hero.MyHero.m_gg_dataCount[i].vipType==57 && data.ggtype == 30)
					{
						m_lbl_repeatcount.text = string.Format("{0}/{1}", Hero.MyHero.m_gg_dataCount[i].curTimes, Hero.MyHero.m_gg_dataCount[i].maxTimes);
						break;
					}
					if (Hero.MyHero.m_gg_dataCount[i].vipType==48 && data.ggtype == 8)
					{
						m_lbl_repeatcount.text = string.Format("{0}/{1}", Hero.MyHero.m_gg_dataCount[i].curTimes, Hero.MyHero.m_gg_dataCount[i].maxTimes);
						break;
					}
					if (Hero.MyHero.m_gg_dataCount[i].vipType==50 && data.ggtype == 24)
					{
						m_lbl_repeatcount.text = string.Format("{0}/{1}", Hero.MyHero.m_gg_dataCount[i].curTimes, Hero.MyHero.m_gg_dataCount[i].maxTimes);
						break;
					}
				}
			}

			// Within this branch later checks override earlier ones: gang text, then ShowConfig's
			// time window, then level, so a too-low level always leaves the level text and a
			// disabled button.
			if (data.iProgress < data.condition1)
			{
				m_lbl_btn.text = string.Format(DataManager.GetStringLangById(510000597), new object[]
			    {
		        });
				m_img_btn.spriteName = "AnNiu(Da)";
				m_colider_btn.enabled = true;
				if(data.isgang == 1 && Hero.MyHero.m_gang == null)
				{
					m_lbl_btn.text = string.Format(DataManager.GetStringLangById(510000598), new object[]{ });
					m_img_btn.spriteName = "AnNiu(Da)";
					m_colider_btn.enabled = true;
				}

				ShowConfig();

				if(Hero.MyHero.GetLevel()<data.levelminlimit)
				{
					m_lbl_btn.text = string.Format(DataManager.GetStringLangById(510000599),data.levelminlimit);
					m_img_btn.spriteName = "AnNiu_2";
					m_colider_btn.enabled = false;
				}
			}
			else if(data.condition1 == 0)
			{
				if(Hero.MyHero.GetLevel()<data.levelminlimit)
				{
					m_lbl_btn.text = string.Format(DataManager.GetStringLangById(510000599),data.levelminlimit);
					m_img_btn.spriteName = "AnNiu_2";
					m_colider_btn.enabled = false;
				}
				else
				{
					m_lbl_btn.text = string.Format(DataManager.GetStringLangById(510000597), new object[]
				    {
			        });
					m_img_btn.spriteName = "AnNiu(Da)";
					m_colider_btn.enabled = true;
				}
			}
			else
			{
				// Count reached: only ids listed in m_gg_finish[0] get the enabled action button;
				// other rows keep their current label and state.
				foreach(uint id in Hero.MyHero.m_gg_finish[0]){
					if(id == data.id){
						m_lbl_btn.text = string.Format(DataManager.GetStringLangById(510000597), new object[]
					    {
				        });
						m_img_btn.spriteName = "AnNiu(Da)";
						m_colider_btn.enabled = true;
					}
				}
			}
		}
	}
	/// <summary>
	/// Times are hours.minutes floats: 20.30 gives hour 20 and minute Ceil(0.30*100 - 0.5) = 30,
	/// where subtracting 0.5 before Ceil rounds to nearest, so 29.999 from float error still yields
	/// 30. Outside today's window the button is disabled and labelled with the next window.
	/// </summary>
	private void ShowConfig()
	{
		if(data.configId == 0)
			return;
		Struct_ModuleConfig config = null;
		if (Struct_ModuleConfig.mTemplateList.TryGetValue((int)data.configId, out config))
		{
			DateTime nowDateTime = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime);
			bool isNowEnd = false;
			// The last endCloseTime entry is the day's final close; the list needs at least one
			// entry, and 0 skips the whole check.
			float endTime = config.endCloseTime[config.endCloseTime.Count - 1];
			if (endTime != 0)
			{
				DateTime endDateTime = new DateTime(nowDateTime.Year, nowDateTime.Month, nowDateTime.Day, 
				                                    (int)endTime, (int)Mathf.Ceil((endTime - (int)endTime) * 100 - 0.5f), 0);
				if ((nowDateTime - endDateTime).TotalSeconds > 0)
				{
					isNowEnd = true;
				}
				float startShowTime,startHideTime;
				UnityHelper.GetNextTime(ref config.startOpenTime,ref config.endCloseTime,out startShowTime,out startHideTime);
				DateTime startDateTime = new DateTime(nowDateTime.Year, nowDateTime.Month, nowDateTime.Day, 
				                                      (int)startShowTime, (int)Mathf.Ceil((startShowTime - (int)startShowTime) * 100 - 0.5f), 0);
				DateTime endShowDateTime = new DateTime(nowDateTime.Year, nowDateTime.Month, nowDateTime.Day, 
				                                        (int)startHideTime, (int)Mathf.Ceil((startHideTime - (int)startHideTime) * 100 - 0.5f), 0);
				string startShowTimeStr = string.Format("{0:D2}:{1:D2}", startDateTime.Hour, startDateTime.Minute);
				string startHideTimeStr = string.Format("{0:D2}:{1:D2}", endShowDateTime.Hour, endShowDateTime.Minute);
				// E.g. if GetNextTime yields 19.00 and 20.30, at 18:00 the label reads
				// 19:00-20:30.
				if ((nowDateTime - startDateTime).TotalSeconds < 0 || isNowEnd)
				{
					m_lbl_btn.text = string.Format("{0}-{1}", startShowTimeStr, startHideTimeStr);
					m_img_btn.spriteName = "AnNiu_2";
					m_colider_btn.enabled = false;
				}
			}
		}
	}

	private void OnClickTip()
	{
		DailyTips view = MainUILayer.Instance.PushForm("DailyQuestTips") as DailyTips;
		view.SetItem(data);
	}

	/// <summary>
	/// Inactive rows skip the update and read the list again in OnReset.
	/// </summary>
	protected void OnMPEventHandler(MPEventArgs args)
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		if (args.Type == MPETypes.ACTITITY_UPDATE && DailyActiveQuestView.redPointList.ContainsKey(data.id))
		{
			if (DailyActiveQuestView.redPointList[data.id])
			{
				redPoint.SetActive(true);
			}
			else
			{
				redPoint.SetActive(false);
			}
		}
	}
	
	private void OnClickBtn()
	{
		if(data==null)
			return;

		// isHaveRedPointOpen leaves an existing false entry alone unless the quest's box is
		// claimable, so this dismissal sticks.
		if(DailyActiveQuestView.redPointList.ContainsKey(data.id) && DailyActiveQuestView.redPointList[data.id])
		{
			DailyActiveQuestView.redPointList[data.id] = false;
			redPoint.SetActive(false);
			
			MPEventManager.Instance.AddNewEvent(MPETypes.ACTITITY_UPDATE);
		}
		if (data.ggtype == 37)
		{
			DailyQuestTipsMoZhu view = MainUILayer.Instance.PushForm("DailyQuestTipsMoZhu") as DailyQuestTipsMoZhu;
			view.SetItem(data);
		}
		else if(data.ggtype == 21)
		{
			// With a quest in log slot 100, forms are closed back to the main view and GoToQuester
			// is called with its proto id; otherwise the NPC route is used.
			if(Hero.MyHero.m_QuestLogs[100] == null)
			{
				DataManager.OnClickGoToNpc(data);
			}
			else
			{
				MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
				Hero.MyHero.GoToQuester(Hero.MyHero.m_QuestLogs[100].m_questProto.Id);
			}
		}
		else
		{
			DataManager.OnClickGoToNpc(data);
		}
	}
}
