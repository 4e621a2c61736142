/*
 * Fills one row of the commander picker from a GangMember: class head icon, level, name, class
 * name, last fighting value, contribution and title. The row shows the selected marker instead of
 * the select button when its playerId equals the form's current commander id. A click sends a
 * league leader change for that member and closes the picker.
 */
using ZalleVik;
using UnityEngine;

public class LegionCommanderSlot
	:	UIItemSlot
{
	#region Var
	public UISprite		playerIcon;
	public UILabel		playerLevel;
	public UILabel		playerName;
	public UILabel		playerClass;
	public UILabel		playerFight;
	public UILabel		playerContribute;
	public UILabel		playerTitle;
	public GameObject	selectBtnObj;
	public GameObject	selectedObj;

	GangMember data;
	#endregion

	protected override void OnReset()
	{
		base.OnReset();

		data = GetItemData<GangMember>();
		if (data != null)
		{
			IconSet.Instance.SetPlayerHeadIconClass(playerIcon, (PlayerClass)data.cls);
			playerLevel.text		= data.level.ToString();
			playerName.text			= data.playerName;
			playerClass.text		= DataManager.GetPlayerClassById(data.cls);
			playerFight.text		= data.lastFighting.ToString();
			playerContribute.text	= data.contribute.ToString();
			playerTitle.text		= DataManager.GetTitleName((GANG_TITLE_TYPE)data.title);
			if (LegionFightInfoForm.Instance.MyGangCommanderId == data.playerId)
			{
				selectBtnObj.SetActive(false);
				selectedObj.SetActive(true);
			}
			else
			{
				selectBtnObj.SetActive(true);
				selectedObj.SetActive(false);
			}
		}
	}

	public override void OnClickItem()
	{
		// data stays null until OnReset has bound a GangMember, so a click on an unbound row sends
		// nothing.
		if (data == null)
		{
			return;
		}
		
		Hero.MyHero.GameServerSession.m_leagueHandler.SendLeagueChangeLeader(data.playerId);
		LegionFightInfoForm.Instance.OnClickCloseCommanderChange();
	}
}
