/*
 * Fills one ranking entry with name, level, icon and a prefixed value, choosing fields by the
 * current RankingView table. A click outside table 3 opens the player menu.
 */
using UnityEngine;
using ZalleVik;

public class RankingPlayeritemslot : UIItemSlot 
{
	public UISprite topNum;
	public UILabel  num;  //平常显示的数字
	public UILabel  name;
	public UILabel level;  

	public UISprite icon;  //玩家头像

	public UILabel cls;
	public UILabel fight;
	RankingItem playerDa;
	protected override void OnReset()
	{
		base.OnReset();
		playerDa = this.GetItemData<RankingItem>();
		if (playerDa != null)
		{
			
				// The sprite name comes from the row position, so nIndex 0 gives mu_abattoir_1.
				topNum.spriteName = "mu_abattoir_" + (nIndex +1);

			if (num!=null)
			{
				num.text = string.Empty;
			}
		

			var currtable = RankingView.mInstance.GetCurrentTableId();

			//根据当前表的id改变显示内容
			if (currtable == 3)
			{
				name.text = playerDa.str[0];
				level.text = playerDa.data[2].ToString();
				// Table 3 rows show a gang flag from the UI icon atlas, chosen by data[6]; other
				// tables show the player's class head icon from data[2].
				icon.atlas = IconSet.Instance.GetUIIconAtlas();
				icon.spriteName = string.Format("GangFlagIcon_{0}",playerDa.data[6]);
				fight.text = DataManager.GetStringLangById(98327009)+playerDa.data[3].ToString();
			}
			else
			{
				name.text = playerDa.str[0];
				level.text = playerDa.data[3].ToString();
				if (icon != null)
					IconSet.Instance.SetPlayerHeadIconClass(icon, (PlayerClass)playerDa.data[2]);
				if (currtable == 1)
				{
					// Table 1 shows data[3] and every other non-gang table shows data[4], each
					// after a localized prefix.
					fight.text = DataManager.GetStringLangById(98335167) + playerDa.data[3].ToString();
				}
				else
				{
					fight.text = DataManager.GetStringLangById(98335168) + playerDa.data[4].ToString();

				}
			
			}
		}

	}
		
	public override void OnClickItem()
	{
		var currtable = RankingView.mInstance.GetCurrentTableId();

		if (currtable != 3)
		{
			var player = MainUILayer.Instance.PushForm("PlayerMenuForm") as PlayerMenuForm;
			player.ShowPlayerInfo(playerDa.data[1], playerDa.data[5], playerDa.str[0], (uint)playerDa.data[2], (byte)playerDa.data[3]);
		}

	}

}
