/*
 * Fills one ranking row from a RankingItem and picks columns by the table RankingView reports as
 * current. A click on a row in any table other than 3 opens a player menu. A row that matches the
 * hero by name, or by gang in table 3, writes the hero's position into a FightingView label.
 */
using UnityEngine;
using ZalleVik;
public class RankListItemSlot : UIItemSlot
{
	public UISprite iconindex;
	
	public UISprite iconclass;
	

	public RankingItem rk;
	public UILabel[] lbl = new UILabel[4];
	public GameObject bg;


	protected override void OnReset()
	{
		base.OnReset();

		if (this.nIndex == -1)
		{
			return;
		}

		if(bg != null)
		{
			int index;
			// The row's GameObject name is read as its index, so even-numbered rows show the
			// background stripe; a name that is not a number leaves the stripe as it was.
			if (int.TryParse(gameObject.name, out index))
			{
				if (index % 2 == 0)
					bg.SetActive(true);
				else
					bg.SetActive(false);
			}
		}

		var currtable = RankingView.mInstance.GetCurrentTableId();
		rk = this.GetItemData<RankingItem>();

		if (rk != null)
		{

			// data[0] is the rank: ranks 1 to 3 show a medal sprite in place of the number label.
			if(rk.data[0] <= 3)
			{
				NGUITools.SetActive(lbl[0].gameObject, false);
				NGUITools.SetActive(iconindex.gameObject, true);
				iconindex.spriteName = RankingView.GetPositionSprite(rk.data[0]);
			}
			else
			{
				NGUITools.SetActive(lbl[0].gameObject, true);
				NGUITools.SetActive(iconindex.gameObject, false);
				lbl[0].text = rk.data[0].ToString();
			}

			// Tables 1 and 2 differ only in the last column, data[3] versus data[4]; table 3 shows
			// data[2] as a number and matches the hero by gang id in data[1] rather than by name.
			if (currtable == 1)
			{
				lbl[1].text = rk.str[0];
				lbl[2].text = DataManager.GetPlayerClassById(rk.data[2]);
				lbl[3].text = rk.str[1];
				lbl[4].text = rk.data[3].ToString();

				if (lbl[1].text == Hero.MyHero.Name)
					FightingView.mInstance.lblMyattri[0].text = string.Format(DataManager.GetStringLangById(98327003), nIndex+1);
			}
			else if (currtable == 2)
			{
				lbl[1].text = rk.str[0];
				lbl[2].text = DataManager.GetPlayerClassById(rk.data[2]);
				lbl[3].text = rk.str[1];
				lbl[4].text = rk.data[4].ToString();
				if (lbl[1].text == Hero.MyHero.Name)
					FightingView.mInstance.lblMyattri[0].text = string.Format(DataManager.GetStringLangById(98327003), nIndex+1);
			}
			else if (currtable == 3)
			{
				lbl[1].text = rk.str[0];
				lbl[2].text = rk.data[2].ToString();
				lbl[3].text = rk.str[1].ToString();
				lbl[4].text = rk.data[3].ToString();
				if (rk.data[1] == Hero.MyHero.m_gangId)
					FightingView.mInstance.lblMyattri[0].text = string.Format(DataManager.GetStringLangById(98327007), nIndex+1);
			}
		}
	}
	void OnClickInfo()
	{
		var currtable = RankingView.mInstance.GetCurrentTableId();
		if (currtable != 3)
		{

			var player = MainUILayer.Instance.PushForm("PlayerMenuForm") as PlayerMenuForm;
			player.ShowPlayerInfo(rk.data[1], rk.data[5], rk.str[0], rk.data[2], (byte)rk.data[3]);
		}
	}
}
