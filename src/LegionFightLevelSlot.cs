/*
 * Labels one league-grade row using the grade name at the slot index; indexes past LeagueGradeStr
 * leave the label unchanged.
 */
using ZalleVik;
using UnityEngine;

public class LegionFightLevelSlot
	:	UIItemSlot
{
	#region Var
	public UILabel	levelName;
	#endregion

	#region system
	protected override void OnReset()
	{
		if (nIndex < UnitDef.LeagueGradeStr.Length)
		{
			levelName.text = string.Format(DataManager.GetStringLangById(510001206), UnitDef.LeagueGradeStr[nIndex]);
		}
	}
	#endregion
}
