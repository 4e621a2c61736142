/*
 * Fills one row of a guild list from its GangInformation: flag, master, name, level and member
 * count. Its click handler sends a join request for that guild.
 */
using ZalleVik;
using UnityEngine;

public class GangItemSlot : UIItemSlot
{
	public UISprite gangFlagIcon;
	public UILabel lbl_master;
	public UILabel lbl_name;
	public UILabel lbl_LV;
	public UILabel lbl_num;
	public GangInformation pItem;

	protected override void UnSelected()
	{
		base.UnSelected();
	}

	protected override void OnSelected()
	{
		base.OnSelected();
	}

	protected override void OnReset()
	{
		base.OnReset();

		pItem = base.GetItemData<GangInformation>();

		if (pItem != null)
		{
			DataManager.SetGangIconByIndex(pItem.gangicon, gangFlagIcon);

			lbl_master.text = pItem.mastername;
			lbl_name.text = pItem.name;
			lbl_LV.text = string.Format(DataManager.GetStringLangById(510000772), pItem.level);
			// For a level-0 guild the count label is not written, so it keeps whatever it showed
			// before.
			if (pItem.level != 0)
			{
				lbl_num.text = pItem.number.ToString() + "/" + pItem.maxNum.ToString();
			}
		}
	}

	void OnClickJoinGang()
	{
		if (pItem == null)
		{
			return;
		}

		// A join request is sent only when the hero has no guild; otherwise the click does
		// nothing.
		if (Hero.MyHero.m_gang != null)
		{
		}
		else
		{
			Hero.MyHero.GameServerSession.m_GangHandler.SendAddRequestGang(pItem.Id);
		}
	}
}
