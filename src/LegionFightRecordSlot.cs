/*
 * Fills one match-result row with a round label, both gang names and win/fail sprites for each
 * side.
 */
using ZalleVik;
using UnityEngine;

public class LegionFightRecordSlot
	:	UIItemSlot
{
	#region Var
	public UILabel		fightNum;
	public UILabel		gangName1;
	public UILabel		gangName2;
	public UISprite		gangState1;
	public UISprite		gangState2;

	LeagueMatchResult data;
	#endregion

	#region system
	protected override void OnReset()
	{
		base.OnReset();
		data = GetItemData<LeagueMatchResult>();
		if (data != null)
		{
			// Rounds 0 and 1 index LeagueRoundStr directly. Round 2 uses entry 2 plus the match
			// index (index 1 gives entry 3), leaving the label untouched if past the table. Round
			// 3 and later show empty text.
			if (data._roundId < 2)
			{
				fightNum.text = UnitDef.LeagueRoundStr[data._roundId];
			}
			else if (data._roundId < 3)
			{
				if (UnitDef.LeagueRoundStr.Length > 2 + data.GetMatchIdx())
				{
					fightNum.text = UnitDef.LeagueRoundStr[2 + data.GetMatchIdx()];
				}
			}
			else
			{
				fightNum.text = string.Empty;
			}
			
			gangName1.text = data._matchAName;
			gangName2.text = data._matchBName;
			// A winner of 0, or one matching neither side, clears both sprites.
			if (data._winner != 0 && data._winner == data._matchA)
			{
				gangState1.spriteName = "mu_win";
				gangState2.spriteName = "mu_fail";
			}
			else if (data._winner != 0 && data._winner == data._matchB)
			{
				gangState1.spriteName = "mu_fail";
				gangState2.spriteName = "mu_win";
			}
			else
			{
				gangState1.spriteName = string.Empty;
				gangState2.spriteName = string.Empty;
			}
		}
	}
	#endregion
}
