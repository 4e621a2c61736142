/*
 * Fills one guide button from its NpcGuide data: the name label, a gray tint when openform is "0",
 * and a different sprite when it is "close". Slots with nIndex -1 are skipped entirely.
 */
using UnityEngine;

public class NpcGuideItemSlot : ZalleVik.UIItemSlot {
	public UILabel lbl_name;
	NpcGuide itemData;
	
	public UISprite bk;

	public GameObject sfxObj;

	override protected void OnReset()
	{
		if (nIndex == -1)
		{
			return;
		}
		base.OnReset();
		// The effect is hidden on every reset and turned back on only for the first slot whose
		// guide id is 31 or 34 while the hero's quest log holds quest 2037 or 2072 respectively.
		if (sfxObj != null)
		{
			sfxObj.SetActive(false);
		}
		itemData = this.GetItemData<NpcGuide>();
		if (itemData == null)
		{
			return;
		}
		lbl_name.text = DataManager.GetStringLangById(itemData.nameid);

		bk.color = itemData.openform != "0" ? Color.white : Color.gray;

		bk.spriteName = itemData.openform != "close" ? "AnNiu(Da)" : "AnNiu_1";

		if (nIndex == 0)
		{
			if (itemData.id == 31 || itemData.id == 34)
			{
				for (int i = 0; i < Hero.MyHero.m_QuestLogs.Length; i++)
				{
					if (Hero.MyHero.m_QuestLogs[i] != null && Hero.MyHero.m_QuestLogs[i].m_questProto != null)
					{
						if (itemData.id == 31 && Hero.MyHero.m_QuestLogs[i].m_questProto.Id == 2037)
						{
							if (sfxObj != null)
							{
								sfxObj.SetActive(true);
							}
							break;
						}
						else if (itemData.id == 34 && Hero.MyHero.m_QuestLogs[i].m_questProto.Id == 2072)
						{
							if (sfxObj != null)
							{
								sfxObj.SetActive(true);
							}
							break;
						}
					}
				}
			}
		}
	}
}
