/*
 * Labels one entry in an NPC's dialog option list from the item's NPC flag. For the vender,
 * talent, gang build and both BIAOJU flags it sets a fixed name and hides the status sprite; the
 * two BIAOJU flags share one string.
 */
using UnityEngine;

public class NpcDailogItemSlot : ZalleVik.UIItemSlot {
	public UILabel m_lblName;
	public UISprite m_sprStatus;
	public UINpcDailogItemData m_npcDailogItemData;

	void Start()
	{

	}

	void OnDestroy()
	{

	}

	override protected void OnReset()
	{
		base.OnReset();
		m_npcDailogItemData = this.GetItemData<UINpcDailogItemData>();
		if (m_npcDailogItemData != null)
		{
			switch (m_npcDailogItemData.flags)
			{
			case NpcPrototype.NPCFlags.UNIT_NPC_FLAG_VENDER:
				m_lblName.text = DataManager.GetCommonName(CommonName.eVender);
				NGUITools.SetActive(m_sprStatus.gameObject, false);
				break;
			case NpcPrototype.NPCFlags.UNIT_NPC_FLAG_TALENT:
				m_lblName.text = DataManager.GetStringLangById(510001184);
				NGUITools.SetActive(m_sprStatus.gameObject, false);
				break;
			case NpcPrototype.NPCFlags.UNIT_NPC_FLAG_GANG_BUILD:
				m_lblName.text = DataManager.GetStringLangById(510001185);
				NGUITools.SetActive(m_sprStatus.gameObject, false);
				break;
			case NpcPrototype.NPCFlags.UNIT_NPC_FLAG_BIAOJU_QUESTER:
				m_lblName.text = DataManager.GetStringLangById(80010);
				NGUITools.SetActive(m_sprStatus.gameObject, false);
				break;
			case NpcPrototype.NPCFlags.UNIT_NPC_FLAG_BIAOJU_RECIVER:
				m_lblName.text = DataManager.GetStringLangById(80010);
				NGUITools.SetActive(m_sprStatus.gameObject, false);
				break;
			}

			// Checks the sprite's state for any flag, so a sprite hidden on an earlier reset also
			// moves the label to the slot's centre.
			if (NGUITools.GetActive(m_sprStatus.gameObject) == false)
			{
				m_lblName.gameObject.transform.localPosition = new Vector3(0, 0, 0);
			}
		}
	}
}
