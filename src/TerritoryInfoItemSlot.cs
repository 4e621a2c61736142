/*
 * Fills one territory battle row from a ManorBattleVS: both gang names, the territory name, and a
 * status area. The status depends on whether the battle has a winner and whether the activity is
 * running. A winner with server id 0 and gang id 0 means the battle is unfinished. In that case
 * the row shows the scheduled start time, or, while the activity runs, a go button for members of
 * either side. OnClickGo walks the hero to the territory NPC and returns to the main view.
 */
using ZalleVik;
using UnityEngine;

public class TerritoryInfoItemSlot : UIItemSlot
{
	public UILabel attackGangName;
	public UILabel defenseGangName;
	public UILabel territoryName;
	public UILabel fightInfo;
	public UISprite attackFightResult;
	public UISprite defenseFightResult;
    public GameObject BtnLeaveFor;

	public ManorBattleVS m_ManorBattleVS;

	protected override void OnReset()
	{
		base.OnReset();
		m_ManorBattleVS = GetItemData<ManorBattleVS>();
		attackGangName.text = string.Format(DataManager.GetStringLangById(510001414), m_ManorBattleVS._attacker._globalGangId._gsId, m_ManorBattleVS._attacker._gangName);
		// A defender whose server id and gang id are both 0 has no gang, so a fixed text replaces
		// the formatted name.
		if(m_ManorBattleVS._defender._globalGangId._gsId == 0 && m_ManorBattleVS._defender._globalGangId._gangId == 0)
			defenseGangName.text = DataManager.GetStringLangById(98335201);
		else
			defenseGangName.text = string.Format(DataManager.GetStringLangById(510001414), m_ManorBattleVS._defender._globalGangId._gsId, m_ManorBattleVS._defender._gangName);

		// Result sprites and the go button are hidden first, so a reused slot drops the previous
		// row's state. The branches below turn on only what applies.
		this.attackFightResult.gameObject.SetActive(false);
		this.defenseFightResult.gameObject.SetActive(false);
        BtnLeaveFor.SetActive(false);

		ManorConfig conf;
		if (ManorConfig.mTemplateList.TryGetValue(m_ManorBattleVS._manorId, out conf))
		{
			territoryName.text = DataManager.GetStringLangById(conf._nameId);
		}

		if(m_ManorBattleVS._result._winner._gsId == 0 && m_ManorBattleVS._result._winner._gangId == 0)
		{//没有结束
			if(!MainMenu.mInstance.isActiveStart)
			{//未开启
				Struct_ModuleConfig module;
                // The schedule entry id is ModuleConfig.Manor offset by the battle time index. For
                // example, index 1 reads the entry one after ModuleConfig.Manor.
                if (Struct_ModuleConfig.mTemplateList.TryGetValue((int)m_ManorBattleVS._battleTimeIdx + (int)ModuleConfig.Manor, out module))
				{
					int index = 0;
					// Takes the lowest set bit of week as the displayed day. With no bits set,
					// index ends at 7.
					for (; index < 7; ++index)
					{
						if ((module.week & 1 << index) != 0)
							break;
					}
					// The first start time is printed as hh:mm from its hours.minutes float, so
					// 20.30 becomes "20:30".
					fightInfo.text = string.Format("{0}{1:D2}:{2:D2}", DataManager.GetWeekStr((WeekName)index), (int)module.startOpenTime[0], Mathf.RoundToInt((module.startOpenTime[0] - (int)module.startOpenTime[0]) * 100));
					fightInfo.gameObject.SetActive(true);
				}
            }
            else if(MainMenu.mInstance.isActiveStart)
			{//已开启
                if (Hero.MyHero.m_gang != null)
                {
                    // The hero counts as a participant when its server id and gang id both match
                    // the attacker's or both match the defender's.
                    if ((Hero.MyHero.GameServerSession.GsPhyId == (long)m_ManorBattleVS._attacker._globalGangId._gsId && Hero.MyHero.m_gangId == m_ManorBattleVS._attacker._globalGangId._gangId)
                    || (Hero.MyHero.GameServerSession.GsPhyId == (long)m_ManorBattleVS._defender._globalGangId._gsId && Hero.MyHero.m_gangId == m_ManorBattleVS._defender._globalGangId._gangId))
                    {
                        BtnLeaveFor.SetActive(true);
                        fightInfo.gameObject.SetActive(false);
                    }
                    else
                    {
                        BtnLeaveFor.SetActive(false);
                        fightInfo.text = DataManager.GetStringLangById(98335310);
                        fightInfo.gameObject.SetActive(true);
                    }
                }
                else
                {
                    BtnLeaveFor.SetActive(false);
                    fightInfo.text = DataManager.GetStringLangById(98335310);
                    fightInfo.gameObject.SetActive(true);
                }


			}
		}
		else
		{
			BtnLeaveFor.SetActive(false);
			fightInfo.text = DataManager.GetStringLangById(510000503);
			fightInfo.gameObject.SetActive(true);
            attackFightResult.gameObject.SetActive(true);
            defenseFightResult.gameObject.SetActive(true);
            // If the winner matches neither side, both result sprites stay visible with whatever
            // sprite names they already had.
            if (m_ManorBattleVS._attacker._globalGangId._gsId == m_ManorBattleVS._result._winner._gsId
				&& m_ManorBattleVS._attacker._globalGangId._gangId == m_ManorBattleVS._result._winner._gangId)
			{
				attackFightResult.spriteName = "te_win";
				defenseFightResult.spriteName = "te_lose";
			}
			else if(m_ManorBattleVS._defender._globalGangId._gsId == m_ManorBattleVS._result._winner._gsId
				&& m_ManorBattleVS._defender._globalGangId._gangId == m_ManorBattleVS._result._winner._gangId)
			{
				attackFightResult.spriteName = "te_lose";
				defenseFightResult.spriteName = "te_win";
			}
		}
	}

	void OnClickGo()
	{
		Hero.MyHero.AutoWayToNpc((uint)DataManager.GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_MANOR_SIGN), null, MoveToAction.MoveToType.MOVE_TO_NONE);
		MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
	}
}
