/*
 * Fills one row of a ranking list from its RankingItem: the rank position, name, optional gang
 * name, level, class icon and class text, and the fight value. Labels that may be left unassigned
 * are checked for null before they are written.
 */
using ZalleVik;
using UnityEngine;

public class AllRankPlayerslot : UIItemSlot
{
	public UISprite topNum;
	public UILabel num;
	public UILabel name;
	public UILabel level;
	public UISprite icon;
	public UILabel cls;
	public UILabel fight;
    public UILabel _lblFight;
	public UILabel gangName;//江湖排行帮会名字
	private RankingItem playerDa;
	protected override void OnReset()
	{
		base.OnReset();
        playerDa = GetItemData<RankingItem>();
		if( playerDa != null)
		{
			// nIndex is zero-based. Rows 0 to 2 show the medal sprite with suffix 1 to 3 and clear
			// the number label. For example, nIndex 4 hides the sprite and shows "5".
			if (nIndex < 3)
			{
				topNum.gameObject.SetActive(true);
				topNum.spriteName = "mu_abattoir_" + (nIndex + 1);
				if(num != null)
					this.num.text = string.Empty;
			}
			else
			{
				topNum.gameObject.SetActive(false);
				if(num != null)
					this.num.text = (nIndex + 1).ToString();
			}
			
            // str[0] holds the name and str[1] the gang name. data[2], data[3] and data[4] are
            // read as the level, the class id and the fight value.
            this.name.text = playerDa.str[0];
			if(gangName != null)
			{
				gangName.text = playerDa.str[1];
			}
            this.level.text = playerDa.data[2].ToString();
			if(icon != null)
				IconSet.Instance.SetPlayerHeadIconClass(icon, (PlayerClass)playerDa.data[3]);
			if(cls != null)
				cls.text = DataManager.GetPlayerClassById(playerDa.data[3]);
			if(fight != null)
				fight.text = "" + playerDa.data[4];
            if (_lblFight != null)
                _lblFight.text = string.Format(DataManager.GetStringLangById(520000522), playerDa.data[4]);
		}
	}
}
