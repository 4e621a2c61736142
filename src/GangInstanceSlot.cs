/*
 * Renders one row of the guild boss list: difficulty, boss count and boss name come from the row's
 * GangBossConfig. A marker shows the guild's current difficulty.
 */
using ZalleVik;
using UnityEngine;

public class GangInstanceSlot : UIItemSlot
{
	public UILabel difficult;	
	public UILabel bossNum;
	public UILabel bossName;	
	public GameObject selectObj;

	GangBossConfig data;

    protected override void OnReset()
    {
        base.OnReset();

		data = base.GetItemData<GangBossConfig>();
        if (data != null)
        {
			difficult.text = string.Format(DataManager.GetStringLangById(520000558), data.diff);
			bossNum.text = string.Format(DataManager.GetStringLangById(520000559), data.bossNum);

			CreaturePrototype cp;
            if (CreaturePrototype.mTemplateDir.TryGetValue(data.bossId, out cp))
            {
                // The name is set only when the boss prototype is found; otherwise the label keeps
                // its previous text.
                bossName.text = string.Format(DataManager.GetStringLangById(520000560), DataManager.GetStringLangById(cp.NameId));
            }

			ResetSelect();
        }
    }

	void ResetSelect()
	{
		if (Hero.MyHero.m_gang.m_gangInfo.bossDiff == data.diff)
		{
			selectObj.SetActive(true);
		}
		else if (Hero.MyHero.m_gang.m_gangInfo.bossDiff == 0 && data.diff == 1)
		{
			selectObj.SetActive(true);
		}
		else
		{
			selectObj.SetActive(false);
		}
	}

	public override void OnClickItem()
	{
		base.OnClickItem ();
	}
}
